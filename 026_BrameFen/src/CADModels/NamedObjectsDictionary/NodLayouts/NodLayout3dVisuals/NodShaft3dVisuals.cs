/*
 * Keeps track of each shaft's 3D solid under a root dictionary, in the same layout as the pipe
 * records: a sub-dictionary per shaft element id that holds an Xrecord named Objects with the
 * solid's ObjectId. SaveShaft writes whatever shaft.Solid3d holds, with no check for whether the
 * shaft is drawn. LoadShaft reads the first stored id back, unerases that solid and passes the id
 * to the shaft. DeleteShafts removes the per-shaft entries. Each public method uses the caller's
 * transaction if one is given, and otherwise starts and commits its own.
 */
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using BrameFen.CADModels.Layouts.Entities;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals
{
    class NodShaft3dVisuals
    {
        /// <summary>
        /// Used only when a public method has to open its own transaction.
        /// </summary>
        private Autodesk.AutoCAD.ApplicationServices.Document doc;
        /// <summary>
        /// Root dictionary of per-shaft sub-dictionaries; this class reads and edits it but never
        /// creates it.
        /// </summary>
        private ObjectId shaftsDictionaryId;
        public NodShaft3dVisuals(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId shaftsNodId)
        {
            this.doc = doc;
            this.shaftsDictionaryId = shaftsNodId;
        }
        /// <summary>
        /// Name of the Xrecord inside each per-shaft sub-dictionary.
        /// </summary>
        public static readonly string ObjectsEntry = "Objects";
        private void LoadShaftInternal(Layouts.Layouts3dVisuals.ShaftEntityLayout3dVisual shaft, TransactionWrapper tw)
        {
            string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var shaftsRootDico = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            // The key is the shaft's element id turned into a string, the same key that Save and
            // Delete use.
            var shaftDictionary = shaftsRootDico.OpenSubDictionary(tw.Tr, shaftId);
            // A shaft with no saved entry is left as it is.
            if (shaftDictionary == null) return;
            // The Xrecord is checked for first, so a sub-dictionary without it loads as nothing
            // rather than reaching the record read below.
            if(shaftDictionary.Contains(ObjectsEntry))
            {
                var xr = shaftDictionary.OpenXrecord(tw.Tr, ObjectsEntry);
                TypedValue[] buff = xr.Data.AsArray();
                // Save writes a single id, so only the first value is taken.
                ObjectId solid3dId = buff[0].GetObjectId(tw.Db);
                if (solid3dId != ObjectId.Null)
                {
                    // Opening with openErased true gives access to a solid that undo has erased;
                    // Unerase puts it back into the drawing before the shaft records the id as
                    // existing.
                    var solid3d = tw.Tr.GetObject(solid3dId, OpenMode.ForWrite, true) as Solid3d;
                    solid3d.Unerase();
                    shaft.SetExisting(solid3dId);
                }
            }
        }
        private void SaveShaftInternal(Layouts.Layouts3dVisuals.ShaftEntityLayout3dVisual shaft, TransactionWrapper tw)
        {
            string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
            var shaftsRootDico = tw.GetObjectRead<DBDictionary>(shaftsDictionaryId);
            var shaftDictionary = shaftsRootDico.OpenOrCreateSubDictionary(tw.Tr, shaftId);
            // The builder starts with the solid's id as its only value, so Load's first value is
            // that id.
            var xr = new ResultBufferBuilder().Add(shaft.Solid3d);
            // Replaces any earlier record for this shaft.
            shaftDictionary.SetXrecordData(tw.Tr, ObjectsEntry, xr);
        }
        /// <summary>
        /// Loads inside tw when given; otherwise it wraps the load in a new transaction and commits
        /// it.
        /// </summary>
        public void LoadShaft(Layouts.Layouts3dVisuals.ShaftEntityLayout3dVisual shaft, TransactionWrapper tw = null)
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
        /// <summary>
        /// Saves inside tw when given; otherwise it uses a new transaction that is committed here.
        /// </summary>
        public void SaveShaft(Layouts.Layouts3dVisuals.ShaftEntityLayout3dVisual shaft, TransactionWrapper tw = null)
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
        /// Removes the sub-dictionary entries of all given shafts in one pass.
        /// </summary>
        public void DeleteShafts(IEnumerable<ShaftEntity> ses, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> act = (t) =>
            {
                // The lambda takes tw from the method scope; both branches below set tw before act
                // runs.
                var shaftsRootDico = tw.GetObjectWrite<DBDictionary>(shaftsDictionaryId);

                foreach (var shaft in ses)
                {
                    string shaftId = NodLayoutBase.ElementIdToString(shaft.ShaftId);
                    // Shafts that were never saved, or that appear twice in ses, are skipped
                    // because their key is no longer present.
                    if (shaftsRootDico.Contains(shaftId))
                        shaftsRootDico.Remove(shaftId);
                }

                // Puts the dictionary back into read mode after the removals.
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
