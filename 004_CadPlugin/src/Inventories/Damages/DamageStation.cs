using System.Collections.Generic;

namespace CadPlugin.Inventories.Damages
{
    /// <summary>
    /// The damages found at one station (distance from the start of the object).
    /// </summary>
    public class DamageStation : List<SingleDamage>
    {
        public double Distance { get; }

        public DamageStation(double distance)
        {
            Distance = distance;
        }
    }
}
