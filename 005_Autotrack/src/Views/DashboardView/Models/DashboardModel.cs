/*
 * Serves as the binding source for the dashboard window, wrapping one ComplexVehicle and exposing
 * trace points, runner choice, track offset, history position and the live steer angle through
 * INotifyPropertyChanged. Each setter stores its value and raises a notification unconditionally.
 * The constructor resolves a ThreadManager from the container and subscribes to the vehicle's
 * SteerChanged, posting the CurrentSteerAngle notification through RunOnUiThread. It also creates
 * the VehicleStatesRunner for the same vehicle, which is exposed as StatesRunner.
 */
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners;
using Ninject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autotrack.Views.DashboardView.Models
{
    public class DashboardModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        IEnumerable<SingleTracePoint> tracePoints;
        public IEnumerable<SingleTracePoint> TracePoints
        {
            get => tracePoints;
            set
            {
                tracePoints = value;
                OnPropertyChanged(nameof(TracePoints));
                // TracePointsCount has no setter of its own, so it must be announced here; without
                // this line a binding to the count would keep showing the old number.
                OnPropertyChanged(nameof(TracePointsCount));
            }
        }
        /// <summary>
        /// Count() walks the whole sequence on every read, and a null sequence reads as 0.
        /// </summary>
        public int TracePointsCount => TracePoints?.Count() ?? 0;
        public ComplexVehicle Vehicle { get; }
        public VehicleStatesRunner StatesRunner { get; private set; }

        private SupportedRunners __SelectedRunner;
        public SupportedRunners SelectedRunner
        {
            get => __SelectedRunner;
            set
            {
                __SelectedRunner = value;
                OnPropertyChanged(nameof(SelectedRunner));
            }
        }
        private double trackOffset;
        public double TrackOffset
        {
            get => trackOffset;
            set
            {
                trackOffset = value;
                OnPropertyChanged(nameof(TrackOffset));
            }
        }
        /// <summary>
        /// Read live from the front vehicle, with no stored copy; bindings see a new value only
        /// when the SteerChanged handler raises this name.
        /// </summary>
        public double CurrentSteerAngle => Vehicle.FrontVehicle.SteerAngleDeg;
        private int historyIndex, historySteps;
        public int HistorySteps
        {
            get => historySteps;
            set
            {
                historySteps = value;
                OnPropertyChanged(nameof(HistorySteps));
            }
        }

        public int CurrentHistoryIndex
        {
            get => historyIndex;
            set
            {
                historyIndex = value;
                OnPropertyChanged(nameof(CurrentHistoryIndex));
            }
        }

        /// <summary>
        /// A property initializer, so the container lookup happens before the constructor body
        /// runs.
        /// </summary>
        public GlobalSettings Settings { get; } = myPlugin.DI.Get<GlobalSettings>();
        public DashboardModel(ComplexVehicle vehicle) 
        {
            Vehicle = vehicle;
            // Assigned before the SteerChanged subscription, since the handler reads this field
            // each time the event fires.
            thread = myPlugin.DI.Get<ThreadManager>();
            vehicle.SteerChanged += () => { 
                // The notification is routed through RunOnUiThread instead of being raised
                // directly on the thread that raised SteerChanged.
                thread.RunOnUiThread(() => OnPropertyChanged(nameof(CurrentSteerAngle))); 
            };
            StatesRunner = new VehicleStatesRunner(vehicle);
        }

        private ThreadManager thread;

        private void OnPropertyChanged([CallerMemberName] string name = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
