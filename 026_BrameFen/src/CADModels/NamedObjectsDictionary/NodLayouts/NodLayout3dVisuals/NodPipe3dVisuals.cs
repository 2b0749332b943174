/*
 * Keeps track of each pipe's 3D solid in the drawing's named objects storage so that the solid can
 * be found and restored later. Under the root dictionary at pipesDictionaryId, each pipe gets a
 * sub-dictionary keyed by its element id string. That sub-dictionary holds an Xrecord named
 * Objects, whose first value is the solid's ObjectId, or a null id when the pipe is not drawn.
 * Save writes that record; Load reads it, unerases the solid and hands its id back to the pipe;
 * Delete drops the per-pipe entries. When a transaction is passed in, each public method runs
 * inside it; otherwise it starts and commits its own.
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
    class NodPipe3dVisuals
    {
        /// <summary>
        /// Used only to start a transaction when a caller passes none.
        /// </summary>
        private Autodesk.AutoCAD.ApplicationServices.Document doc;
        /// <summary>
        /// Root dictionary that holds one sub-dictionary per pipe; it must already exist in the
        /// database, because this class never creates it.
        /// </summary>
        private ObjectId pipesDictionaryId;
        public NodPipe3dVisuals(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId pipesNodId)
        {
            this.doc = doc;
            this.pipesDictionaryId = pipesNodId;
        }

        /// <summary>
        /// nameof yields the literal "Objects", which is the key of the Xrecord inside every
        /// per-pipe sub-dictionary.
        /// </summary>
        public static readonly string Objects = nameof(Objects);
        private void LoadPipeInternal(Layouts.Layouts3dVisuals.PipeEntityLayout3dVisual pipe, TransactionWrapper tw)
        {
            string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
            var pipesRootDico = tw.GetObjectRead<DBDictionary>(pipesDictionaryId);
            var pipesDictionary = pipesRootDico.OpenSubDictionary(tw.Tr, pipeId);
            // A pipe that was never saved has no sub-dictionary, so loading leaves it unchanged.
            if (pipesDictionary == null) return;
            var xr = pipesDictionary.OpenXrecord(tw.Tr, Objects);
            TypedValue[] buff = xr.Data.AsArray();
            // Only the first stored value is read, since Save writes exactly one id.
            ObjectId solid3dId = buff[0].GetObjectId(tw.Db);
            // A null id is what Save writes for an undrawn pipe; for example, IsDrawn false gives
            // a record holding only the null id, and the pipe is left untouched.
            if (solid3dId != ObjectId.Null)
            {
                // Opening with openErased true lets this reach a solid that undo has erased, so
                // that Unerase can bring it back before the pipe adopts its id.
                var solid3d = tw.Tr.GetObject(solid3dId, OpenMode.ForWrite, true) as Solid3d;
                solid3d.Unerase();
                pipe.SetExisting(solid3dId);
            }
        }
        private void SavePipeInternal(Layouts.Layouts3dVisuals.PipeEntityLayout3dVisual pipe, TransactionWrapper tw)
        {
            string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
            // Opened for write because a new per-pipe sub-dictionary may have to be added to it.
            var pipesRootDico = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);
            var pipesDictionary = pipesRootDico.OpenOrCreateSubDictionary(tw.Tr, pipeId);
            var xr = new ResultBufferBuilder();

            // Drawn pipes store their solid's id, and undrawn ones store a null id, so Load can
            // always read one value.
            if (pipe.IsDrawn)
                xr.Add(pipe.Solid3d);
            else
                xr.AddObjectIdNull();
            // This overwrites any earlier record for the pipe, so each save replaces the stored
            // id.
            pipesDictionary.SetXrecordData(tw.Tr, Objects, xr.GetResultBuffer());
        }
        /// <summary>
        /// With tw null, the work is committed in a transaction of its own; otherwise the caller's
        /// transaction holds the change and the caller commits it.
        /// </summary>
        public void SavePipe(Layouts.Layouts3dVisuals.PipeEntityLayout3dVisual pipe, TransactionWrapper tw = null)
        {
            if (tw == null)
                using (tw = doc.StartTransaction())
                {
                    SavePipeInternal(pipe, tw);
                    tw.Commit();
                }
            else
                SavePipeInternal(pipe, tw);
        }
        public void LoadPipe(Layouts.Layouts3dVisuals.PipeEntityLayout3dVisual pipe, TransactionWrapper tw = null)
        {
            if (tw == null)
                using (tw = doc.StartTransaction())
                {
                    LoadPipeInternal(pipe, tw);
                    tw.Commit();
                }
            else
                LoadPipeInternal(pipe, tw);
        }
        /// <summary>
        /// Removes the stored entry of every listed pipe in a single pass over the root dictionary.
        /// </summary>
        public void DeletePipes(IEnumerable<PipeEntity> pes, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> act = (t) =>
            {
                // Reads tw from the enclosing method; by the time act runs, tw holds either the
                // caller's transaction or the one started below.
                var pipesRootDico = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);

                foreach (var pipe in pes)
                {
                    string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
                    // Pipes with no entry, or ones listed twice, are skipped; the second
                    // occurrence of a duplicate finds its key already gone.
                    if (pipesRootDico.Contains(pipeId))
                        pipesRootDico.Remove(pipeId);
                }

                // Returns the dictionary to read mode once all removals are done, leaving it open
                // within the transaction.
                pipesRootDico.DowngradeOpen();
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
