/*
 * Keeps the three circles of a 3D shaft (SMP, DMP and cone bottom) linked to the shaft through a
 * named-object dictionary. Each shaft id maps to a sub-dictionary whose Objects Xrecord lists the
 * three circle ids in a fixed order. Loading is all-or-nothing: a complete triple is unerased and
 * attached to the shaft, while a partial one is cleared. Saving writes the triple, and deleting
 * removes whole per-shaft sub-dictionaries, each public method joining a given transaction or
 * committing its own.
 */
using CadPlugin.Common;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout3ds;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3ds
{
    class NodShaft3d
    {
        private Document doc;
        /// <summary>
        /// Id of the root dictionary with one sub-dictionary per shaft, reopened inside each
        /// transaction.
        /// </summary>
        ObjectId shaftsDictionaryId;

        // Entries
        public static readonly string ObjectsEntry = "Objects";

        public NodShaft3d(Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }

        /// <summary>
        /// Restores the shaft only when all three stored circle ids are set; a missing
        /// sub-dictionary or Objects Xrecord leaves the shaft unchanged.
        /// </summary>
        private void LoadShaftInternal(ShaftEntityLayout3d shaft, TransactionWrapper tw)
        {
            string shaftGuid = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.GetObjectRead<DBDictionary>(this.shaftsDictionaryId);

            DBDictionary shaftDic = shaftsDic.OpenSubDictionary(tw.Tr, new string[] { shaftGuid });
            if (!(shaftDic is null))
            {
                if (shaftDic.Contains(ObjectsEntry))
                {
                    Xrecord objs = shaftDic.OpenXrecord(tw.Tr, ObjectsEntry);
                    var values = objs.Data.AsArray();
                    // Positions 0, 1 and 2 hold the SMP, DMP and cone-bottom circles, the same
                    // order SaveShaftInternal writes.
                    var circleSMPId = values[0].GetObjectId(tw.Db);
                    var circleDMPId = values[1].GetObjectId(tw.Db);
                    var circleConeBottomId = values[2].GetObjectId(tw.Db);

                    // A partial triple is not used. If SMP and DMP are set but the cone bottom is
                    // null, the SMP and DMP circles are erased and the record is reset to three
                    // nulls, so the shaft stays unset and the next load finds three nulls.
                    if (circleSMPId == ObjectId.Null ||
                        circleDMPId == ObjectId.Null ||
                        circleConeBottomId == ObjectId.Null)
                    {
                        if (circleSMPId != ObjectId.Null)
                            tw.GetObjectWrite<DBObject>(circleSMPId).Erase();

                        if (circleDMPId != ObjectId.Null)
                            tw.GetObjectWrite<DBObject>(circleDMPId).Erase();

                        if (circleConeBottomId != ObjectId.Null)
                            tw.GetObjectWrite<DBObject>(circleConeBottomId).Erase();

                        objs.Data = new ResultBuffer(new TypedValue[] { ObjectId.Null.ToTypedValue(), ObjectId.Null.ToTypedValue(), ObjectId.Null.ToTypedValue() });
                    }
                    else
                    {
                        // The true argument opens circles even if erased, so each can be unerased
                        // before the shaft takes them.
                        Circle circleSMPent = tw.Tr.GetObject(circleSMPId, OpenMode.ForWrite, true) as Circle;
                        Circle circleDMPent = tw.Tr.GetObject(circleDMPId, OpenMode.ForWrite, true) as Circle;
                        Circle circleConeBottomEnt = tw.Tr.GetObject(circleConeBottomId, OpenMode.ForWrite, true) as Circle;
                        circleSMPent.Unerase();
                        circleDMPent.Unerase();
                        circleConeBottomEnt.Unerase();

                        shaft.SetFromExisting(circleSMPent.ObjectId, circleDMPent.ObjectId, circleConeBottomEnt.ObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the shaft's three circle ids in the order SMP, DMP, cone bottom, creating the
        /// per-shaft sub-dictionary and the Objects Xrecord when they do not yet exist.
        /// </summary>
        private void SaveShaftInternal(ShaftEntityLayout3d shaft, TransactionWrapper tw)
        {
            string shaftGuid = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.GetObjectRead<DBDictionary>(this.shaftsDictionaryId);

            DBDictionary shaftDic = shaftsDic.OpenOrCreateSubDictionary(tw.Tr, new string[] { shaftGuid });
            TypedValue[] data = new TypedValue[]
            {
                shaft.CircleSMP.ToTypedValue(),
                shaft.CircleDMP.ToTypedValue(),
                shaft.CircleConeBottom.ToTypedValue()
            };

            Xrecord objs = shaftDic.OpenOrCreateXrecord(tw.Tr, ObjectsEntry);
            objs.SetData(data);
        }

        /// <summary>
        /// With a caller's transaction the work joins it and committing is left to the caller;
        /// otherwise it runs in a new transaction that is committed afterwards.
        /// </summary>
        public void LoadShaft(ShaftEntityLayout3d shaft, TransactionWrapper tw = null)
        {
            if (tw is null)
            {
                using (TransactionWrapper t = this.doc.StartTransaction())
                {
                    LoadShaftInternal(shaft, t);
                    t.Commit();
                }
            }
            else
            {
                LoadShaftInternal(shaft, tw);
            }
        }

        /// <summary>
        /// Same transaction handling as LoadShaft.
        /// </summary>
        public void SaveShaft(ShaftEntityLayout3d shaft, TransactionWrapper tw = null)
        {
            if (tw is null)
            {
                using (TransactionWrapper t = this.doc.StartTransaction())
                {
                    SaveShaftInternal(shaft, t);
                    t.Commit();
                }
            }
            else
            {
                SaveShaftInternal(shaft, tw);
            }
        }

        /// <summary>
        /// Removes the sub-dictionary of each listed shaft and skips ids that have none; the
        /// circles themselves stay in the drawing.
        /// </summary>
        public void DeleteShafts(IEnumerable<ShaftEntity> ses, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> action = new Action<TransactionWrapper>((t) =>
            {
                // Reads tw instead of the lambda parameter; when no transaction was given, tw
                // holds the new one before the lambda is called.
                var shaftsDic = tw.GetObjectWrite<DBDictionary>(this.shaftsDictionaryId);

                foreach (var shaft in ses)
                {
                    string id = NodLayoutBase.ElementIdToString(shaft.ShaftId);

                    if (shaftsDic.Contains(id))
                        shaftsDic.Remove(id);
                }

                shaftsDic.DowngradeOpen();
            });

            if (tw is null)
            {
                using (tw = doc.StartTransaction())
                {
                    action(tw);
                    tw.Commit();
                }
            }
            else
            {
                action(tw);
            }
        }
    }
}
