/*
 * Stores the connection-pipe AP labels of a LabelManager in a drawing dictionary section and reads
 * them back. Save writes one sub-dictionary per label. Each is keyed by the label's Id as text and
 * holds an Xrecord named "Blocks" with the label's object ids. Load walks the same
 * sub-dictionaries, rebuilds a label from each readable one and hands the whole list to the
 * manager in one call.
 */
using System.Collections.Generic;
using System.Linq;

using BrameFen.CADModels.Labels;

using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels;

public class ConnectionPipesAPLabelsNOD : SectionNOD
{
    public override string SectionName => "ConnectionPipeAPLabels";

    private const string PipeSegmentsEntry = "Segments";

    public ConnectionPipesAPLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Save(LabelManager labels)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            // These are the keys of the labels the manager still holds. They go to
            // RemoveUnusedEntries before any write, so the section is pruned against exactly this
            // set.
            string[] existingEntries = labels.ConnectionPipeAPLabels.Select(x => x.Id.ToString()).ToArray();
            targetDict.RemoveUnusedEntries(tr, existingEntries);
            foreach (ConnectionPipeAPLabel label in labels.ConnectionPipeAPLabels)
            {
                string key = label.Id.ToString();
                DBDictionary pipeDict = targetDict.OpenOrCreateSubDictionary(tr, key);
                // Each ObjectId becomes one TypedValue, so a label with three objects yields a
                // three-value Xrecord.
                TypedValue[] segmentIdsTv = label.ObjectsIds.Select(x => x.ToTypedValue()).ToArray();
                pipeDict.SetXrecordData(tr, "Blocks", segmentIdsTv);
            }
        }
    }

    public void Load(LabelManager labels)
    {
        var pipeLabels = new List<ConnectionPipeAPLabel>();
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            foreach (DBDictionaryEntry entry in targetDict)
            {
                try
                {
                    // Keys round-trip through ToString and int.Parse: Id 12 is saved as "12" and
                    // read back as 12. A non-numeric key throws, and the catch below skips only
                    // that entry.
                    int pipeId = int.Parse(entry.Key);

                    var pipeDict = tr.GetObjectRead<DBDictionary>(entry.Value);

                    var dictReader = pipeDict.OpenXrecordReader(tr, "Blocks");
                    var segmentIds = dictReader.GetAllAs<ObjectId>();
                    pipeLabels.Add(new ConnectionPipeAPLabel(pipeId, segmentIds));
                }
                catch
                {
                    //ignore invalid dictionaries
                    continue;
                }
            }

            // Only the fourth argument carries data here; the other five label lists are passed as
            // null.
            labels.AssignExisting(null, null, null, pipeLabels, null, null);
        }
    }
}
