/*
 * Builds the damage-selection tree for shafts: LoadNewData clears the name index, then
 * LoadNewShafts turns every shaft into an object whose damages are grouped by distance into
 * stations sorted numerically. Unlike the pipe version, no type filter, test direction or start
 * and end inspection entries are involved, and each shaft name is expected to occur once.
 */
namespace ZustandsDataLoad.View.DamageSelectionControl
{
    using Databinding;
    using Model;
    using Model.Zustandsklassifizierungs.Datas;
    using Model.Zustandsklassifizierungs.Datas.ProcessingDamages;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public class DamageSelectionShafts
    {
        /// <summary>
        /// Index to add
        /// </summary>
        private Dictionary<string, (int i, SewageObject o)> inspizierteIndex
            = new Dictionary<string, (int i, SewageObject o)>();

        #region Public

        /// <summary>
        /// Returns the stored number as text; loading stores 0 for every shaft, so a loaded name
        /// gives "0" and an unknown name throws KeyNotFoundException.
        /// </summary>
        public string GetIndexName(string objectName)
        {
            (int i, SewageObject o) = inspizierteIndex[objectName];

            return i.ToString();
        }

        #endregion Public

        #region Load

        /// <summary>
        /// Init with new data
        /// </summary>
        public IEnumerable<SingleObjectData> LoadNewData(ZustandsDataManager data)
        {
            List<SingleObjectData> objects = new List<SingleObjectData>();

            inspizierteIndex.Clear();

            LoadNewShafts(data, objects);

            return objects;
        }

        /// <summary>
        /// This appends to the given list and to the index without clearing either, so calling it
        /// apart from LoadNewData with names already indexed trips the assertion for each of them.
        /// </summary>
        public void LoadNewShafts(ZustandsDataManager data, List<SingleObjectData> objects)
        {
            foreach (SewageObject shaft in data.Schachts)    
            {
                SingleObjectData shaftObject = new SingleObjectData(shaft, "");

                objects.Add(shaftObject);

                // For a repeated name the index keeps the first shaft, and the duplicate is still
                // added to the list; the assertion fires only in debug builds.
                if (!inspizierteIndex.ContainsKey(shaft.Bezeichnung))
                    inspizierteIndex.Add(shaft.Bezeichnung, (0, shaft));
                else
                    Debug.Assert(false, "Duplicated shaft exists (same name, but some different parameter is different - like in pipes O and U)!");

                Dictionary<string, List<IProcessingDamage>> stations = new Dictionary<string, List<IProcessingDamage>>();
                
                foreach (IProcessingDamage damage in shaft.ProcessingDamages)
                {
                    // Each damage goes under exactly one station, its Parent.Distance; shafts do
                    // not spread line damages over several stations as pipes do.
                    string station = damage.DamageObject.Parent.Distance;

                    if (!stations.ContainsKey(station))
                        stations.Add(station, new List<IProcessingDamage>());

                    stations[station].Add(damage);
                }
                
                // Stations are ordered by their invariant-culture numeric value, and a key that is
                // not a number throws FormatException.
                List<string> sortedStations = stations.Keys.OrderBy(m=>double.Parse(m, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                
                foreach (string station in sortedStations)
                {
                    SingleStationData stationObject = new SingleStationData(station);
                    shaftObject.Stations.Add(stationObject);

                    foreach (IProcessingDamage damage in stations[station])
                    {
                        SingleDamageData damageObject = new SingleDamageData(damage);
                        stationObject.Damages.Add(damageObject);
                    }
                }
            }
        }

        #endregion Load
    }
}
