/*
 * Saves and restores the ObjectIds of the 3D polylines that draw each pipe, keeping them in a
 * dictionary given by its ObjectId, so that the pipe objects can be relinked to existing geometry.
 * Each pipe gets a sub-dictionary keyed by its converted element id. That sub-dictionary holds a
 * PipeSingle and/or a PipeDouble sub-dictionary, and each of those has an Objects xrecord listing
 * one or three ObjectIds. SavePipe writes or removes these entries according to what the pipe has
 * drawn. LoadPipe reads them back, unerases the polylines and hands the ids to the pipe.
 * DeletePipe drops the whole per-pipe entry, and each public method runs in the caller's
 * transaction or opens and commits its own.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.CADModels.Layouts;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using System;

using CadPlugin.RenlaTro.CADModels.Model;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.PlottingServices;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3ds
{
    internal class NodPipe3d
    {
        /// <summary>
        /// These entry names make up the stored layout, so renaming one means LoadPipe can no
        /// longer find data saved under the old name.
        /// </summary>
        public static readonly string PipeSingle = "PipeSingle";
        public static readonly string PipeDouble = "PipeDouble";
        public static readonly string Objects = "Objects";

        private Document doc;
        /// <summary>
        /// Only the id is kept, so every transaction opens the pipes dictionary again.
        /// </summary>
        private ObjectId pipesDictionaryId;

        /// <summary>
        /// Tworzy object manipulowania danymi Pipe znajdującemu się w DWG w trójwymiarze
        /// </summary>
        /// <param name="doc">Document AutoCAD w którym działa Manager Node</param>
        /// <param name="pipesNodId">ObjectId Node Pipes</param>
        public NodPipe3d(Document doc, ObjectId pipesNodId)
        {            
            this.doc = doc;            
            this.pipesDictionaryId = pipesNodId;
        }

        private void LoadPipeInternal(PipeEntityLayout3d pipe, TransactionWrapper tw)
        {            
            string objectName = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectRead<DBDictionary>(pipesDictionaryId, false);
            DBDictionary pipeDic = pipesDic.OpenSubDictionary(tw.Tr, objectName);

            // A pipe that was never saved has no sub-dictionary, and in that case the pipe is left
            // unchanged.
            if (pipeDic == null)
                return;

            // Single
            if (pipeDic.Contains(PipeSingle))
            {
                ObjectId polyline3D;
                DBDictionary singleDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeSingle), false);
                if(singleDic.Contains(Objects))
                {
                    Xrecord xrec = singleDic.OpenXrecord(tw.Tr, Objects);
                    TypedValue[] values = xrec.Data.AsArray();
                    // This record holds the single id that SavePipeInternal wrote from
                    // SinglePipe.Polyline3d; a null id means there is nothing to relink.
                    polyline3D = values[0].GetObjectId(tw.Db);
                    if (polyline3D != ObjectId.Null)
                    {
                        // Passing true allows an erased polyline to be opened, so Unerase can
                        // restore it before the pipe takes its id.
                        Polyline3d line3D = tw.Tr.GetObject(polyline3D, OpenMode.ForWrite, true) as Polyline3d;
                        line3D.Unerase();
                        pipe.SinglePipe.FromExistingEntities(polyline3D);
                    }
                }
            }

            // Double
            if (pipeDic.Contains(PipeDouble))
            {
                ObjectId left, middle, right;
                DBDictionary doubleDic = tw.GetObjectRead<DBDictionary>(pipeDic.GetAt(PipeDouble), false);
                if(doubleDic.Contains(Objects))
                {

                    Xrecord xrec = doubleDic.OpenXrecord(tw.Tr, Objects);
                    TypedValue[] values = xrec.Data.AsArray();

                    // Indexes 0, 1 and 2 follow the save order of left, middle and right;
                    // SetExistingEntities below takes them in the order left, right, middle.
                    left = values[0].GetObjectId(tw.Db);
                    middle = values[1].GetObjectId(tw.Db);
                    right = values[2].GetObjectId(tw.Db);
                    // Only the middle id decides whether the three polylines are restored and
                    // linked.
                    if (middle != ObjectId.Null)
                    {

                        Polyline3d line3D;

                        line3D = tw.GetObjectWrite<Polyline3d>(left, true);
                        line3D.Unerase();
                        line3D = tw.GetObjectWrite<Polyline3d>(middle, true);
                        line3D.Unerase();
                        line3D = tw.GetObjectWrite<Polyline3d>(right, true);
                        line3D.Unerase();
                        

                        pipe.DoublePipe.SetExistingEntities(left, right, middle);
                    }
                }

            }
        }

        private void SavePipeInternal(PipeEntityLayout3d pipe, TransactionWrapper tw)
        {
            string objectName = NodLayoutBase.ElementIdToString(pipe.PipeId);
            DBDictionary pipesDic = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId, false);
            // The sub-dictionary is created if absent, so the first save of a pipe registers it.
            DBDictionary pipeDic = pipesDic.OpenOrCreateSubDictionary(tw.Tr, objectName);

            // Nests one level deeper, from the pipe dictionary to its PipeSingle or PipeDouble
            // sub-dictionary and then to that sub-dictionary's Objects xrecord.
            Action<string, ResultBuffer> savePipe = (entry, buffer) =>
            {
                DBDictionary dic = pipeDic.OpenOrCreateSubDictionary(tw.Tr, entry);
                dic.SetXrecordData(tw.Tr, Objects, buffer);
            };

            // Dropping an entry for a variant that is not drawn stops a later load from relinking
            // polylines the pipe no longer shows.
            Action<string> removePipe = (entry) =>
            {
                if (pipeDic.Contains(entry))
                {
                    pipeDic.Remove(entry);
                }
            };

            // Each variant is saved on its own, so a pipe drawn as neither ends up with an empty
            // sub-dictionary.
            if (pipe.SinglePipe.IsDrawn)
            {
                ResultBuffer rb = new ResultBuffer(
                    pipe.SinglePipe.Polyline3d.ToTypedValue());

                savePipe(PipeSingle, rb);
            }
            else
                removePipe(PipeSingle);

                if (pipe.DoublePipe.IsDrawn)
                {
                // The ids go in left, middle, right order to match the indexes that
                // LoadPipeInternal reads.
                ResultBufferBuilder rb = new ResultBufferBuilder()
                    .Add(pipe.DoublePipe.Polyline3dLeft)
                    .Add(pipe.DoublePipe.Polyline3dMiddle)
                    .Add(pipe.DoublePipe.Polyline3dRight);

                savePipe(PipeDouble, rb.GetResultBuffer());
            }
            else
                removePipe(PipeDouble);
               
        }

        /// <summary>
        /// Zapisanie danych Node dla pojedyńczego Pipe
        /// </summary>
        /// <param name="pipe">Pipe z którego pobierane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void SavePipe(PipeEntityLayout3d pipe, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    SavePipeInternal(pipe, t);
                    t.Commit();
                }
            }
            else
                SavePipeInternal(pipe, tw);
        }

        /// <summary>
        /// Wczytanie danych Node dla pojedyńczego Pipe
        /// </summary>
        /// <param name="pipe">Pipe do którego wczytywane są dane</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void LoadPipe(PipeEntityLayout3d pipe, TransactionWrapper tw = null)
        {
            //Jeśli transakcja nie została dostarczona to tworzy nową
            if (tw == null)
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    LoadPipeInternal((PipeEntityLayout3d)pipe, t);
                    t.Commit();
                }
            }
            else
                LoadPipeInternal((PipeEntityLayout3d)pipe, tw);
        }

        /// <summary>
        /// Usuwa wpisy ObjectIds dla Pipe (źródle danych Node)
        /// </summary>
        /// <param name="pe">Pipe którego element zostanie usunięty</param>
        /// <param name="tw">Transakcja do wykorzystania (opcjonalnie, gdy brak stworzona zostanie nowa)</param>
        public void DeletePipe(PipeEntity pe, TransactionWrapper tw = null)
        {
            string id = NodLayoutBase.ElementIdToString(pe.PipeId);
            
            // Holding the removal in a delegate lets it run in either the caller's transaction or
            // a new one. Removing the key takes the pipe's PipeSingle and PipeDouble entries with
            // it.
            Action<TransactionWrapper> del = (t) =>
            {
                // usuwanie node danej kanalizacji  
                DBDictionary objectsDic = t.GetObjectWrite<DBDictionary>(this.pipesDictionaryId, false);
                // This check makes deleting a pipe with no stored entry do nothing.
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
