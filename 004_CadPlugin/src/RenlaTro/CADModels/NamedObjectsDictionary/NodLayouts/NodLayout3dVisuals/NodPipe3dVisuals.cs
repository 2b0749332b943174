/*
 * Links each visual 3d pipe to its drawn solid through a per-pipe subdictionary of the pipes
 * dictionary. Saving writes an Xrecord named Objects holding the solid's object id, or a null
 * object id when the pipe is not drawn. Loading reads that first value back, unerases the solid
 * and gives its id to the pipe. Deleting removes the pipe's whole subdictionary. Each public
 * method runs inside the caller's transaction when one is passed, and otherwise opens and commits
 * its own.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals;
using MyLog;
using MyUtilities.Helpers;

namespace CadPlugin.RenlaTro.CADModels.NamedObjectsDictionary.NodLayouts.NodLayout3dVisuals;
internal class NodPipe3dVisuals {
    /// <summary>
    /// Key of the Xrecord inside each pipe's subdictionary; save and load must use the same key.
    /// </summary>
    public static readonly string Objects = "Objects";

    private readonly Document doc;
    /// <summary>
    /// Each pipe gets a child dictionary in this dictionary, keyed by its element id string.
    /// </summary>
    private readonly ObjectId pipesDictionaryId;

    public NodPipe3dVisuals(Document doc, ObjectId pipesNodId) {
        this.doc = doc;
        pipesDictionaryId = pipesNodId;
    }

    private void LoadPipeInternal(PipeEntityLayout3dVisual pipe, TransactionWrapper    tw) {
        string elementId = NodLayoutBase.ElementIdToString(pipe.PipeId);
        var     pipes    = tw.GetObjectRead<DBDictionary>(pipesDictionaryId);

        // A pipe that was never saved has no subdictionary, so the load returns and leaves the
        // pipe untouched.
        if (pipes.OpenSubDictionary(tw.Tr, elementId) is not {} element)
            return;

        Xrecord objects = element.OpenXrecord(tw.Tr, Objects);
        var     buffers = objects.Data.AsArray();

        // Only the first value is read, which matches the single value that save writes.
        var id = buffers[0].GetObjectId(tw.Db);
        // A null id marks a pipe that was not drawn when it was saved, so no solid is restored.
        if(id != ObjectId.Null){
            // Opened with erased objects included because the solid may have been erased since the
            // save; Unerase brings it back before the pipe is pointed at it.
            var solid3D = tw.Tr.GetObject(id, OpenMode.ForWrite, true) as Solid3d;
            solid3D.Unerase();
            pipe.SetExisting(id);
        }
    }

    private void SavePipeInternal(PipeEntityLayout3dVisual pipe, TransactionWrapper tw) {
        string elementId = NodLayoutBase.ElementIdToString(pipe.PipeId);

        // Opened for write because the pipe's subdictionary is created here on its first save.
        var pipes   = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);
        var element = pipes.OpenOrCreateSubDictionary(tw.Tr, elementId);

        var objects = new ResultBufferBuilder();

        // The undrawn case still writes a null id, so load finds a first value either way.
        if (pipe.IsDrawn) objects.Add(pipe.Solid3d);
        else objects.AddObjectIdNull(1);

        element.SetXrecordData(tw.Tr, Objects, objects.GetResultBuffer());
    }

    // If TransactionWrapper is not null, that means the save/load operation uses an existing TransactionWrapper
    // In this case, the TransactionWrapper should be committed by the caller itself

    public void SavePipe(PipeEntityLayout3dVisual pipe, TransactionWrapper? tw = null) {
        if (tw is null) {
            using (TransactionWrapper tw1 = doc.StartTransaction()) {
                SavePipeInternal(pipe, tw1);
                tw1.Commit();
            }
        }
        else
            SavePipeInternal(pipe, tw);
    }
    public void LoadPipe(PipeEntityLayout3dVisual pipe, TransactionWrapper? tw = null) {
        if (tw is null) {
            using (TransactionWrapper tw1 = doc.StartTransaction()) {
                LoadPipeInternal(pipe, tw1);
                tw1.Commit();
            }
        }
        else
            LoadPipeInternal(pipe, tw);
    }

    /// <summary>
    /// Erases 3DVisual Pipe's what was saved before
    /// </summary>
    /// <param name="pe">pipe entity to erase</param>
    /// <param name="tw">Transaction</param>
    public void DeletePipe(PipeEntity pe, TransactionWrapper? tw = null) {
        // Built the same way as in save, so the removal targets the same subdictionary.
        string id = NodLayoutBase.ElementIdToString(pe.PipeId);

        void Func(TransactionWrapper t) {
            var pipes = tw.GetObjectWrite<DBDictionary>(pipesDictionaryId);
            // The Contains check makes deleting a pipe that was never saved do nothing.
            if (pipes.Contains(id)) pipes.Remove(id);
        }

        if (tw is null) {
            // The parameter itself is assigned, so the local function, which reads tw, sees this
            // new transaction.
            using (tw = doc.StartTransaction()) {
                Func(tw);
                tw.Commit();
            }
        }
        else
            Func(tw);
    }
}
