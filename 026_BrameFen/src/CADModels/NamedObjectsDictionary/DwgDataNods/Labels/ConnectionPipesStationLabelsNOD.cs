/*
 * Stores the connection-pipe station labels of a LabelManager in a drawing dictionary section and
 * restores them. Each label gets a sub-dictionary named after its Id, with an Xrecord "Text"
 * holding the values of its StationLabels. Load reads every sub-dictionary whose key parses as an
 * integer, reads the "Text" values back as ObjectIds and passes the rebuilt list to the manager.
 * Entries that fail anywhere in that chain are dropped without stopping the rest.
 */
using System.Collections.Generic;
using System.Linq;

using BrameFen.CADModels.Labels;

using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels;

public class ConnectionPipesStationLabelsNOD : SectionNOD
{
    public override string SectionName => "ConnectionPipeStationLabelsEntry";

    private const string PipeSegmentsEntry = "Segments";

    public ConnectionPipesStationLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Save(LabelManager labels)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            // This is the set of keys still in use. It is passed to RemoveUnusedEntries first, so
            // sub-dictionaries are pruned before the loop rewrites the current ones.
            string[] existingEntries = labels.ConnectionPipeStationLabels.Select(x => x.Id.ToString()).ToArray();
            targetDict.RemoveUnusedEntries(tr, existingEntries);
            foreach (ConnectionPipeStationLabel label in labels.ConnectionPipeStationLabels)
            {
                string key = label.Id.ToString();
                DBDictionary pipeDict = targetDict.OpenOrCreateSubDictionary(tr, key);
                // One TypedValue per station label; the whole array is written as a single Xrecord
                // under "Text".
                TypedValue[] segmentIdsTv = label.StationLabels.Select(x => x.ToTypedValue()).ToArray();
                pipeDict.SetXrecordData(tr, "Text", segmentIdsTv);
            }
        }
    }

    public void Load(LabelManager labels)
    {
        var pipeLabels = new List<ConnectionPipeStationLabel>();
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            foreach (DBDictionaryEntry entry in targetDict)
            {
                try
                {
                    // The key must be the decimal text written by Save, for example "5" becomes 5.
                    // Otherwise int.Parse throws and the entry is skipped.
                    int pipeId = int.Parse(entry.Key);

                    var pipeDict = tr.GetObjectRead<DBDictionary>(entry.Value);

                    var dictReader = pipeDict.OpenXrecordReader(tr, "Text");
                    // The stored values are read back as ObjectIds, in the order they were
                    // written.
                    var segmentIds = dictReader.GetAllAs<ObjectId>();
                    pipeLabels.Add(new ConnectionPipeStationLabel(pipeId, segmentIds));
                }
                catch
                {
                    //ignore invalid dictionaries
                    continue;
                }
            }

            // The list goes in the fifth position, and every other argument is null.
            labels.AssignExisting(null, null, null, null, pipeLabels, null);
        }
    }
}
