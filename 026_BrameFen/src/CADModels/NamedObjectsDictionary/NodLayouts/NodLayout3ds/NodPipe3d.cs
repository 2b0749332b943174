/*
 * Does for 3D pipes built from Polyline3d entities what the 2D version does for polylines, using
 * the same dictionary layout. Each pipe id maps to a sub-dictionary holding optional PipeSingle
 * and PipeDouble entries, each with an Objects Xrecord of entity ids. Saving writes or removes
 * each entry according to whether that variant is drawn. Loading reads the Xrecord values back
 * into ObjectIds against the transaction's database, unerases the entities and attaches them to
 * the pipe. Deleting removes per-pipe sub-dictionaries, and every public method either joins a
 * given transaction or runs in its own committed one.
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
    class NodPipe3d
    {
        private Document doc;
        /// <summary>
        /// Id of the root dictionary holding one sub-dictionary per 3D pipe; it is opened again
        /// inside every transaction.
        /// </summary>
        ObjectId pipesDictionaryId;

        // Entries
        public static readonly string PipeSingle = "PipeSingle";
        public static readonly string PipeDouble = "PipeDouble";
        /// <summary>
        /// Xrecord name shared by both pipe variants for their list of entity ids.
        /// </summary>
        public static readonly string Objects = "Objects";

        public NodPipe3d(Document doc, ObjectId pipesNodId)
        {
            this.doc = doc;
            this.pipesDictionaryId = pipesNodId;
        }

        /// <summary>
        /// Restores the single and double variants independently; a missing pipe sub-dictionary,
        /// variant entry or Objects Xrecord leaves that variant unchanged.
        /// </summary>
        private void LoadPipeInternal(PipeEntityLayout3d pipe, TransactionWrapper tw)
        {
            string pipeGiud = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectRead<DBDictionary>(this.pipesDictionaryId);

            DBDictionary pipeDic = pipesDic.OpenSubDictionary(tw.Tr, new string[] { pipeGiud });
            if (!(pipeDic is null))
            {                
                if (pipeDic.Contains(PipeSingle))
                {
                    ObjectId polyId = ObjectId.Null;
                    DBDictionary pipeSingleDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeSingle));
                    if (pipeSingleDic.Contains(Objects))
                    {
                        // The Xrecord's data is turned into an array and its first value resolved
                        // to an ObjectId in the transaction's database.
                        Xrecord poly = pipeSingleDic.OpenXrecord(tw.Tr, Objects);

                        var values = poly.Data.AsArray();
                        polyId = values[0].GetObjectId(tw.Db);
                        if (polyId != ObjectId.Null)
                        {
                            // Opening with the erased flag set lets a Polyline3d that was erased
                            // be fetched and unerased before the pipe takes it over.
                            Polyline3d polyline = tw.Tr.GetObject(polyId, OpenMode.ForWrite, true) as Polyline3d;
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
                        Xrecord poly = pipeDoubleDic.OpenXrecord(tw.Tr, Objects);

                        var values = poly.Data.AsArray();
                        // Ids are taken by position: index 0 is read as left, 1 as right and 2 as
                        // middle.
                        polyLeftId = values[0].GetObjectId(tw.Db);
                        polyRightId = values[1].GetObjectId(tw.Db);
                        polyMiddleId = values[2].GetObjectId(tw.Db);
                        if (polyRightId != ObjectId.Null)
                        {
                            // All three Polyline3d entities are opened including erased ones and
                            // unerased before the ids are set on the double pipe.
                            Polyline3d polyline1 = tw.GetObjectWrite<Polyline3d>(polyLeftId, true);
                            polyline1.Unerase();
                            polyline1 = tw.GetObjectWrite<Polyline3d>(polyRightId, true);
                            polyline1.Unerase();
                            polyline1 = tw.GetObjectWrite<Polyline3d>(polyMiddleId, true);
                            polyline1.Unerase();

                            pipe.DoublePipe.SetExistingEntities(polyLeftId, polyMiddleId, polyRightId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current state of both variants for one pipe, creating the per-pipe
        /// sub-dictionary on first save; the root is opened for write so that sub-dictionary can be
        /// added.
        /// </summary>
        private void SavePipeInternal(PipeEntityLayout3d pipe, TransactionWrapper tw)
        {
            string pipeGiud = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectWrite<DBDictionary>(this.pipesDictionaryId);

            DBDictionary pipeDic = pipesDic.OpenOrCreateSubDictionary(tw.Tr, new string[] { pipeGiud });

            // Creates the variant sub-dictionary if absent and writes the buffer into its Objects
            // Xrecord.
            Action<string, ResultBuffer> setEntryAction = new Action<string, ResultBuffer>((entry, buffer) =>
            {
                DBDictionary entryDic = pipeDic.OpenOrCreateSubDictionary(tw.Tr, new string[] { entry });
                entryDic.SetXrecordData(tw.Tr, Objects, buffer);
            });

            // A variant that is not drawn has its entry dropped so a later load cannot restore
            // entities for it; absent entries are skipped.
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
                // Single pipe: one TypedValue holding the Polyline3d's ObjectId.
                var data = new ResultBuffer(new TypedValue[]
                {
                pipe.SinglePipe.Polyline3d.ToTypedValue()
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
                // Double pipe: three ids appended in the order left, middle, right.
                var data = new ResultBufferBuilder().Add(new ObjectId[] { pipe.DoublePipe.Polyline3dLeft })
                                    .Add(new ObjectId[] { pipe.DoublePipe.Polyline3dMiddle })
                                    .Add(new ObjectId[] { pipe.DoublePipe.Polyline3dRight }).GetResultBuffer();
                setEntryAction(PipeDouble, data);
            }
            else
            {
                removeEntryAction(PipeDouble);
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction when given and leaves its commit to the caller;
        /// otherwise starts one on the document and commits it.
        /// </summary>
        public void SavePipe(PipeEntityLayout3d pipe, TransactionWrapper tw = null)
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
        /// Same transaction handling as SavePipe, with a commit so the unerased entities persist
        /// when no transaction is passed in.
        /// </summary>
        public void LoadPipe(PipeEntityLayout3d pipe, TransactionWrapper tw = null)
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
        /// Deletes the sub-dictionary of every listed pipe in one pass and skips ids with no entry;
        /// the drawing entities are not touched.
        /// </summary>
        public void DeletePipes(IEnumerable<PipeEntity> pes, TransactionWrapper tw = null)
        {
            Action<TransactionWrapper> action = new Action<TransactionWrapper>((t) =>
            {
                // The lambda uses tw, which the null branch below sets to the new transaction
                // before calling it.
                var pipesDic = tw.GetObjectWrite<DBDictionary>(this.pipesDictionaryId);
                foreach (var pipe in pes)
                {
                    string id = NodLayoutBase.ElementIdToString(pipe.PipeId);

                    if (pipesDic.Contains(id))
                        pipesDic.Remove(id);
                }

                // Switches the dictionary back to read mode once removals are finished.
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
