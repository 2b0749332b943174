using _draviTix.Models.IO;
using _draviTix.ViewModel;

namespace _draviTix.Views.LoadSelections
{
    /// <summary> Builds the selection window over a file's declaration (null: the predefined types). </summary>
    public class LoadSelectionController
    {
        public LoadSelection CreateView(NASDeclaration declaration)
        {
            return new LoadSelection { DataContext = new LoadSelectionViewModel(declaration) };
        }
    }
}
