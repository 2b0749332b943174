using System.Collections.ObjectModel;
using Autotrack.Helpers;
using Autotrack.Models.VehicleBuilders;

namespace Autotrack.Views.EditBuilderModels
{
    public enum EditBuilderType
    {
        All,
        TrailersOnly
    }

    /// <summary>
    /// Model of the template editor: the truck and trailer templates in edit.
    /// </summary>
    public class EditBuilderModel : Notify
    {
        public EditBuilderType MyType { get; set; }
        public ObservableCollection<BuilderBase> TruckBuilders { get; set; }
        public ObservableCollection<BuilderBase> TrailerBuilders { get; set; }
    }
}
