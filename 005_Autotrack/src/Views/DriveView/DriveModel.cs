/*
 * View model for the drive window, exposing the vehicle's steer angle and speed, the runner's
 * fast-move flags and a vehicle-tracking toggle stored in the global settings. Steer changes
 * arrive through the vehicle's event and are announced on the UI thread; the fast-move flags are
 * computed on each read, so the window calls FastMoveUpdated to refresh their bindings.
 */
using Autotrack.Runners;
using Autotrack.Helpers;
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using Ninject;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Autotrack.Views.DriveView
{
    public class DriveModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private ThreadManager thread;
        private GlobalSettings settings;

        public double SteerAngleDeg => Vehicle.SteerDeg;
        /// <summary>
        /// Reads the front unit's speed but writes the speed of the whole composite vehicle.
        /// </summary>
        public double Speed
        {
            get => Vehicle.FrontVehicle.Speed.SpeedMS;
            set
            {
                Vehicle.Speed = new Autotrack.Models.Speed(value, SpeedUnit.MS);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Each flag has an inverted twin so views can bind to the negation directly.
        /// </summary>
        public bool SupportFastMove => Runner.SpeedData.SupportFastCalculation;
        public bool SupportFastMoveInverted => !Runner.SpeedData.SupportFastCalculation;

        public bool FastMove => Runner.SpeedData.FastCalculation;
        public bool FastMoveInverted => !Runner.SpeedData.FastCalculation;
        /// <summary>
        /// Reads false for a mouse-follow runner even when the setting is on; the setter writes the
        /// global setting and also announces CanTrackVehicle.
        /// </summary>
        public bool TrackVehicle
        {
            get => settings.TrackVehiclePosition && CanTrackVehicle;
            set
            {
                settings.TrackVehiclePosition = value;
                OnPropertyChanged();
                OnPropertyChanged("CanTrackVehicle");
            }
        }

        public bool CanTrackVehicle => Runner is not MouseFollowRunner;

        public IRunner Runner { get; }
        public ComplexVehicle Vehicle { get; }


        public DriveModel(ComplexVehicle vehicle, IRunner runner)
        {
            Runner = runner;
            Vehicle = vehicle;
            thread = myPlugin.DI.Get<ThreadManager>();
            // The change notice goes through ThreadManager so it is raised on the UI thread
            // whatever thread fires SteerChanged.
            vehicle.SteerChanged += () =>
            {
                thread.RunOnUiThread(() => OnPropertyChanged("SteerAngleDeg"));
            };
            settings = myPlugin.DI.Get<GlobalSettings>();
        }

        public void FastMoveUpdated()
        {
            OnPropertyChanged("SupportFastMove");
            OnPropertyChanged("SupportFastMoveInverted");
            OnPropertyChanged("FastMove");
            OnPropertyChanged("FastMoveInverted");
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        void OnPropertyChanged([CallerMemberName]string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
