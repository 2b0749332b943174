/*
 * Saves and restores, for each shaft, the ObjectIds of three circles in an Objects xrecord. The
 * xrecord sits under a sub-dictionary keyed by the shaft's element id inside the shafts
 * dictionary. SaveShaft writes the three ids in a fixed order. LoadShaft reads them back and, when
 * all three are present, unerases the circles and links them to the shaft. If any id is null, it
 * instead erases the circles that exist and resets the record to three null ids. DeleteShaft
 * removes the per-shaft entry, and each public method uses the given transaction or opens and
 * commits its own.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds;
using System;
using Autodesk.AutoCAD.PlottingServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Containers;
using CadPlugin.RenlaTro.Formats.GC;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3ds
{
    internal class NodShaft3d
    {
        public static readonly string ObjectsEntry = "Objects";
        private Document doc;
        /// <summary>
        /// Holds only the id of the dictionary with one sub-dictionary per shaft, so each
        /// transaction opens it again.
        /// </summary>
        ObjectId shaftsDictionaryId;

        public NodShaft3d(Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }

        private void LoadShaftInternal(ShaftEntityLayout3d shaft, TransactionWrapper tw)
        {
            string objectName = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId, false);
            DBDictionary shaftDic = shaftsDic.OpenSubDictionary(tw.Tr, objectName);

            // A shaft that was never saved has no entry and keeps its current state.
            if (shaftDic == null)
                return;
            
            // Data
            if (shaftDic.Contains(ObjectsEntry))
            {
                Xrecord xrec = shaftDic.OpenXrecord(tw.Tr, ObjectsEntry);
                TypedValue[] values = xrec.Data.AsArray();
                // Indexes 0, 1 and 2 hold the SMP, DMP and cone-bottom circle ids in the order
                // SaveShaftInternal writes them.
                ObjectId circle3Dsmp = values[0].GetObjectId(tw.Db);
                ObjectId circle3DdMp = values[1].GetObjectId(tw.Db);
                ObjectId circle3DConeBot = values[2].GetObjectId(tw.Db);


                // The circles are treated as one set. For example, stored ids (A, null, C) lead to
                // A and C being erased and (null, null, null) being written, so the shaft stays
                // unlinked.
                if (circle3Dsmp == ObjectId.Null || circle3DdMp == ObjectId.Null || circle3DConeBot == ObjectId.Null)
                {
                    if (circle3Dsmp != ObjectId.Null)
                        tw.GetObjectWrite<DBObject>(circle3Dsmp, false).Erase();
                    if(circle3DdMp!= ObjectId.Null)
                        tw.GetObjectWrite<DBObject>(circle3DdMp, false).Erase();
                    if(circle3DConeBot!= ObjectId.Null)
                        tw.GetObjectWrite<DBObject>(circle3DConeBot, false).Erase();


                    // Writing three null ids keeps the three-slot layout that the index reads
                    // above rely on.
                    xrec.Data = new ResultBuffer(
                        ObjectId.Null.ToTypedValue(),
                        ObjectId.Null.ToTypedValue(),
                        ObjectId.Null.ToTypedValue()
                        );

                    return;
                }

                if (circle3Dsmp != ObjectId.Null)
                {                    
                    // Passing true allows erased circles to be opened, so Unerase can restore them
                    // before SetFromExisting links them.
                    Circle sircle3D = tw.Tr.GetObject(circle3Dsmp, OpenMode.ForWrite, true) as Circle;
                    Circle dircle3D = tw.Tr.GetObject(circle3DdMp, OpenMode.ForWrite, true) as Circle;
                    Circle conecircle3D = tw.Tr.GetObject(circle3DConeBot, OpenMode.ForWrite, true) as Circle;
                    sircle3D.Unerase();
                    dircle3D.Unerase();
                    conecircle3D.Unerase();
                    shaft.SetFromExisting(sircle3D.ObjectId, dircle3D.ObjectId, conecircle3D.ObjectId);
                 
                }
            }
        }

        private void SaveShaftInternal(ShaftEntityLayout3d shaft, TransactionWrapper tw)
        {
            string objectName = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId, false);
            DBDictionary shaftDic = shaftsDic.OpenOrCreateSubDictionary(tw.Tr, objectName);

            // This array order fixes the indexes that LoadShaftInternal reads, so changing it
            // would swap which circle the shaft receives.
            TypedValue[] values = new TypedValue[]
            {
                shaft.CircleSMP.ToTypedValue(),
                shaft.CircleDMP.ToTypedValue(),
                shaft.CircleConeBottom.ToTypedValue()
            };
            // OpenOrCreateXrecord lets a first save and a later save follow one path, and the
            // later save replaces the earlier ids.
            shaftDic.OpenOrCreateXrecord(tw.Tr, ObjectsEntry)
                .SetData(values);
        }

        /// <summary>
        /// Wczytanie danych Node dla pojedleczego Shafta
        /// </summary>
        /// <param name="shaft">Shaft do którego wczytywane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void LoadShaft(ShaftEntityLayout3d shaft, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    LoadShaftInternal((ShaftEntityLayout3d)shaft, t);
                    t.Commit();
                }
            }
            else
                LoadShaftInternal((ShaftEntityLayout3d)shaft, tw);
        }

        /// <summary>
        /// Zapisanie danych Node dla pojedyńczego Shafta
        /// </summary>
        /// <param name="shaft">Shaft z którego pobierane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void SaveShaft(ShaftEntityLayout3d shaft, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    SaveShaftInternal((ShaftEntityLayout3d)shaft, t);
                    t.Commit();
                }
            }
            else
                SaveShaftInternal((ShaftEntityLayout3d)shaft, tw);
        }

        /// <summary>
        /// Usuwa wpisy ObjectIds dla Shafta (źródle danych Node)
        /// </summary>
        /// <param name="s">Shaft którego element zostanie usunięty</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void DeleteShaft(ShaftEntity s, TransactionWrapper tw = null)
        {
            string id = NodLayoutBase.ElementIdToString(s.ShaftId);

            // The delegate lets the same removal run in the caller's transaction or in a new one.
            Action<TransactionWrapper> del = (t) =>
            {
                // usuwanie node danej kanalizacji  
                DBDictionary objectsDic = t.GetObjectWrite<DBDictionary>(this.shaftsDictionaryId, false);
                // This check makes deleting a shaft with no stored entry do nothing.
                if (objectsDic.Contains(id))
                    objectsDic.Remove(id);
            };

            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    del(t);
                    t.Commit();
                }
            }
            else
                del(tw);
        }
    }
}
