/*
 * Keeps a vehicle's step timing in step with its speed and provides a stopwatch for measuring
 * calculation time. The constructor computes the timing from the current speed and subscribes to
 * SpeedChanged so every later change recomputes it. Dispose removes that subscription.
 */
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners.ManualRunners;
using System;
using System.Diagnostics;

namespace Autotrack.Runners
{
    /// <summary>
    /// Contains data about vehicle speed and calculation time. Can be used by runners to adjust vehicle movements
    /// </summary>
    public class RunnerSpeedData : IDisposable
    {
        public RunnerSpeedData(bool canBeFastCalculated, ComplexVehicle vehicle)
        {
            SupportFastCalculation = canBeFastCalculated;
            Sw = new Stopwatch();

            Timing = new TimeManager();
            Timing.RefreshSpeed(vehicle.Speed);

            // The vehicle keeps a reference to this object through the handler until Dispose is
            // called.
            vehicle.SpeedChanged += Vehicle_SpeedChanged;
            this.Vehicle = vehicle;
        }

        /// <summary>
        /// Fixed at construction, while FastCalculation can be set freely; nothing here ties the
        /// two together.
        /// </summary>
        public bool SupportFastCalculation { get; }

        public bool FastCalculation { get; set; }

        public TimeManager Timing { get; private set; }

        public Stopwatch Sw { get; } = new Stopwatch();
        public ComplexVehicle Vehicle { get; }

        /// <summary>
        /// In fast-calculation mode the stopwatch is not restarted and keeps its previous reading.
        /// </summary>
        public void Prepare()
        {
            if (FastCalculation) return;
            Sw.Restart();
        }

        private void Vehicle_SpeedChanged(Speed obj)
        {
            Timing.RefreshSpeed(obj);
        }

        public void Dispose()
        {
            Vehicle.SpeedChanged -= Vehicle_SpeedChanged;
        }
    }
}
