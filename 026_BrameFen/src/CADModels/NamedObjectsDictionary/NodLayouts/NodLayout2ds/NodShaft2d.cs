/*
 * Links each 2D shaft layout to its two circles, SMP and DMP, through a sub-dictionary per shaft
 * inside a shafts dictionary. Each sub-dictionary is keyed by NodLayoutBase.ElementIdToString of
 * the shaft id and holds an "Objects" Xrecord with the two circle ids, SMP first. Saving writes
 * both ids. Loading reads them back, restores circles that were erased and hands them to the
 * shaft; if either id is null, it erases the other circle and resets the record to two null ids.
 * Each public method uses the caller's transaction when one is passed, and otherwise opens its own
 * and commits it.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using BrameFen.CADModels.Layouts.Layout2ds;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds
{
    class NodShaft2d
    {
        Autodesk.AutoCAD.ApplicationServices.Document doc;
        ObjectId shaftsDictionaryId;

        public NodShaft2d(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }

        /// <summary>
        /// Slot 0 is read as SMP and slot 1 as DMP, matching the order in which SaveShaftInternal
        /// adds them.
        /// </summary>
        private void LoadShaftInternal(ShaftEntityLayout2d shaft, TransactionWrapper tw)
        {
            var key = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var shafts = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            DBDictionary shaftDic = shafts.OpenSubDictionary(tw.Tr, key);
            // A shaft with no sub-dictionary is left as it is, and nothing is created.
            if (shaftDic == null) return;
            if (shaftDic.Contains(ObjectsEntry))
            {
                XrecordReader reader = shaftDic.OpenXrecordReader(tw.Tr, ObjectsEntry);
                ObjectId CircleSMPId = reader.GetObjectId(0);
                ObjectId CircleDMPId = reader.GetObjectId(1);

                // The two circles are kept as a pair: if SMP is valid and DMP is null, for
                // example, the SMP circle is erased, the record is reset and SetFromExisting is
                // not called.
                if (CircleSMPId == ObjectId.Null || CircleDMPId == ObjectId.Null)
                {
                    if (CircleSMPId != ObjectId.Null)
                        tw.GetObjectWrite<DBObject>(CircleSMPId, false).Erase();
                    if (CircleDMPId != ObjectId.Null)
                        tw.GetObjectWrite<DBObject>(CircleDMPId, false).Erase();

                    // The record is overwritten with two null ids, so it still has two slots and a
                    // later load takes this branch again.
                    var rb = new ResultBufferBuilder().AddObjectIdNull(2);
                    reader.Xrecord.SetData(rb);
                }
                else
                {
                    // Erased circles are unerased before they are handed to the shaft, so the
                    // shaft never receives ids of erased objects.
                    if (CircleSMPId.IsErased)
                        tw.GetObjectWrite<Circle>(CircleSMPId, true).Unerase();
                    if (CircleDMPId.IsErased)
                        tw.GetObjectWrite<Circle>(CircleDMPId, true).Unerase();

                    shaft.SetFromExisting(CircleSMPId, CircleDMPId);
                }
            }
        }

        private void SaveShaftInternal(ShaftEntityLayout2d shaft, TransactionWrapper tw)
        {
            var key = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var dic = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);

            // The shaft's sub-dictionary is created on first save, and the "Objects" record is
            // written with the current pair each time.
            var shaftDic = dic.OpenOrCreateSubDictionary(tw.Tr, key);
            var rb = new ResultBufferBuilder()
                .Add(shaft.CircleSMP)
                .Add(shaft.CircleDMP);
            shaftDic.SetXrecordData(tw.Tr, ObjectsEntry, rb.GetResultBuffer());
        }

        /// <summary>
        /// This key is shared by load and save; both read and write the two-id record under it.
        /// </summary>
        public static readonly string ObjectsEntry
            = "Objects";

        /// <summary>
        /// When no transaction is given, one is opened, used and committed here; with a caller's
        /// transaction, committing is left to the caller.
        /// </summary>
        public void LoadShaft(ShaftEntityLayout2d shaft, TransactionWrapper tw = null)
        {
            if (tw == null)
            {
                using (var t = doc.StartTransaction(false))
                {
                    LoadShaftInternal(shaft, t);
                    t.Commit();
                }
            }
            else
                LoadShaftInternal(shaft, tw);
        }

        public void SaveShaft(ShaftEntityLayout2d shaft, TransactionWrapper tw = null)
        {
            if (tw == null)
            {
                using (var t = doc.StartTransaction(false))
                {
                    SaveShaftInternal(shaft, t);
                    t.Commit();
                }
            }
            else
                SaveShaftInternal(shaft, tw);
        }

        /// <summary>
        /// Only the shafts' dictionary entries are removed; the circles they point to are not
        /// erased here. Shafts without an entry are skipped.
        /// </summary>
        public void DeleteShafts(IEnumerable<BrameFen.CADModels.Layouts.Entities.ShaftEntity> ses, TransactionWrapper tw = null)
        {
            // The work is wrapped in one delegate so the same steps run in the caller's
            // transaction or in a new one.
            Action<TransactionWrapper> action = t =>
            {
                var shafts = t.GetObjectWrite<DBDictionary>(shaftsDictionaryId);
                foreach (var item in ses)
                {
                    var key = NodLayoutBase.ElementIdToString(item.ShaftId);
                    if (shafts.Contains(key))
                        shafts.Remove(key);
                }
            };

            if (tw == null)
            {
                using (var _t = doc.StartTransaction(false))
                {
                    action(_t);
                    _t.Commit();
                }
            }
            else
                action(tw);
        }
    }
}
