/*
 * Saves and loads the connection start-shaft labels of a LabelManager through a drawing dictionary
 * section. Unlike the pipe label sections, each label here holds a single BlockId. That id is
 * written as a one-value Xrecord "Text" inside a sub-dictionary keyed by the label's Id, and read
 * back with GetObjectId. Entries whose key is not an integer or whose data cannot be read are
 * skipped during Load.
 */
using System.Collections.Generic;
using System.Linq;

using BrameFen.CADModels.Labels;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.DwgDataNods.Labels;

public class ConnectionStartShaftLabelsNOD : SectionNOD
{
    public override string SectionName => "ConnectionStartShaftLabelsEntry";

    public ConnectionStartShaftLabelsNOD(Autodesk.AutoCAD.ApplicationServices.Document doc) : base(doc)
    {
    }

    public void Save(LabelManager labels)
    {
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            // The Ids of the current labels, as strings, are the keys allowed to stay when
            // RemoveUnusedEntries runs before the writes.
            string[] existingEntries = labels.ConnectionStartShaftLabel.Select(x => x.Id.ToString()).ToArray();
            targetDict.RemoveUnusedEntries(tr, existingEntries);
            foreach (ConnectionShaftStartLabel label in labels.ConnectionStartShaftLabel)
            {
                string key = label.Id.ToString();
                DBDictionary labelEntry = targetDict.OpenOrCreateSubDictionary(tr, key);
                // A single TypedValue, not an array, because each label references exactly one
                // block.
                TypedValue blockId = label.BlockId.ToTypedValue();
                labelEntry.SetXrecordData(tr, "Text", blockId);
            }
        }
    }

    public void Load(LabelManager labels)
    {
        var labelEntries = new List<ConnectionShaftStartLabel>();
        using (TransactionWrapper tr = doc.StartTransaction(true))
        {
            DBDictionary targetDict = GetDbDictionary(tr);
            foreach (DBDictionaryEntry entry in targetDict)
            {
                try
                {
                    int id = int.Parse(entry.Key);

                    var dict = tr.GetObjectRead<DBDictionary>(entry.Value);

                    var dictReader = dict.OpenXrecordReader(tr, "Text");
                    // Reads the one ObjectId written by Save under "Text".
                    var textId = dictReader.GetObjectId();

                    // Id 4 with key "4" yields a label (4, textId); a key such as "x" fails in
                    // int.Parse above and never reaches this line.
                    labelEntries.Add(new ConnectionShaftStartLabel(id, textId));
                }
                catch
                {
                    //ignore invalid dictionaries
                    continue;
                }
            }

            // The start-shaft labels occupy the sixth and last position; the other five lists are
            // null.
            labels.AssignExisting(null, null, null, null, null, labelEntries);
        }
    }
}
