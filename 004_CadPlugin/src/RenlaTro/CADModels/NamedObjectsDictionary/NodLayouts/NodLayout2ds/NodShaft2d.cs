/*
 * Stores the two circle ids that draw a 2D shaft layout and restores them. They sit in a single
 * Objects xrecord inside a per-shaft sub-dictionary of the shafts dictionary, keyed by the shaft's
 * element id. Saving writes CircleSMP then CircleDMP; loading reads index 0 as the middle circle
 * and index 1 as the right one and passes both to the shaft. Loading also repairs a half-stored
 * pair: if either id is null, the other circle is erased and the record is reset to two null ids.
 * The shaft is then left without circles. As with the pipe store, the public methods use the
 * caller's transaction or start and commit their own.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices; using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds
{
    internal class NodShaft2d
    {
        public static readonly string ObjectsEntry = "Objects";

        private Document doc;
        private ObjectId shaftsDictionaryId;
        public NodShaft2d(Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            shaftsDictionaryId = shaftsNodId;
        }

        /// <summary>
        /// A shaft with no sub-dictionary or no Objects entry makes this return without changing
        /// the shaft.
        /// </summary>
        private void LoadShaftInternal(ShaftEntityLayout2d shaft, TransactionWrapper tw)
        {
            string key = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDictionary = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            DBDictionary shaftDictionary = shaftsDictionary.OpenSubDictionary(tw.Tr, key);
            if (shaftDictionary == null) return;
            if (shaftDictionary.Contains(ObjectsEntry))
            {
                XrecordReader xRecordReader = shaftDictionary.OpenXrecordReader(tw.Tr, ObjectsEntry);
                ObjectId middleCircleId = xRecordReader.GetObjectId(0);
                ObjectId rightCircleId = xRecordReader.GetObjectId(1);
                // Both circles are needed together. For example, stored ids (valid, Null) erase
                // the valid circle and rewrite the record as (Null, Null), and the shaft is not
                // set.
                if (middleCircleId == ObjectId.Null || rightCircleId == ObjectId.Null)
                {
                    if (middleCircleId != ObjectId.Null) tw.GetObjectWrite<DBObject>(middleCircleId, false).Erase();
                    if (rightCircleId != ObjectId.Null) tw.GetObjectWrite<DBObject>(rightCircleId, false).Erase();
                    ResultBufferBuilder resultBufferBuilder2 = new ResultBufferBuilder()
                        .AddObjectIdNull(2);
                    xRecordReader.Xrecord.SetData(resultBufferBuilder2);
                    return;
                }
                // Only circles actually marked erased are reopened with erased objects allowed and
                // restored; live ones are used as they are.
                if (middleCircleId.IsErased) tw.GetObjectWrite<Circle>(middleCircleId, true).Unerase();
                if (rightCircleId.IsErased) tw.GetObjectWrite<Circle>(rightCircleId, true).Unerase();
                shaft.SetFromExisting(middleCircleId, rightCircleId);
            }
        }
        /// <summary>
        /// The Objects xrecord is replaced on each save, so afterwards it holds the shaft's current
        /// two circles in the order CircleSMP, CircleDMP.
        /// </summary>
        private void SaveShaftInternal(ShaftEntityLayout2d shaft, TransactionWrapper tw)
        {
            string key = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDictionary = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            DBDictionary shaftDictionary = shaftsDictionary.OpenOrCreateSubDictionary(tw.Tr, key);
            ResultBufferBuilder resultBufferBuilder = new ResultBufferBuilder()
                .Add(shaft.CircleSMP)
                .Add(shaft.CircleDMP);
            shaftDictionary.SetXrecordData(tw.Tr, ObjectsEntry, resultBufferBuilder.GetResultBuffer());
        }

        public void LoadShaft(ShaftEntityLayout2d shaft, TransactionWrapper tw = null)
        {
            if (tw == null)
            {
                using (TransactionWrapper transWrap = doc.StartTransaction())
                {
                    LoadShaftInternal(shaft, transWrap);
                    transWrap.Commit();
                }
            }
            else
            {
                LoadShaftInternal(shaft, tw);
            }
        }

        public void SaveShaft(ShaftEntityLayout2d shaft, TransactionWrapper tw = null)
        {
            //Save in nod
            if (tw == null)
            {
                using (TransactionWrapper transWrap = doc.StartTransaction())
                {
                    SaveShaftInternal(shaft, transWrap);
                    transWrap.Commit();
                }
            }
            else
            {
                SaveShaftInternal(shaft, tw);
            }
        }

        /// <summary>
        /// Removes the shaft's whole entry. The dictionary is upgraded to write only when there is
        /// an entry to remove, so deleting an unknown shaft needs no write access. The circles are
        /// not erased here.
        /// </summary>
        public void DeleteShaft(ShaftEntity s, TransactionWrapper tw = null)
        {
            string id = NodLayoutBase.ElementIdToString(s.ShaftId);

            Action<TransactionWrapper> func = delegate (TransactionWrapper t)
            {
                DBDictionary dic = t.GetObjectRead<DBDictionary>(shaftsDictionaryId);
                if (dic.Contains(id))
                {
                    if (!dic.IsWriteEnabled) dic.UpgradeOpen();
                    dic.Remove(id);
                }
            };
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    func(t);
                    t.Commit();
                }
            }
            else
            {
                func(tw);
            }
        }
    }
}
