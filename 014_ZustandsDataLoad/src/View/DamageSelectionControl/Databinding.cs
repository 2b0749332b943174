/*
 * Holds the selection list as a three-level tree: each SingleObjectData has its stations, and each
 * SingleStationData has the damages listed at that station. Callers fill the lists. The classes
 * only keep the references they are given and do no sorting or checks.
 */
using System.Collections.Generic;
using ZustandsDataLoad.Model;
using ZustandsDataLoad.Model.Zustandsklassifizierungs.Datas.ProcessingDamages;

namespace ZustandsDataLoad.View.DamageSelectionControl.Databinding
{
    /// <summary> One object of the selection list with its stations. </summary>
    public class SingleObjectData
    {
        public SingleObjectData(SewageObject o, string indexName)
        {
            Object = o;
            IndexName = indexName;
        }

        public SewageObject Object { get; private set; }
        public string IndexName { get; set; }
        /// <summary>
        /// Starts empty. It is getter-only, so the list can be filled but not replaced; the same
        /// applies to Damages.
        /// </summary>
        public List<SingleStationData> Stations { get; } = new List<SingleStationData>();
    }

    /// <summary> One station of an object with the damages listed there. </summary>
    public class SingleStationData
    {
        public SingleStationData(string station)
        {
            Station = station;
        }

        public string Station { get; private set; }
        public List<SingleDamageData> Damages { get; } = new List<SingleDamageData>();
    }

    /// <summary>
    /// Wraps one processing damage, which may be a line damage that is also listed at other
    /// stations.
    /// </summary>
    public class SingleDamageData
    {
        public SingleDamageData(IProcessingDamage d)
        {
            ProcessingDamage = d;
        }

        public IProcessingDamage ProcessingDamage { get; private set; }
    }
}
