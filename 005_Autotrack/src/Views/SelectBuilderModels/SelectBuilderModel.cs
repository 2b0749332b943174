/*
 * Holds the set of vehicle builders offered for selection and the selected one for binding. Its
 * properties raise no change notice, so a view reads the values present when it binds.
 */
using Autotrack.Models.Drawing;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Views.DriveView;
using Autotrack.Views.DriveView.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autotrack.Views.SelectBuilderModels
{
    public class SelectBuilderModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public IVehicleBuilder SelectedBuilder { get; set; }
        public IEnumerable<IVehicleBuilder> Builders { get; set; }

        public SelectBuilderModel() {}

        private void OnPropertyChanged([CallerMemberName]string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
