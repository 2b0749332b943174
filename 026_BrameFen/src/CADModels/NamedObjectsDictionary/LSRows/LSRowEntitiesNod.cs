/*
 * Records, for each sewage network and LS id, the ObjectIds of a set of drawing entities, and
 * later erases them. The ids go into an Xrecord at the path "C123KSOPT"/"LSRows"/network
 * id/"LSData" in the named objects dictionary, under the key "LS-" plus the id. DeleteAllEntities
 * walks every record under a network's path, erases each entity that is still live and removes the
 * record. Both methods run in their own transaction and commit it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.Common;

namespace BrameFen.CADModels.NamedObjectsDictionary.LSRows
{
    public class LSRowEntitiesNod
    {
        public const string LsEntry = "LSRows";
        public const string LsData = "LSData";

        public static void SaveEntities(Autodesk.AutoCAD.ApplicationServices.Document doc, SewageNetwork network, int lsId, 
            IEnumerable<ObjectId> entities)
        {
            var root = "C123KSOPT";
            var entry = LsEntry;
            var networkKey = network.Id.ToString();
            // For lsId 7 the key is "LS-7", so saving the same id again writes to the same entry.
            var lsKey = "LS-"+lsId;

            using (var t = doc.StartTransaction(false))
            {
                var rb = new ResultBufferBuilder();
                // The entity sequence is enumerated once here and stored in the buffer in that
                // order.
                rb.Add(entities.ToArray());

                var rec = new Xrecord();
                rec.SetData(rb.GetResultBuffer());

                // Each missing dictionary along the path is created, so a first save for a network
                // needs no setup.
                var dic = t.NOD.OpenOrCreateSubDictionary(t, root, entry, networkKey, LsData);
                dic.SetAt(lsKey, rec);

                // The new Xrecord is registered with the transaction after being placed in the
                // dictionary, so the transaction manages it like the other objects it opens.
                t.Tr.AddNewlyCreatedDBObject(rec, true);
                t.Commit();
            }
        }

        public static void DeleteAllEntities(Autodesk.AutoCAD.ApplicationServices.Document doc, SewageNetwork network)
        {
            var root = "C123KSOPT";
            var entry = LsEntry;
            var networkKey = network.Id.ToString();

            using (var t = doc.StartTransaction(false))
            {
                // The path is only opened here, not created; with no records for the network
                // nothing is erased, but the transaction is still committed.
                var dic = t.NOD.OpenSubDictionary(t, root, entry, networkKey, LsData);
                if (dic != null)
                {
                    // The dictionary is upgraded to write access because entries are removed from
                    // it below.
                    dic.UpgradeOpen();
                    // The entries are copied into a list first so that removing keys inside the
                    // loop does not change the collection being enumerated.
                    var keys = dic.Cast<DBDictionaryEntry>().ToList();
                    foreach (var item in keys)
                    {
                        var lsDataIds = dic.OpenXrecordReader(t, item.Key);
                        var count = lsDataIds.DataCount;
                        for (int i = 0; i < count; i++)
                        {
                            var id = lsDataIds.GetObjectId(i);
                            // Null slots are skipped, and ids whose objects are already erased are
                            // not erased again.
                            if (id.IsNull) continue;
                            if (!id.IsErased)
                            {
                                t.GetObjectWrite<DBObject>(id).Erase();
                            }
                        }

                        // A record is removed only after all of its listed entities have been
                        // handled.
                        dic.Remove(item.Key);
                    }
                }

                t.Commit();
            }
        }
    }
}
