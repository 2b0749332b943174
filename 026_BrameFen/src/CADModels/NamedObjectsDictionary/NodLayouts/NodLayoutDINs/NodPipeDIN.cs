/*
 * Links each DIN pipe layout to the list of drawing entities that represent it. The ids are stored
 * in an Xrecord named Objects, inside a per-pipe sub-dictionary of the root dictionary at
 * pipesDictionaryId. SavePipe writes all of pipe.Objects when the pipe is drawn, and a single null
 * id when it is not. LoadPipe reads every stored id, unerases each entity and hands the list back
 * to the pipe, which is how entities erased by undo come back. DeletePipes drops the per-pipe
 * entries. Each public method joins the caller's transaction or starts and commits its own.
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

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayoutDINs
{
    class NodPipeDIN
    {
        /// <summary>
        /// Used only to start a transaction of its own when tw is null.
        /// </summary>
        private Autodesk.AutoCAD.ApplicationServices.Document doc;
        /// <summary>
        /// Root dictionary of per-pipe sub-dictionaries; it must already exist.
        /// </summary>
        private ObjectId pipesDictionaryId;
        public NodPipeDIN(Autodesk.AutoCAD.ApplicationServices.Document doc, ObjectId pipesNodId)
        {
            this.doc = doc;
            this.pipesDictionaryId = pipesNodId;
        }

        /// <summary>
        /// nameof gives the literal "Objects", the Xrecord key in each per-pipe sub-dictionary.
        /// </summary>
        public static readonly string Objects = nameof(Objects);
        private void LoadPipeInternal(PipeEntityLayoutDIN pipe, TransactionWrapper tw)
        {
            string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
            var pipesRootDico = tw.GetObjectRead<DBDictionary>(pipesDictionaryId);
            var pipesDictionary = pipesRootDico.OpenSubDictionary(tw.Tr, pipeId);
            // A pipe with no saved entry loads as nothing.
            if (pipesDictionary == null) return;
            var xr = pipesDictionary.OpenXrecord(tw.Tr, Objects);
            TypedValue[] buff = xr.Data.AsArray();
            // All stored values are read as ObjectIds, in the order Save wrote them.
            var objects = xr.GetReader().GetAllAs<ObjectId>();
            // Only the first id is checked; the null id written for an undrawn pipe makes the list
            // count as empty.
            if (objects != null && objects.Any() && !objects.First().IsNull)
            {
                //Это состояние, в которой мы эти объекты нарисовали, а затем нажали undo - dwg удалил из бд, но ObjectIds остался
                //Значит, просто Unerase()
                foreach (var oid in objects)
                {
                    // Opening with erased objects allowed is what makes Unerase possible here.
                    var obj = tw.GetObjectWrite<Entity>(oid, true);
                    obj.Unerase();
                }
                // Passes the same id list that was just restored, so the pipe tracks those
                // entities again.
                pipe.SetExisting(objects);
            }
        }
        private void SavePipeInternal(PipeEntityLayoutDIN pipe, TransactionWrapper tw)
        {
            string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
            // Opened for write so that a missing per-pipe sub-dictionary can be added.
            var pipesRootDico = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);
            var pipesDictionary = pipesRootDico.OpenOrCreateSubDictionary(tw.Tr, pipeId);
            var xr = new ResultBufferBuilder();

            // A drawn pipe stores one typed value per entity, so a pipe with three entities writes
            // three ids and gets all three back on load.
            if (pipe.IsDrawn)
                xr.Add(pipe.Objects.Select(x => x.ToTypedValue()).ToArray());
            else
                xr.AddObjectIdNull();
            // Overwrites any earlier record for this pipe.
            pipesDictionary.SetXrecordData(tw.Tr, Objects, xr.GetResultBuffer());
        }
        /// <summary>
        /// Saves inside tw when given; otherwise it runs and commits a transaction of its own.
        /// </summary>
        public void SavePipe(PipeEntityLayoutDIN pipe, TransactionWrapper tw = null)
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
        /// <summary>
        /// Loads inside tw when given; otherwise it uses a new transaction that is committed here.
        /// </summary>
        public void LoadPipe(PipeEntityLayoutDIN pipe, TransactionWrapper tw = null)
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
        /// Removes the stored entries of all given pipes in one pass.
        /// </summary>
        public void DeletePipes(IEnumerable<PipeEntity> pes, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> act = (t) =>
            {
                // Reads the enclosing tw, which is set by the caller or by the using block below
                // before act runs.
                var pipesRootDico = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);

                foreach (var pipe in pes)
                {
                    string pipeId = NodLayoutBase.ElementIdToString(pipe.PipeId);
                    // Pipes without an entry, or listed more than once, are skipped.
                    if (pipesRootDico.Contains(pipeId))
                        pipesRootDico.Remove(pipeId);
                }

                // Returns the root dictionary to read mode after the removals.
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
