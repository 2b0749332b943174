/*
 * Links each DIN shaft layout to a list of drawing entities stored under a root dictionary, using
 * a sub-dictionary per shaft element id with an Xrecord named Objects. LoadShaft reads every
 * ObjectId in that Xrecord, unerases each entity and marks the shaft as existing, but only when
 * the first id is not null. SaveShaft writes a record that holds just a null id, so Load leaves a
 * shaft alone unless its record holds real ids. DeleteShafts removes the per-shaft entries. Each
 * public method joins the caller's transaction or starts and commits its own.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.LayoutDINs;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals
{
    class NodShaftDIN
    {
        /// <summary>
        /// Used to start a transaction when the caller passes none.
        /// </summary>
        private Autodesk.AutoCAD.ApplicationServices.Document doc;
        /// <summary>
        /// Root dictionary of per-shaft sub-dictionaries, which must already exist.
        /// </summary>
        private ObjectId shaftsDictionaryId;
        public NodShaftDIN(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }
        /// <summary>
        /// Key of the Xrecord that holds the shaft's entity ids.
        /// </summary>
        public static readonly string ObjectsEntry = "Objects";
        private void LoadShaftInternal(ShaftEntityLayoutDIN shaft, TransactionWrapper tw)
        {
            string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var shaftsRootDico = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            var shaftDictionary = shaftsRootDico.OpenSubDictionary(tw.Tr, shaftId);
            // With no saved entry, the shaft keeps its current state.
            if (shaftDictionary == null) return;
            // A sub-dictionary without the Objects Xrecord loads as nothing.
            if(shaftDictionary.Contains(ObjectsEntry))
            {
                var xRecOwned = shaftDictionary.OpenXrecord(tw.Tr, ObjectsEntry);
                TypedValue[] buff = xRecOwned.Data.AsArray();
                // Reads all stored values as ObjectIds, so a record with several ids restores
                // every one of them.
                var objects = xRecOwned.GetReader().GetAllAs<ObjectId>();
                // Only the first id is tested; for example, a record {A, B, C} with A set unerases
                // all three, while a record holding only the null id that Save writes skips the
                // block.
                if (objects != null && objects.Any() && !objects.First().IsNull)
                {
                    //Это состояние, в которой мы эти объекты нарисовали, а затем нажали undo - dwg удалил из бд, но ObjectIds остался
                    //Значит, просто Unerase()
                    foreach (var oid in objects)
                    {
                        // The true argument opens erased entities too, which is what allows
                        // Unerase to restore them.
                        var obj = tw.GetObjectWrite<Entity>(oid, true);
                        obj.Unerase();
                    }
                    // Called without ids, after every stored entity has been unerased.
                    shaft.SetExisting();
                }
            }
        }
        private void SaveShaftInternal(ShaftEntityLayoutDIN shaft, TransactionWrapper tw)
        {
            string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var shaftsRootDico = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            var shaftDictionary = shaftsRootDico.OpenOrCreateSubDictionary(tw.Tr, shaftId);
            // The record always carries one null id, whatever state the shaft is in.
            var xr = new ResultBufferBuilder().AddObjectIdNull();
            // Overwrites any earlier record for this shaft, including one that held real ids.
            shaftDictionary.SetXrecordData(tw.Tr, ObjectsEntry, xr);
        }
        /// <summary>
        /// Runs inside tw when given; otherwise it starts a transaction and commits it after the
        /// load.
        /// </summary>
        public void LoadShaft(ShaftEntityLayoutDIN shaft, TransactionWrapper tw = null)
        {
            if (tw == null)
                using (tw = doc.StartTransaction())
                {
                    LoadShaftInternal(shaft, tw);
                    tw.Commit();
                }
            else
                LoadShaftInternal(shaft, tw);
        }
        public void SaveShaft(ShaftEntityLayoutDIN shaft, TransactionWrapper tw = null)
        {
            if (tw == null)
                using (tw = doc.StartTransaction())
                {
                    SaveShaftInternal(shaft, tw);
                    tw.Commit();
                }
            else
                SaveShaftInternal(shaft, tw);
        }
        /// <summary>
        /// Removes the stored entries of all given shafts.
        /// </summary>
        public void DeleteShafts(IEnumerable<ShaftEntity> ses, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> act = (t) =>
            {
                // tw here is the method's variable, which is already set when act is invoked
                // below.
                var shaftsRootDico = tw.GetObjectWrite<DBDictionary>(shaftsDictionaryId);

                foreach (var shaft in ses)
                {
                    string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
                    // Shafts with no entry, or repeated in ses, are skipped.
                    if (shaftsRootDico.Contains(shaftId))
                        shaftsRootDico.Remove(shaftId);
                }

                // Returns the root dictionary to read mode after editing.
                shaftsRootDico.DowngradeOpen();
            };

            if (tw == null)
                using (tw = doc.StartTransaction())
                {
                    act(tw);
                    tw.Commit();
                }
            else
                act(tw);
        }
    }
}
