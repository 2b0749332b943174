/*
 * Plain data carrying a polyline's name, levelline number and object IDs, used to create or edit a
 * Polyline.
 */
using System.Collections.Generic;

namespace Profiler.Construction
{
    public class PolylineData : IActionData
    {

        public virtual string Name { get; set; }
        public virtual int LevellineNumber { get; set; }

        public virtual List<ID> ListOfObjects{ get; set; }

        public PolylineData()
        {

        }
    }
}
