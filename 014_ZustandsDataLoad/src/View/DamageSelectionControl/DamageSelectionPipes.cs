/*
 * Builds the damage-selection tree for pipes: LoadNewData clears a per-name index, then
 * LoadNewPipes turns each pipe of the currently displayed analysis type into an object whose
 * damages are grouped into stations sorted by numeric distance. The same pass records, for each
 * pipe name, how many inspections were seen and which downstream and upstream inspection objects
 * belong to it. A final pass replaces each count with a running number or -1. The query methods
 * read that index, so they need LoadNewData to have run, and they throw KeyNotFoundException for
 * names it did not load.
 */
namespace ZustandsDataLoad.View.DamageSelectionControl
{
    using Databinding;
    using Isybau2015;
    using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs.InspizierteAbwassertechnischeAnlagens.OptischeInspektions;
    using Model;
    using Model.Zustandsklassifizierungs.Datas;
    using Model.Zustandsklassifizierungs.Datas.ProcessingDamages;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The index is keyed by pipe name and holds i (an inspection count while loading, then a
    /// display number or -1), o for the downstream inspection and u for the upstream one.
    /// </summary>
    public class DamageSelectionPipes
    {
        /// <summary>
        /// Index to add
        /// </summary>
        private Dictionary<string, (int i, SewageObject o, SewageObject u)> inspiziertePipeIndex
            = new Dictionary<string, (int i, SewageObject o, SewageObject u)>();

        #region Public

        public string GetIndexName(string objectName, PipeTestDirection direction)
        {
            string isybauTestDirection = "";

            (int i, SewageObject o, SewageObject u)  inspektion = inspiziertePipeIndex[objectName];

            // After loading, i is either a running number from 1 or -1, and -1 yields an empty
            // name, for example for a pipe inspected only downstream.
            if (inspektion.i >= 0)
            {
                // A direction other than DOWNSTREAM or UPSTREAM leaves the empty string.
                switch (direction)
                {
                    case PipeTestDirection.DOWNSTREAM:
                        // Example: the second numbered name gets i = 2, so downstream returns "2
                        // O" and upstream "2 U".
                        isybauTestDirection = inspektion.i.ToString() + " O";
                        break;
                    case PipeTestDirection.UPSTREAM:
                        isybauTestDirection = inspektion.i.ToString() + " U";
                        break;
                }
            }

            return isybauTestDirection;
        }

        /// <summary>
        /// The result is true only when loading stored an inspection for that direction under the
        /// name; any other direction value gives false.
        /// </summary>
        public bool DoesInspectionExists(string pipeName, PipeTestDirection direction)
        {
            (int i, SewageObject o, SewageObject u) = inspiziertePipeIndex[pipeName];

            switch (direction)
            {
                case PipeTestDirection.DOWNSTREAM:
                    return o != null;
                case PipeTestDirection.UPSTREAM:
                    return u != null;
            }

            return false;
        }

        public double GetInspectionLenght(string inspizierteObject, PipeTestDirection direction)
        {
            (int i, SewageObject o, SewageObject u) = inspiziertePipeIndex[inspizierteObject];

            // The length comes from the inspection's Auswahlelement cast to Rohrleitung, so a
            // different element type throws InvalidCastException.
            switch (direction)
            {
                case PipeTestDirection.DOWNSTREAM:
                    if (o != null)
                        return ((Rohrleitung)o.InspizierteAbwasser.OptischeInspektion.Auswahlelement).Inspektionslaenge;
                    break;
                case PipeTestDirection.UPSTREAM:
                    if (u != null)
                        return ((Rohrleitung)u.InspizierteAbwasser.OptischeInspektion.Auswahlelement).Inspektionslaenge;
                    break;
            }

            // This is reached when the direction has no stored inspection or is neither DOWNSTREAM
            // nor UPSTREAM.
            throw new IsybauException("Pipe " + inspizierteObject + ", direction - " + direction.ToString() + " does not exist!");
        }

        public double GetTotalInspectionLenght(string inspizierteObject)
        {
            (int i, SewageObject o, SewageObject u) = inspiziertePipeIndex[inspizierteObject];

            // A missing direction adds nothing, so a pipe inspected one way returns that single
            // length, for example 0 + 42.5 = 42.5.
            double total = 0;

            if (o != null)
                total += ((Rohrleitung)o.InspizierteAbwasser.OptischeInspektion.Auswahlelement).Inspektionslaenge;
            if (u != null)
                total += ((Rohrleitung)u.InspizierteAbwasser.OptischeInspektion.Auswahlelement).Inspektionslaenge;

            return total;
        }

        #endregion Public

        #region Loading

        /// <summary>
        /// Init with new data
        /// </summary>
        public IEnumerable<SingleObjectData> LoadNewData(ZustandsDataManager data, SelectedObjectTypes subtype)
        {
            List<SingleObjectData> objects = new List<SingleObjectData>();

            // Clearing first stops counts from an earlier load from adding to the new ones.
            inspiziertePipeIndex.Clear();

            LoadNewPipes(data, objects, subtype);

            return objects;
        }

        private void LoadNewPipes(ZustandsDataManager data, List<SingleObjectData> objects, SelectedObjectTypes subtype)
        {
            // Display types other than HALTUNG and LEITUNG fall back to Anlagentyp 1.
            int typeOfAnalysis = 1;
            switch (DamageSelectionController.SelectedDisplayType)
            {
                case SelectedObjectTypes.HALTUNG:
                    typeOfAnalysis = 1;
                    break;
                case SelectedObjectTypes.LEITUNG:
                    typeOfAnalysis = 2;
                    break;
            }

            // fill all pipes of the selected type
            foreach (SewageObject pipe in data.Pipes)
            {
                // Pipes of another Anlagentyp are neither listed nor indexed.
                if (pipe.InspizierteAbwasser.Anlagentyp != typeOfAnalysis)
                    continue;

                SingleObjectData pipeObject = new SingleObjectData(pipe, "");

                objects.Add(pipeObject);

                // Both inspection directions of one pipe share its Bezeichnung, so the second
                // updates the same entry; the count rises by one per inspection, and a later
                // inspection in the same direction replaces the stored object.
                if (!inspiziertePipeIndex.ContainsKey(pipe.Bezeichnung))
                    inspiziertePipeIndex.Add(pipe.Bezeichnung, (0, null, null));

                (int inspectionCount, SewageObject pipeObj, SewageObject pipeU) = inspiziertePipeIndex[pipe.Bezeichnung];

                switch (pipe.TestDirection)
                {
                    case PipeTestDirection.DOWNSTREAM:
                        inspiziertePipeIndex[pipe.Bezeichnung] = (inspectionCount + 1, pipe, pipeU);
                        break;
                    case PipeTestDirection.UPSTREAM:
                        inspiziertePipeIndex[pipe.Bezeichnung] = (inspectionCount + 1, pipeObj, pipe);
                        break;
                    default:
                        // A pipe without a known direction aborts the whole load with
                        // IsybauFileFormatException.
                        throw new IsybauFileFormatException("Inspektionsrichtung not set");
                }

                Dictionary<string, List<IProcessingDamage>> stations = new Dictionary<string, List<IProcessingDamage>>();

                if (pipe.StartInspectionDamage != null)
                {
                    string station = pipe.StartInspectionDamage.Parent.Distance;

                    // The station map is new here, so the start station cannot already be a key.
                    stations.Add(station, new List<IProcessingDamage>());
                    stations[station].Add(new ProcessingDamageInspectionOnly(pipe, pipe.StartInspectionDamage));
                }
                foreach (IProcessingDamage damage in pipe.ProcessingDamages)
                {
                    if (!damage.IsLineDamage)
                    {
                        string station = damage.DamageObject.Parent.Distance;

                        if (!stations.ContainsKey(station))
                            stations.Add(station, new List<IProcessingDamage>());

                        stations[station].Add(damage);
                    }
                    else
                    {
                        // A line damage is added under every station it covers, so the same damage
                        // can appear in several stations.
                        foreach (string station in damage.GetStationsSorted())
                        {
                            if (!stations.ContainsKey(station))
                                stations.Add(station, new List<IProcessingDamage>());

                            stations[station].Add(damage);
                        }
                    }
                }
                if (pipe.EndInspectionDamage != null)
                {
                    string station = pipe.EndInspectionDamage.Parent.Distance;

                    if (!stations.ContainsKey(station))
                        stations.Add(station, new List<IProcessingDamage>());

                    // The end inspection is added after all other damages, so at a shared station
                    // it is listed last.
                    stations[station].Add(new ProcessingDamageInspectionOnly(pipe, pipe.EndInspectionDamage));
                }

                // Keys are sorted as invariant-culture numbers, so "10.5" comes after "9" rather
                // than before it as in a text sort; a key that is not a number throws
                // FormatException.
                List<string> sortedStations = stations.Keys.OrderBy(m => double.Parse(m, System.Globalization.CultureInfo.InvariantCulture)).ToList();

                foreach (string station in sortedStations)
                {
                    SingleStationData stationObject = new SingleStationData(station);
                    pipeObject.Stations.Add(stationObject);

                    foreach (IProcessingDamage damage in stations[station])
                    {
                        SingleDamageData damageObject = new SingleDamageData(damage);
                        stationObject.Damages.Add(damageObject);
                    }
                }
            }

            //set index numbers for DM direction
            int currentIndex = 1;
            // The key snapshot lets the loop overwrite entries without enumerating the dictionary
            // it changes.
            foreach (string key in inspiziertePipeIndex.Keys.ToList())
            {
                (int i, SewageObject o, SewageObject u) = inspiziertePipeIndex[key];

                // Only names with exactly two inspections get numbers 1, 2, 3 in the dictionary's
                // enumeration order; a name seen once or three times gets -1.
                int value = i == 2 ? currentIndex++ : -1;

                inspiziertePipeIndex[key] = (value, inspiziertePipeIndex[key].o, inspiziertePipeIndex[key].u);
            }
        }

        #endregion Loading
    }
}
