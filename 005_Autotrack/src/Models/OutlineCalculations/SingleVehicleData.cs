/*
 * Holds the outline position sources of one vehicle, keeping the sequence it is given.
 */
using System.Collections.Generic;

namespace Autotrack.Models.OutlineCalculations
{
    public class SingleVehicleData
    {
        public IEnumerable<IPositionSource> PositionSources { get; }

        public SingleVehicleData(IEnumerable<IPositionSource> positionSources)
        {
            PositionSources = positionSources;
        }
    }
}
