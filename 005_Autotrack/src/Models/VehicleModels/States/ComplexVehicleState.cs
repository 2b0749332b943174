/*
 * An ordered snapshot of the states of each vehicle in a chain. The constructor copies the given
 * sequence into its own list, and this class offers only read access.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models.VehicleModels.States
{
    public class ComplexVehicleState : IReadOnlyList<VehicleState>
    {
        public IEnumerable<VehicleState> States => states;

        List<VehicleState> states = new List<VehicleState>();
        public int Count => states.Count;

        public VehicleState this[int index] => states[index];

        public ComplexVehicleState(IEnumerable<VehicleState> states)
        {
            this.states.AddRange(states.ToArray());
        }

        public IEnumerator<VehicleState> GetEnumerator() => states.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => states.GetEnumerator();
    }
}
