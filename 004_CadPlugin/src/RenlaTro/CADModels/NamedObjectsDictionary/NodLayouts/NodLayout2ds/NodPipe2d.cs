/*
 * Records which AutoCAD polylines draw each 2D pipe layout and restores them later. It keeps their
 * object ids in the drawing's dictionaries, not in the entities. Each pipe gets a sub-dictionary
 * of the pipes dictionary, keyed by its element id. Under it, a PipeSingle and/or PipeDouble
 * sub-dictionary holds an Objects xrecord with one id, or with three ids (left, middle, right).
 * Saving writes the entry for each drawn representation and removes the entry for one that is not
 * drawn, so loading finds only drawn ones. With no transaction passed in, the public methods start
 * and commit their own; otherwise they work inside the caller's and leave committing to it.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds
{
    internal class NodPipe2d
    {
        /// <summary>
        /// Key names of the two representation sub-dictionaries and of the xrecord inside each; the
        /// load and save paths must use the same strings to find each other's data.
        /// </summary>
        public static readonly string PipeSingle = "PipeSingle";
        public static readonly string PipeDouble = "PipeDouble";
        public static readonly string Objects = "Objects";

        private Document doc;
        /// <summary>
        /// Id of the dictionary that holds one sub-dictionary per pipe; it is supplied by the
        /// caller and never created here.
        /// </summary>
        private ObjectId pipesDictionaryId;
        public NodPipe2d(Document doc, ObjectId pipesNodId)
        {
            this.doc = doc;
            pipesDictionaryId = pipesNodId;
        }

        /// <summary>
        /// Reads the stored ids for the pipe and hands them back to the layout objects; a pipe with
        /// no saved sub-dictionary is left untouched.
        /// </summary>
        private void LoadPipeInternal(PipeEntityLayout2d pipe, TransactionWrapper tw)
        {
            string key = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDictionary = tw.GetObjectRead<DBDictionary>(pipesDictionaryId);
            DBDictionary pipeDictionary = pipesDictionary.OpenSubDictionary(tw.Tr, key);
            if (pipeDictionary == null) return;
            if (pipeDictionary.Contains(PipeSingle))
            {
                DBDictionary singlePipeDictionary = tw.GetObjectRead<DBDictionary>(pipeDictionary.GetAt(PipeSingle));
                if (singlePipeDictionary.Contains(Objects))
                {
                    XrecordReader xRecordReader = singlePipeDictionary.OpenXrecordReader(tw.Tr, Objects);
                    ObjectId entityId = xRecordReader.GetObjectId(0);
                    if (entityId != ObjectId.Null)
                    {
                        // The polyline is opened with erased objects allowed, so one erased in the
                        // drawing can be brought back before the layout takes it over.
                        Polyline pline = tw.GetObjectWrite<Polyline>(entityId, true);
                        pline.Unerase();
                        pipe.SinglePipe.FromExistingEntities(entityId);
                    }
                }
            }
            if (pipeDictionary.Contains(PipeDouble))
            {
                DBDictionary doublePipeDictionary = tw.GetObjectRead<DBDictionary>(pipeDictionary.GetAt(PipeDouble));
                if (doublePipeDictionary.Contains(Objects))
                {
                    XrecordReader xRecordReader = doublePipeDictionary.OpenXrecordReader(tw.Tr, Objects);
                    // Ids are read in the order SavePipeInternal wrote them (left, middle, right),
                    // while SetExistingEntities below receives them as left, right, middle.
                    ObjectId leftId = xRecordReader.GetObjectId(0);
                    ObjectId middleId = xRecordReader.GetObjectId(1);
                    ObjectId rightId = xRecordReader.GetObjectId(2);
                    if (middleId != ObjectId.Null)
                    {
                        Polyline pline2 = tw.GetObjectWrite<Polyline>(leftId, true);
                        pline2.Unerase();
                        pline2 = tw.GetObjectWrite<Polyline>(middleId, true);
                        pline2.Unerase();
                        pline2 = tw.GetObjectWrite<Polyline>(rightId, true);
                        pline2.Unerase();
                        pipe.DoublePipe.SetExistingEntities(leftId, rightId, middleId);
                    }
                }
            }
        }
        /// <summary>
        /// The pipes dictionary is opened for write because a new per-pipe sub-dictionary may have
        /// to be added to it.
        /// </summary>
        private void SavePipeInternal(PipeEntityLayout2d pipe, TransactionWrapper tw)
        {
            string key = NodLayoutBase.ElementIdToString(pipe.PipeId);
            //Save in nod
            DBDictionary pipesDictionary = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);
            DBDictionary pipeDic = pipesDictionary.OpenOrCreateSubDictionary(tw.Tr, key);
            // Each representation gets its own sub-dictionary, and its Objects xrecord is set anew
            // on each save rather than appended to.
            Action<string, ResultBuffer> write = delegate (string entry, ResultBuffer buffer)
            {
                DBDictionary typeDic = pipeDic.OpenOrCreateSubDictionary(tw.Tr, entry);
                typeDic.SetXrecordData(tw.Tr, Objects, buffer);
            };
            Action<string> erase = delegate (string entry)
            {
                if (pipeDic.Contains(entry))
                {
                    pipeDic.Remove(entry);
                }
            };
            if (pipe.SinglePipe.IsDrawn)
            {
                ResultBuffer buffer = new ResultBuffer(new TypedValue[] { pipe.SinglePipe.Polyline.ToTypedValue() });
                write(PipeSingle, buffer);
            }
            else
            {
                // Removing the whole PipeSingle sub-dictionary makes a later load skip it, so an
                // undrawn representation does not bring back old polylines.
                erase(PipeSingle);
            }
            if (pipe.DoublePipe.IsDrawn)
            {
                ResultBufferBuilder builder = new ResultBufferBuilder()
                    .Add(pipe.DoublePipe.PolylineLeft)
                    .Add(pipe.DoublePipe.PolylineMiddle)
                    .Add(pipe.DoublePipe.PolylineRight);
                write(PipeDouble, builder.GetResultBuffer());
            }
            else
            {
                erase(PipeDouble);
            }
        }

        /// <summary>
        /// SavePipe and LoadPipe commit only a transaction they created themselves; a passed-in
        /// transaction stays open for the caller to commit or abort.
        /// </summary>
        public void SavePipe(PipeEntityLayout2d pipe, TransactionWrapper tw = null)
        {
            if (tw == null)
            {
                using (TransactionWrapper transWrap = doc.StartTransaction())
                {
                    SavePipeInternal(pipe, transWrap);
                    transWrap.Commit();
                }
            }
            else
            {
                SavePipeInternal(pipe, tw);
            }
        }

        public void LoadPipe(PipeEntityLayout2d pipe, TransactionWrapper tw = null)
        {
            if (tw == null)
            {
                using (TransactionWrapper transWrap = doc.StartTransaction())
                {
                    LoadPipeInternal(pipe, transWrap);
                    transWrap.Commit();
                }
            }
            else
            {
                LoadPipeInternal(pipe, tw);
            }
        }

        /// <summary>
        /// Removes the whole per-pipe entry, both representations at once, and ignores an id with
        /// no entry. The polylines themselves are not erased here.
        /// </summary>
        public void DeletePipe(PipeEntity pe, TransactionWrapper tw = null)
        {
            string id = NodLayoutBase.ElementIdToString(pe.PipeId);

            Action<TransactionWrapper> func = delegate (TransactionWrapper t)
            {
                DBDictionary dic = t.GetObjectWrite<DBDictionary>(pipesDictionaryId);
                if (dic.Contains(id)) dic.Remove(id);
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
