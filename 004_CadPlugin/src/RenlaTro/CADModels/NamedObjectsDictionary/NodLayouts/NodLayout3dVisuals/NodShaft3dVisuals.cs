using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts;
using CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals;
using System;
using Autodesk.AutoCAD.PlottingServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Containers;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.Formats.GC;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals
{
    /// <summary>
    /// Keeps the reference to one shaft's 3D solid under a per-shaft subdictionary of the shafts
    /// dictionary, keyed by the shaft id as a string.
    /// </summary>
    internal class NodShaft3dVisuals
    {
        public static readonly string ObjectsEntry = "Objects";
        private Document doc;
        ObjectId shaftsDictionaryId;

        public NodShaft3dVisuals(Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }

        private void LoadShaftInternal(ShaftEntityLayout3dVisual shaft, TransactionWrapper tw)
        {
            string objectName = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId, false);
            // A shaft that was never saved has no subdictionary, so loading leaves it untouched.
            DBDictionary shaftDic = shaftsDic.OpenSubDictionary(tw.Tr, objectName);

            if (shaftDic == null)
                return;

            // Shaft
            if (shaftDic.Contains(ObjectsEntry))
            {
                // The Xrecord holds a single object id; only the first value is read.
                Xrecord xrec = shaftDic.OpenXrecord(tw.Tr, ObjectsEntry);
                TypedValue[] values = xrec.Data.AsArray();
                ObjectId body = values[0].GetObjectId(tw.Db);

                if (body != ObjectId.Null)
                {
                    // Opened with openErased true because the solid may have been erased before
                    // the reload; the cast assumes the entry points at a Solid3d.
                    Solid3d sol3D = tw.Tr.GetObject(body, OpenMode.ForWrite, true) as Solid3d;
                    // Undeleting must happen before SetExisting so the shaft is handed a live
                    // solid.
                    sol3D.Unerase();
                    shaft.SetExisting(body);
                }
            }
        }

        private void SaveShaftInternal(ShaftEntityLayout3dVisual shaft, TransactionWrapper tw)
        {
            string objectName = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            DBDictionary shaftsDic = tw.Tr.GetObject(shaftsDictionaryId, OpenMode.ForWrite, false) as DBDictionary;
            // Creates the subdictionary on first save, so saving and loading can run in either
            // order.
            DBDictionary shaftDic = shaftsDic.OpenOrCreateSubDictionary(tw.Tr, objectName);

            // Shaft
            ResultBufferBuilder rb = new ResultBufferBuilder()
                .Add(shaft.Solid3d);

            // Overwrites any earlier entry, so a shaft keeps at most one stored solid.
            shaftDic.SetXrecordData(tw.Tr, ObjectsEntry, rb);
        }

        /// <summary>
        /// Wczytanie danych Node dla pojedleczego Shafta
        /// </summary>
        /// <param name="shaft">Shaft do którego wczytywane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void LoadShaft(ShaftEntityLayout3dVisual shaft, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    LoadShaftInternal((ShaftEntityLayout3dVisual)shaft, t);
                    t.Commit();
                }
            }
            else
                LoadShaftInternal((ShaftEntityLayout3dVisual)shaft, tw);
        }

        /// <summary>
        /// Zapisanie danych Node dla pojedyńczego Shafta
        /// </summary>
        /// <param name="shaft">Shaft z którego pobierane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void SaveShaft(ShaftEntityLayout3dVisual shaft, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    SaveShaftInternal((ShaftEntityLayout3dVisual)shaft, t);
                    t.Commit();
                }
            }
            else
                SaveShaftInternal((ShaftEntityLayout3dVisual)shaft, tw);
        }

        /// <summary>
        /// Usuwa wpisy ObjectIds dla Shafta (źródle danych Node)
        /// </summary>
        /// <param name="s">Shaft którego element zostanie usunięty</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void DeleteShaft(ShaftEntity s, TransactionWrapper tw = null)
        {
            string id = NodLayoutBase.ElementIdToString(s.ShaftId);

            // Removes the whole subdictionary of the shaft; the solid itself is not erased here.
            Action<TransactionWrapper> del = (t) =>
            {                
                // usuwanie node danej kanalizacji  
                DBDictionary objectsDic = t.Tr.GetObject(this.shaftsDictionaryId, OpenMode.ForWrite, false) as DBDictionary;
                // Deleting a shaft that was never saved does nothing.
                if (objectsDic.Contains(id))
                    objectsDic.Remove(id);
            };

            // Without a caller transaction the removal is committed right away; with one, the
            // caller decides on commit.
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
