using System.Collections.Generic;

namespace Inventory.View.DataForDisplaySelection
{
    /// <summary> Which objects to draw: the selected ones or all. </summary>
    public enum ChosenObjects { Selected, All }

    public interface IObjectSelection
    {
        void Initialize(SelectionData data, IList<string> selectedObjects);
        void InitializeGeometryAssignment(SelectionData data, IList<string> selectedObjects);
    }
}
