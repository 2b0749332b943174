using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autotrack.Models.VehicleModels.States;

namespace Autotrack.Models.VehicleModels
{
    /// <summary>
    /// A truck and the trailers it pulls, in order; steered and moved as one.
    /// </summary>
    public class ComplexVehicle : IReadOnlyList<Vehicle>
    {
        private readonly List<Vehicle> vehicles;
        /// <summary>
        /// At most one holder at a time. The semaphore is not reentrant: a second Lock by the same
        /// caller waits for itself.
        /// </summary>
        private readonly SemaphoreSlim locker = new SemaphoreSlim(1, 1);

        public string Name { get; set; }
        /// <summary>
        /// Needs at least one vehicle. An empty sequence already throws in the constructor when it
        /// subscribes to FrontVehicle.
        /// </summary>
        public Vehicle FrontVehicle => vehicles[0];
        public StateManager StateManager { get; }

        /// <summary>
        /// Each move is saved to the StateManager while this is on.
        /// </summary>
        public bool KeepHistory { get; set; } = true;

        public event Action SteerChanged;
        public event Action<Speed> SpeedChanged;

        public ComplexVehicle(IEnumerable<Vehicle> vehicles)
        {
            this.vehicles = vehicles.ToList();
            // Links each trailer to the unit in front of it.
            for (int i = 1; i < this.vehicles.Count; i++)
                this.vehicles[i].FrontVehicle = this.vehicles[i - 1];
            // Only the front unit is steered, so only its steering changes are passed on.
            FrontVehicle.SteerChanged += () => SteerChanged?.Invoke();
            StateManager = new StateManager(this);
        }

        public Vehicle this[int index] => vehicles[index];
        public int Count => vehicles.Count;

        public double SteerDeg => FrontVehicle.SteerAngleDeg;
        public void Steer(double deg) => FrontVehicle.Steer(deg);

        public Speed Speed
        {
            get => FrontVehicle.Speed;
            set
            {
                // All units share the same Speed object.
                foreach (var v in vehicles)
                    v.Speed = value;
                SpeedChanged?.Invoke(value);
            }
        }

        public double TotalLength
        {
            get
            {
                double total = 0;
                for (int i = 0; i < vehicles.Count; i++)
                    total += vehicles[i].Dimensions.GetLength(i > 0, i + 1 < vehicles.Count);
                return total;
            }
        }

        /// <summary>
        /// Moves the first unit by distance; every trailer follows the attach point of the unit
        /// in front of it.
        /// </summary>
        public void Move(double distance)
        {
            // Front first, then the trailers in order, each following the already moved unit
            // before it. Any other order would follow stale positions.
            FrontVehicle.Move(distance);
            for (int i = 1; i < vehicles.Count; i++)
                vehicles[i].Follow(vehicles[i - 1].Position.RearAttachPosition);
            if (KeepHistory)
                StateManager.SaveCurrentState();
        }

        public ComplexVehicleState CreateState() => new ComplexVehicleState(vehicles.Select(x => x.CreateState()));

        public void SetState(ComplexVehicleState state)
        {
            // Applies only as many units as both sides have. Extra entries on either side are
            // ignored.
            for (int i = 0; i < vehicles.Count && i < state.Count; i++)
                vehicles[i].SetState(state[i]);
        }

        /// <summary>
        /// Returns false on timeout. Call Unlock only after a Lock that returned true, because
        /// releasing a free semaphore throws.
        /// </summary>
        public bool Lock(int millisecondsTimeout = Timeout.Infinite) => locker.Wait(millisecondsTimeout);
        public void Unlock() => locker.Release();

        public IEnumerator<Vehicle> GetEnumerator() => vehicles.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => vehicles.GetEnumerator();
    }
}
