using System.Collections.ObjectModel;
using System.Linq;
using _draviTix.Models.DrawingData;
using _draviTix.Models.IO;
using _draviTix.ViewModel.LoadSelectionModels;

namespace _draviTix.ViewModel
{
    /// <summary>
    /// The selection window's model: the NAS types to choose from, those the file declares (or,
    /// without a declaration, the predefined ones), and the declaration's explanation and
    /// coordinate system.
    /// </summary>
    public class LoadSelectionViewModel
    {
        public LoadSelectionViewModel(NASDeclaration declaration)
        {
            var manager = NASDefinitionManager.Instance;
            if (declaration == null)
            {
                foreach (var definition in manager.Definitions.Where(x => x.IsPredefined))
                    Items.Add(new SingleDisplayItem(definition, 0));
                return;
            }
            Explanation = declaration.Explanation;
            CoordinateSystem = declaration.CoordinateSystem;
            foreach (var type in declaration.Types)
                Items.Add(new SingleDisplayItem(manager.GetDefinition(type.Key), type.Value));
        }

        public ObservableCollection<SingleDisplayItem> Items { get; } = new ObservableCollection<SingleDisplayItem>();
        public string Explanation { get; }
        public string CoordinateSystem { get; }

        /// <summary> Selects all types, or none when all are selected. </summary>
        public void ToggleLoadAll()
        {
            bool select = Items.Any(x => !x.IsSelected);
            foreach (var item in Items)
                item.IsSelected = select;
        }

        /// <summary> Selects the predefined types only. </summary>
        public void LoadPredefined()
        {
            foreach (var item in Items)
                item.IsSelected = item.IsPredefined;
        }

        /// <summary> Selects the types that are not predefined only. </summary>
        public void LoadNotPredefined()
        {
            foreach (var item in Items)
                item.IsSelected = !item.IsPredefined;
        }
    }
}
