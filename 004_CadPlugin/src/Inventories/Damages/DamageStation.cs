using System.Collections.Generic;

namespace CadPlugin.Inventories.Damages
{
    /// <summary>
    /// The damages found at one station (distance from the start of the object).
    /// </summary>
    public class DamageStation : List<SingleDamage>
    {
        public double Distance { get; }

        /// <summary> The pipe or shaft the damages belong to. </summary>
        public SewageObject ParentObject { get; }

        public DamageStation(double distance, SewageObject parent)
        {
            Distance = distance;
            ParentObject = parent;
        }
    }
}
