/*
 * Four filters, each turning Data into a FilteredDrawingData with one FilteredStation per kept
 * station. Each entry of Data pairs a station key with that station's damages. The filters differ
 * only in which stations and damages they keep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin.Inventories.Damages;

namespace CadPlugin.Inventories.DataDrawers.Drawers.DamageDrawerFilters
{
    class AllDamages : DamageDrawerFilter
    {
        public override FilteredDrawingData GetFilteredData()
        {
            // Every station is kept with all of its damages, including stations that have none.
            var stationData = Data.Select(x =>
            {
                var ret = new FilteredStation { Station = x.Key};
                ret.Damages.AddRange(x.Value);
                return ret;
            });

            var data = new FilteredDrawingData();
            data.Stations.AddRange(stationData);

            return data;
        }
    }

    class ObjectHighestDamage : DamageDrawerFilter
    {
        public override FilteredDrawingData GetFilteredData()
        {
            // An object without damages has no stations to keep; Max throws if a station has no
            // damages.
            DamageClass highest = Data.Count == 0 ? DamageClass.ClassNotSet : Data.Max(x => x.Value.Max(y => y.DamageClass));
            // Only stations holding at least one damage of the highest class survive, and only
            // with those damages. If station A has classes 2 and 3 and station B only class 1,
            // highest is 3 and just A is kept, with its class 3 damages.
            var stationData = Data.Where(q => q.Value.FirstOrDefault(r => r.DamageClass == highest) != null).Select(x =>
            {
                var ret = new FilteredStation { Station = x.Key };
                ret.Damages.AddRange(x.Value.Where(m => m.DamageClass == highest));
                return ret;
            });

            var data = new FilteredDrawingData();
            data.Stations.AddRange(stationData);

            return data;
        }
    }

    class SelectedDamages : DamageDrawerFilter
    {
        /// <summary>
        /// The set drops duplicate classes passed to the constructor.
        /// </summary>
        private HashSet<DamageClass> selectedClasses { get; set; } = new HashSet<DamageClass>();

        public SelectedDamages(IEnumerable<DamageClass> selected)
        {
            foreach (DamageClass dc in selected) selectedClasses.Add(dc);
        }

        public override FilteredDrawingData GetFilteredData()
        {

            var stationData = Data.Select(x =>
            {
                var ret = new FilteredStation { Station = x.Key };
                ret.Damages.AddRange(x.Value.Where(m => selectedClasses.Contains(m.DamageClass)));
                return ret;
            }).Where(x => x.Damages.Count > 0);

            var data = new FilteredDrawingData();
            data.Stations.AddRange(stationData);

            return data;
        }
    }

    class StationHighestDamage : DamageDrawerFilter
    {
        public override FilteredDrawingData GetFilteredData()
        {
            
            var stationData = Data.Select(x =>
            {
                var ret = new FilteredStation { Station = x.Key};
                // Each station needs at least one damage, since Max throws on an empty sequence.
                // When several damages tie at the top class, all of them are kept.
                DamageClass highest = x.Value.Max(y => y.DamageClass);
                ret.Damages.AddRange(x.Value.Where(m => m.DamageClass == highest));
                return ret;
            });

            var data = new FilteredDrawingData();
            data.Stations.AddRange(stationData);

            return data;
        }
    }
}
