/*
 * Watches every open drawing for erased and modified objects whose type C123Block reports as used,
 * and queues their ids in two sets. The database events only record ids; the rebuild work runs
 * later in process123Blocks, in one transaction per set. That method is reached when a command
 * ends, or when the editor enters or leaves its quiescent state with no command running. Modified
 * ids are handled first and that set is cleared. Erased ids come next: an erased block reference
 * is deleted as a C123Block, and any other erased member refreshes the block that owns it. A
 * static flag lets other code stop modifications from being queued, and TransactionData bundles
 * the transaction with the tables the block code opens.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.BoundaryRepresentation;
using BlocksAttributes.C123Blocks;

namespace BlocksAttributes
{
    /// <summary>
    /// Initialize hooks the events for documents already open and for any opened later. Terminate
    /// only ends the progress bar's long operation and does not unhook those handlers.
    /// </summary>
    public class AttributePlugin
    {
        /// <summary>
        /// Ids of erased objects of a tracked type, waiting for process123Blocks; the set is
        /// cleared after each erase pass.
        /// </summary>
        HashSet<ObjectId> erasedEntities = new HashSet<ObjectId>();
        /// <summary>
        /// Ids of modified objects of a tracked type; the erase pass also removes ids of blocks it
        /// has already deleted or refreshed.
        /// </summary>
        HashSet<ObjectId> changedObjectIds = new HashSet<ObjectId>();

        void objectErased(DBObject obj)
        {
            // Objects of types that C123Block does not use are ignored, so ordinary edits never
            // reach the queue.
            if (!C123Block.IsObjectsTypeUsed(obj))
                return;

            if (!erasedEntities.Contains(obj.ObjectId))
                erasedEntities.Add(obj.ObjectId);
        }

        void objectModified(DBObject obj)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = obj.Database;

            if (!C123Block.IsObjectsTypeUsed(obj))
                return;

            if (!changedObjectIds.Contains(obj.ObjectId))
                changedObjectIds.Add(obj.ObjectId);
        }

        void process123Blocks()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            if (changedObjectIds.Count > 0)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    TransactionData td = new TransactionData(tr, doc, db);
                    HashSet<ObjectId> processedBlocks = new HashSet<ObjectId>();
                    // Iterates a copy, so the set can change while the loop runs without breaking
                    // the enumeration.
                    List < ObjectId> keys = changedObjectIds.ToList();

                    foreach (ObjectId changedObjectId in keys)
                    {
                        DBObject obj;

                        try
                        {
                            // Opens with openErased true so that objects erased after being queued
                            // can still be read; ids that can no longer be opened are skipped.
                            obj = tr.GetObject(changedObjectId, OpenMode.ForRead, true);
                        }
                        catch
                        {
                            continue;
                        }

                        // An erased block reference is left to the erase pass, which deletes its
                        // C123Block.
                        if (obj as BlockReference != null && obj.IsErased)
                            continue;

                        // Maps the changed object to the block reference it belongs to (false
                        // here, true in the erase pass); objects with no such reference are
                        // skipped.
                        BlockReference blockReference = C123Block.GetBlockReferenceForObject(td, obj, false);

                        if (blockReference == null)
                        {
                            continue;
                        }

                        // Several members of one block can change in one command; processedBlocks
                        // makes each block refresh only once per pass.
                        if (processedBlocks.Contains(blockReference.ObjectId))
                        {
                            continue;
                        }

                        processedBlocks.Add(blockReference.ObjectId);

                        C123Block block = C123Block.Load(td, blockReference.ObjectId);
                        block.Refresh();
                    }
                    tr.Commit();                    
                }

                // Any id added to the set while this pass ran is discarded here as well.
                changedObjectIds.Clear();
            }

            if (erasedEntities.Count > 0)
            {
                IEnumerable<ObjectId> entities = erasedEntities.ToList();
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach(ObjectId oId in entities)
                    {
                        TransactionData td = new TransactionData(tr, doc, db);
                        DBObject obj;

                        try
                        {
                            obj = tr.GetObject(oId, OpenMode.ForRead, true);
                        }
                        catch
                        {
                            continue;
                        }

                        BlockReference blockReference1 = obj as BlockReference;
                        BlockReference blockReference2 = C123Block.GetBlockReferenceForObject(td, obj, true);

                        // An erased block reference is removed as a whole through
                        // C123Block.Delete. Its id is then taken out of the modified set so that
                        // no later pass tries to refresh it.
                        if (blockReference1 != null)
                        {
                            C123Block.Delete(td, blockReference1.ObjectId);

                            if(changedObjectIds.Contains(blockReference1.ObjectId))
                                changedObjectIds.Remove(blockReference1.ObjectId);
                            continue;
                        }

                        // Any other erased member leads to its owning block reference, which is
                        // reloaded and refreshed; when Load returns null, that block is skipped.
                        // Objects matching neither case are ignored.
                        if(blockReference2 != null)
                        {
                            C123Block block = C123Block.Load(td, blockReference2.ObjectId);
                            if(block != null)
                                block.Refresh();

                            if (changedObjectIds.Contains(blockReference2.ObjectId))
                                changedObjectIds.Remove(blockReference2.ObjectId);
                            continue;
                        }
                    }

                    tr.Commit(); 
                }

                erasedEntities.Clear();
            }
        }

        /// <summary>
        /// Static, so it is shared by every AttributePlugin instance and every document. It gates
        /// only ObjectModified; erasures are queued regardless.
        /// </summary>
        static bool _modifiedEventEnabled { get; set; }
        public static void ObjectModifiedEvent_Disable()
        {
            _modifiedEventEnabled = false;
        }

        public static void ObjectModifiedEvent_Enable()
        {
            _modifiedEventEnabled = true;
        }

        /// <summary>
        /// Registers the hatch highlight overrule only on AutoCAD, or on BricsCAD when the version
        /// check passes. It then hooks events for documents already open and, through
        /// DocumentCreated, for any opened later.
        /// </summary>
        public void Initialize()
        {
            if (ProgramInfo.CADProgramInfo.IsAutocad || (ProgramInfo.CADProgramInfo.IsBricscad && ProgramInfo.CADProgramInfo.VersionMajor >= 17 && ProgramInfo.CADProgramInfo.VersionMinor > 1))
                Overrule.AddOverrule(RXObject.GetClass(typeof(Hatch)), new C123BlockHighlightOverule(), false);

            foreach (Document doc in Application.DocumentManager)
            {
                initializeDocumentEvents(doc);
            }

            Application.DocumentManager.DocumentCreated += DocumentManager_DocumentCreated;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentManager_DocumentToBeDestroyed;

            // A static bool defaults to false, so modifications are ignored until this line runs.
            _modifiedEventEnabled = true;
        }

        private void DocumentManager_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            initializeDocumentEvents(e.Document);
        }

        private void DocumentManager_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            disposeDocumentEvents(e.Document);
        }

        /// <summary>
        /// Paired with disposeDocumentEvents, which unhooks the same five handlers when a document
        /// is about to close.
        /// </summary>
        void initializeDocumentEvents(Document doc)
        {
            doc.Database.ObjectModified += Database_ObjectModified;
            doc.CommandEnded += MdiActiveDocument_CommandEnded;
            doc.Database.ObjectErased += Database_ObjectErased;
            doc.Editor.EnteringQuiescentState += Editor_EnteringQuiescentState;
            doc.Editor.LeavingQuiescentState += Editor_LeavingQuiescentState;
        }

        void disposeDocumentEvents(Document doc)
        {
            doc.Database.ObjectModified -= Database_ObjectModified;
            doc.CommandEnded -= MdiActiveDocument_CommandEnded;
            doc.Database.ObjectErased -= Database_ObjectErased;
            doc.Editor.EnteringQuiescentState -= Editor_EnteringQuiescentState;
            doc.Editor.LeavingQuiescentState -= Editor_LeavingQuiescentState;
        }

        private void Editor_LeavingQuiescentState(object sender, EventArgs e)
        {
            quiescentStateToggled();
        }

        private void Editor_EnteringQuiescentState(object sender, EventArgs e)
        {
            quiescentStateToggled();
        }

        /// <summary>
        /// Reads the active document, not the sender's. It runs only when modifications are queued
        /// and no command is in progress, so erasures alone wait for CommandEnded.
        /// </summary>
        void quiescentStateToggled()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (changedObjectIds.Count > 0 && String.IsNullOrEmpty(doc.CommandInProgress))
                process123Blocks();
        }

        void Database_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            objectErased(e.DBObject);
        }

        void Database_ObjectModified(object sender, ObjectEventArgs e)
        {
            if (!_modifiedEventEnabled)
                return;

            objectModified(e.DBObject);
        }

        /// <summary>
        /// Runs after every command; process123Blocks does no work when both sets are empty.
        /// </summary>
        void MdiActiveDocument_CommandEnded(object sender, CommandEventArgs e)
        {
            process123Blocks();
        }

        public void Terminate()
        {
            CadProgressBar.EndLongOperation();
        }
    }

    /// <summary>
    /// Gathers one transaction with the document objects the block code needs, all opened once in
    /// the constructor. doc may be null for a database with no document; then Editor stays null and
    /// no lock is taken.
    /// </summary>
    public class TransactionData
    {
        public Document Document { get; set; }

        public Database Database { get; set; }

        public Editor Editor { get; set; }

        public Transaction Transaction { get; set; }

        public BlockTable BlockTable { get; set; }

        public BlockTableRecord ModelSpace { get; set; }

        public LayerTable LayerTable { get; set; }

        public DrawOrderTable DrawOrderTable { get; set; }

        public DBDictionary NOD { get; set; }

        public DBDictionary NOD_123Blocks { get; set; }

        public TransactionData(Transaction tr, Document doc, Database db)
        {
            Transaction = tr;
            Document = doc;
            Database = db;

            if (doc != null)
                Editor = doc.Editor;

            // A using statement on null is allowed and disposes nothing, so the document lock
            // exists only when a document is given.
            using (doc != null ? doc.LockDocument() : null)
            {
                BlockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                // LayerTable, ModelSpace and the draw order table are opened for write, so the
                // caller's transaction must be able to write to them.
                LayerTable = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                ModelSpace = (BlockTableRecord)tr.GetObject(BlockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                NOD = (DBDictionary)Transaction.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                DrawOrderTable = (DrawOrderTable)Transaction.GetObject(ModelSpace.DrawOrderTableId, OpenMode.ForWrite);

                // NOD_123Blocks stays null when the dictionary entry is absent, is null, or is not
                // a DBDictionary, or when the lookup throws, since the catch swallows every error.
                try
                {
                    if (NOD.Contains(C123Block.WELBEBEX_NOD_Blocks))
                    {
                        ObjectId blocksId = NOD.GetAt(C123Block.WELBEBEX_NOD_Blocks);
                        if (blocksId != ObjectId.Null)
                            NOD_123Blocks = Transaction.GetObject(NOD.GetAt(C123Block.WELBEBEX_NOD_Blocks), OpenMode.ForRead) as DBDictionary;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Id of the layer of that name; a missing layer is created, with the colour when one is
        /// given (an existing layer keeps its colour).
        /// </summary>
        public ObjectId GetLayerObjectId(string layerName, Autodesk.AutoCAD.Colors.Color color = null)
        {
            if (LayerTable.Has(layerName))
                return LayerTable[layerName];

            var layer = new LayerTableRecord();
            layer.Name = layerName;
            if (color != null)
                layer.Color = color;
            // UpgradeOpen is called only when the table is not already open for write, as it is
            // after the constructor.
            if (!LayerTable.IsWriteEnabled)
                LayerTable.UpgradeOpen();
            ObjectId id = LayerTable.Add(layer);
            // The new record must be added to the transaction so that the transaction manages it
            // and commits it.
            Transaction.AddNewlyCreatedDBObject(layer, true);
            return id;
        }
    }
}
