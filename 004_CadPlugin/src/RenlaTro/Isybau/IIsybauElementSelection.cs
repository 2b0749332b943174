using System.Collections.Generic;

namespace CadPlugin.RenlaTro.Isybau
{
    /// <summary>
    /// Lets the user (SelectionController) or a rule (FirstElementSelection) choose the shaft an
    /// imported ISYBAU network starts at.
    /// </summary>
    public interface IIsybauElementSelection
    {
        string SelectStartingShaft(IEnumerable<string> shafts);
    }
}
