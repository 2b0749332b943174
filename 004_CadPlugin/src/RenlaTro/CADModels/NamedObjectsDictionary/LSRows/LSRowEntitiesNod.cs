/*
 * Stores and removes lists of drawing object ids in the named objects dictionary, under a path
 * built from a fixed root key, the "LSRows" entry, the network id and "LSData". Each LS id gets
 * one Xrecord named "LS-<id>" that holds all its object ids. SaveEntities writes such a record.
 * DeleteAllEntities walks every record of one network, erases the objects it points to and then
 * drops the record. Each method opens its own transaction and commits it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.Networks;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.LSRows
{
    /// <summary>
    /// Класс, отвечающий за сохранение в NOD объектов закладки св4 после обхатия откоса.
    /// </summary>
    public class LSRowEntitiesNod
    {
        public const string LsEntry = "LSRows";
        public const string LsData = "LSData";

        /// <summary>
        /// Сохранение в NOD объектов ObjectId
        /// </summary>
        public static void SaveEntities(Document doc, SewageNetwork network, int lsId,
            IEnumerable<ObjectId> entities)
        {
            // The same path parts are built in DeleteAllEntities; both must agree, or saved
            // records will not be found there.
            var nodName = "C123KSOPT";
            var netName = LsEntry;
            var netId = network.Id.ToString();
            // For example, lsId 5 gives "LS-5"; saving the same lsId again replaces the record
            // stored under that name through SetAt.
            var entryName = "LS-" + lsId;
            using (var tr = doc.StartTransaction())
            {
                var rBuilder = new ResultBufferBuilder();
                // All ids go into one Xrecord as a flat list, which DeleteAllEntities later reads
                // back by index.
                rBuilder.Add(entities.ToArray());

                var xrec = new Xrecord();
                xrec.SetData(rBuilder.GetResultBuffer());

                var ksoptDic = tr.NOD.OpenOrCreateSubDictionary(tr, nodName, netName, netId, LsData);
                ksoptDic.SetAt(entryName, xrec);

                // The new Xrecord is registered with the transaction after SetAt gives it an
                // owner, so the commit writes it to the database.
                tr.Tr.AddNewlyCreatedDBObject(xrec, true);
                tr.Commit();
            }
        }

        /// <summary>
        /// Удаление из NOD всех данных для этой сетки
        /// </summary>
        public static void DeleteAllEntities(Document doc, SewageNetwork network)
        {
            var nodName = "C123KSOPT";
            var netName = LsEntry;
            var netId = network.Id.ToString();

            using (var tr = doc.StartTransaction())
            {
                // A null result means nothing was saved for this network; the commit below then
                // runs with no changes.
                var dicLS = tr.NOD.OpenSubDictionary(tr, nodName, netName, netId, LsData);
                if (dicLS != null)
                {
                    // Write access is needed here because entries are removed in the loop.
                    dicLS.UpgradeOpen();
                    // Entries are copied to a list first because Remove changes the dictionary
                    // while it is being walked.
                    var list = dicLS.Cast<DBDictionaryEntry>().ToList();
                    foreach (DBDictionaryEntry entry in list)
                    {
                        var reader = dicLS.OpenXrecordReader(tr, entry.Key);
                        var count = reader.DataCount;
                        for (var i = 0; i < count; i++)
                        {
                            var objectId = reader.GetObjectId(i);
                            // Null and already erased ids are skipped, so objects deleted earlier
                            // in the drawing do not stop the cleanup.
                            if (objectId.IsNull)
                                continue;
                            if (objectId.IsErased)
                                continue;
                            var dbObject = tr.GetObjectWrite<DBObject>(objectId);
                            dbObject.Erase();
                        }
                        // The record is removed only after all of its objects have been handled.
                        dicLS.Remove(entry.Key);
                    }
                }
                tr.Commit();
            }
        }
    }
}
