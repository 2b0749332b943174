/*
 * Keeps a growing history of snapshots of one ComplexVehicle. SaveCurrentState appends the
 * vehicle's current state, and DeleteFromIndex cuts the history back from a given index.
 */
using Autotrack.Models.VehicleBuilders;
using System.Collections;
using System.Collections.Generic;

namespace Autotrack.Models.VehicleModels.States
{
    public class StateManager : IReadOnlyList<ComplexVehicleState>
    {
        public ComplexVehicle Vehicle { get; }

        List<ComplexVehicleState> states { get; } = new List<ComplexVehicleState>();

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public ComplexVehicleState this[int st] => 0 <= st && st < Count ? states[st] : null;

        public int Count => states.Count;

        public StateManager(ComplexVehicle vehicle)
        {
            Vehicle = vehicle;
        }

        /// <summary>
        /// Saves current vehicle position and steering angle.
        /// </summary>
        public void SaveCurrentState()
        {
            ComplexVehicleState state = Vehicle.CreateState();
            states.Add(state);
        }


        /// <summary>
        /// Matches by reference, so a state with equal content that is a different object returns
        /// -1.
        /// </summary>
        public int GetIndexOf(ComplexVehicleState state)
        {
            for (int i = 0; i < states.Count; i++)
            {
                var s = states[i];
                if (ReferenceEquals(s, state))
                    return i;
            }

            return -1;
        }

        public void DeleteFromIndex(int indexInclusive)
        {
            if (indexInclusive >= states.Count)
                return;
            // Truncates the history. Example: with 5 states, DeleteFromIndex(2) keeps states 0 and
            // 1. A negative index makes RemoveRange throw.
            states.RemoveRange(indexInclusive, states.Count - indexInclusive);
        }

        public IEnumerator<ComplexVehicleState> GetEnumerator() => states.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => states.GetEnumerator();
    }
}
