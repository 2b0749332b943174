/*
 * Saves and restores the AutoCAD polylines that make up a 2D pipe, keeping their ObjectIds in a
 * named-object dictionary so the pipe can later be rebuilt from entities already in the drawing.
 * Each pipe gets a sub-dictionary under the constructor's dictionary, keyed by the string form of
 * its id. Inside it, optional PipeSingle and PipeDouble sub-dictionaries each hold an Objects
 * Xrecord with polyline ids. Saving writes or removes each variant according to whether it is
 * drawn, loading unerases the stored polylines and hands their ids to the pipe, and deleting drops
 * whole per-pipe sub-dictionaries.
 */
using CadPlugin.Common;
using BrameFen.CADModels.Layouts.Entities;
using BrameFen.CADModels.Layouts.Layout2ds;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout2ds
{
    class NodPipe2d
    {
        private Document doc;
        /// <summary>
        /// Root dictionary with one sub-dictionary per pipe; only the id is kept, and each method
        /// opens it through the transaction it runs in.
        /// </summary>
        ObjectId pipesDictionaryId;

        // Entries
        public static readonly string PipeSingle = "PipeSingle";
        public static readonly string PipeDouble = "PipeDouble";
        /// <summary>
        /// Name of the Xrecord that holds the ObjectIds inside both the PipeSingle and the
        /// PipeDouble sub-dictionary.
        /// </summary>
        public static readonly string Objects = "Objects";

        public NodPipe2d(Document doc, ObjectId pipesNodId)
        {
            this.doc = doc;
            this.pipesDictionaryId = pipesNodId;
        }

        /// <summary>
        /// Restores each variant independently. A variant whose entry or Objects Xrecord is missing
        /// is left as it is on the pipe, so a pipe saved with only a single line gets only
        /// SinglePipe set.
        /// </summary>
        private void LoadPipeInternal(PipeEntityLayout2d pipe, TransactionWrapper tw)
        {
            string pipeGiud = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectRead<DBDictionary>(this.pipesDictionaryId);

            DBDictionary pipeDic = pipesDic.OpenSubDictionary(tw.Tr, new string[] { pipeGiud });
            // A null sub-dictionary means nothing was ever saved for this pipe id, so loading
            // changes nothing.
            if (!(pipeDic is null))
            {
                if (pipeDic.Contains(PipeSingle))
                {
                    ObjectId polyId = ObjectId.Null;
                    DBDictionary pipeSingleDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeSingle));
                    if (pipeSingleDic.Contains(Objects))
                    {
                        XrecordReader poly = pipeSingleDic.OpenXrecordReader(tw.Tr, Objects);
                        polyId = poly.GetObjectId(0);
                        if (polyId != ObjectId.Null)
                        {
                            // The true argument lets an erased polyline be opened, so Unerase can
                            // bring it back before the pipe adopts it; a null stored id skips this
                            // step.
                            Polyline polyline = tw.GetObjectWrite<Polyline>(polyId, true);
                            polyline.Unerase();
                            pipe.SinglePipe.FromExistingEntities(polyId);
                        }
                    }
                }

                if (pipeDic.Contains(PipeDouble))
                {
                    ObjectId polyLeftId = ObjectId.Null;
                    ObjectId polyMiddleId = ObjectId.Null;
                    ObjectId polyRightId = ObjectId.Null;
                    DBDictionary pipeDoubleDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeDouble));
                    if (pipeDoubleDic.Contains(Objects))
                    {
                        XrecordReader poly = pipeDoubleDic.OpenXrecordReader(tw.Tr, Objects);
                        // The three ids are read by position from the Xrecord, and the positions
                        // are fixed by how SavePipeInternal builds the buffer.
                        polyLeftId = poly.GetObjectId(0);
                        polyRightId = poly.GetObjectId(1);
                        polyMiddleId = poly.GetObjectId(2);
                        if (polyRightId != ObjectId.Null)
                        {
                            Polyline polyline1 = tw.GetObjectWrite<Polyline>(polyLeftId, true);
                            polyline1.Unerase();
                            polyline1 = tw.GetObjectWrite<Polyline>(polyRightId, true);
                            polyline1.Unerase();
                            polyline1 = tw.GetObjectWrite<Polyline>(polyMiddleId, true);
                            polyline1.Unerase();

                            // The pipe receives the ids only after all three polylines have been
                            // unerased.
                            pipe.DoublePipe.SetExistingEntities(polyLeftId, polyMiddleId, polyRightId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the pipe's current drawn state into its sub-dictionary. The root dictionary is
        /// opened for write because the first save for a pipe adds a new sub-dictionary to it.
        /// </summary>
        private void SavePipeInternal(PipeEntityLayout2d pipe, TransactionWrapper tw)
        {
            string pipeGiud = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectWrite<DBDictionary>(this.pipesDictionaryId);

            DBDictionary pipeDic = pipesDic.OpenOrCreateSubDictionary(tw.Tr, new string[] { pipeGiud });

            // Creates the entry sub-dictionary when it is absent and writes the buffer as its
            // Objects Xrecord.
            Action<string, ResultBuffer> setEntryAction = new Action<string, ResultBuffer>((entry, buffer) =>
            {
                DBDictionary entryDic = pipeDic.OpenOrCreateSubDictionary(tw.Tr, new string[] { entry });
                entryDic.SetXrecordData(tw.Tr, Objects, buffer);
            });

            // Removing the entry of a variant that is no longer drawn keeps LoadPipeInternal from
            // restoring old polylines; the Contains check skips entries that were never written.
            Action<string> removeEntryAction = new Action<string>((entry) =>
            {
                if (pipeDic.Contains(entry))
                {
                    pipeDic.Remove(entry);
                }
            });

            //Одиночный трубопровод
            if (pipe.SinglePipe.IsDrawn)
            {
                // A single pipe stores one value, the polyline's ObjectId as a TypedValue.
                var data = new ResultBuffer(new TypedValue[]
                {
                    pipe.SinglePipe.Polyline.ToTypedValue()
                });

                setEntryAction(PipeSingle, data);
            }
            else
            {
                removeEntryAction(PipeSingle);
            }

            //Двойной трубопровод
            if (pipe.DoublePipe.IsDrawn)
            {
                // A double pipe stores three ids, appended in the order left, middle, right.
                var data = new ResultBufferBuilder().Add(new ObjectId[] { pipe.DoublePipe.PolylineLeft })
                                    .Add(new ObjectId[] { pipe.DoublePipe.PolylineMiddle })
                                    .Add(new ObjectId[] { pipe.DoublePipe.PolylineRight }).GetResultBuffer();
                setEntryAction(PipeDouble, data);
            }
            else
            {
                removeEntryAction(PipeDouble);
            }
        }

        /// <summary>
        /// With a caller's transaction the work joins it and committing is left to the caller;
        /// otherwise a new transaction is started on the document and committed after saving.
        /// </summary>
        public void SavePipe(PipeEntityLayout2d pipe, TransactionWrapper tw = null)
        {
            if (tw is null)
            {
                using (TransactionWrapper t = this.doc.StartTransaction())
                {
                    SavePipeInternal(pipe, t);
                    t.Commit();
                }
            }
            else
            {
                SavePipeInternal(pipe, tw);
            }
        }

        /// <summary>
        /// Follows the same transaction rule as SavePipe; the commit matters here as well because
        /// loading unerases polylines.
        /// </summary>
        public void LoadPipe(PipeEntityLayout2d pipe, TransactionWrapper tw = null)
        {
            if (tw is null)
            {
                using (TransactionWrapper t = this.doc.StartTransaction())
                {
                    LoadPipeInternal(pipe, t);
                    t.Commit();
                }
            }
            else
            {
                LoadPipeInternal(pipe, tw);
            }
        }

        /// <summary>
        /// Removes the whole sub-dictionary of each given pipe, so both variants go in one step;
        /// pipes with no entry are skipped and the polylines themselves are not erased here.
        /// </summary>
        public void DeletePipes(IEnumerable<PipeEntity> pes, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> action = new Action<TransactionWrapper>((t) =>
            {
                // The lambda reads tw rather than its parameter; in the null branch below tw is
                // assigned the new transaction before the lambda runs.
                var pipesDic = tw.GetObjectWrite<DBDictionary>(this.pipesDictionaryId);
                foreach (var pipe in pes)
                {
                    string id = NodLayoutBase.ElementIdToString(pipe.PipeId);

                    if (pipesDic.Contains(id))
                        pipesDic.Remove(id);
                }

                // Puts the dictionary back into read mode after the last removal.
                pipesDic.DowngradeOpen();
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
