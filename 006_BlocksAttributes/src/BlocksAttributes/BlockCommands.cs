/*
 * Provides the editor commands that work on selected block references and the objects tied to
 * them: refresh, create, remove, bounding box, leader line, hatch, attribute reset and interactive
 * moving. Each command opens one transaction and turns the user's pick into a BlockReference
 * through selectBlockReference or selectBlockReferences. It then loads a C123Block wrapper and
 * commits only when the work completes; returning without a commit lets the transaction dispose
 * and discard its changes. Commands that refresh blocks switch off the plugin's object-modified
 * events and switch them back on in a finally block. The static currentMouse field carries the
 * cursor point recorded during a pick into the move commands, so the pick must happen before the
 * jig is built.
 */
using BlocksAttributes.BlockElementsForm;
using BlocksAttributes.C123Blocks;
using GlobalConfig;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace BlocksAttributes
{
    /// <summary>
    /// Holds no state apart from currentMouse. Every public command takes the active document, its
    /// database and its editor, and builds a TransactionData from them for the C123Block calls.
    /// </summary>
    public class BlockCommands
    {
        /// <summary>
        /// Written after a command succeeds; it only ends the command-line output with a newline.
        /// </summary>
        public static readonly string DoneMessage = "\n";
        public static readonly string CanceledMessage = "\nCanceled\n";

        /// <summary>
        /// Last cursor point captured by selectBlockReference when recordMousePosition is true;
        /// BlockMove and BlockCenterMove use it as the jig's start point. It is written only for a
        /// successful pick, so a cancelled pick leaves the previous value in place.
        /// </summary>
        static Point3d currentMouse;

        /// <summary>
        /// Prompts for one pick limited to BlockReference. The exact-match flag means derived
        /// classes are rejected and the reject message is shown.
        /// </summary>
        static PromptEntityResult userSelectBlockReference(Editor ed)
        {
            PromptEntityOptions entOption = new PromptEntityOptions("Block wählen:");
            entOption.SetRejectMessage("Rejected!");
            entOption.AddAllowedClass(typeof(BlockReference), true);
            
            return ed.GetEntity(entOption);
        }
        /// <summary>
        /// Same prompt, but it accepts each entity type listed in C123Block.BlockTypes, so the user
        /// can click an element belonging to a block instead of the block reference itself.
        /// </summary>
        static PromptEntityResult userSelectAnyBlockElement(Editor ed)
        {
            PromptEntityOptions entOption = new PromptEntityOptions("Block wählen:");
            entOption.SetRejectMessage("Rejected!");
            foreach (var t in C123Block.BlockTypes)
                entOption.AddAllowedClass(t, true);
            
            return ed.GetEntity(entOption);
        }

        /// <summary>
        /// Runs one pick and maps the picked entity back to its BlockReference. A block reference
        /// is returned directly; any other accepted element is resolved through
        /// C123Block.GetBlockReferenceForObject. Returns null when the prompt does not end with OK.
        /// The picked object is opened ForWrite in the caller's transaction.
        /// </summary>
        static BlockReference selectBlockReference(TransactionData data, bool includeAnyElement, bool recordMousePosition = false)
        {
            Point3d pointInWindow = new Point3d();
            PromptEntityResult result;
            // Copies the computed cursor point on every mouse move, so the value stored just
            // before the click is what reaches currentMouse.
            PointMonitorEventHandler handler = (sender, e) => {
                pointInWindow = e.Context.ComputedPoint;
            };

            try {
                if (recordMousePosition)
                    data.Editor.PointMonitor += handler;
                if (includeAnyElement)
                    result = userSelectAnyBlockElement(data.Editor);
                else
                    result = userSelectBlockReference(data.Editor);
            }
            finally {
                // Unsubscribing runs unconditionally because removing a .NET event handler that
                // was never added does nothing, so no flag check is needed.
                data.Editor.PointMonitor -= handler;
            }

            if (result.Status == PromptStatus.OK )
            {
                if (recordMousePosition)
                    currentMouse = pointInWindow;

                DBObject obj = data.Transaction.GetObject(result.ObjectId, OpenMode.ForWrite);
                BlockReference block = (obj as BlockReference);
                if (block == null)
                    block = C123Block.GetBlockReferenceForObject(data, obj, false);
                return block;
            }
            
            return null;
        }

        /// <summary>
        /// Window-selects several objects with a DXF type filter and resolves each one to a block
        /// reference, keeping selection order. Returns null when the selection prompt does not end
        /// with OK, and callers treat that as a cancel.
        /// </summary>
        static IEnumerable<BlockReference> selectBlockReferences(TransactionData data,  bool includeAnyBlockElement = false)
        {
            List<string> names = new List<string>() { "INSERT" };
            if (includeAnyBlockElement)
                names = C123Block.BlockTypesNames.ToList();
            // The filter is an OR group made of an opening operator, one start code per type name
            // and a closing operator, hence names.Count + 2 slots. With the default list the array
            // is "<OR", "INSERT", "OR>", which matches only block insertions.
            var filterList = new TypedValue[names.Count + 2];
            int index = 0;
            filterList.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), index++);
            foreach (var name in names)
            {
                filterList.SetValue(new TypedValue((int)DxfCode.Start, name), index++) ;
            }
            filterList.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), index++);
            SelectionFilter sf = new SelectionFilter(filterList);
            var res = data.Editor.GetSelection(sf);
            if (res.Status != PromptStatus.OK)
                return null;
            var selectedInserts = res.Value.GetObjectIds();

            // Duplicates are detected by the selected object's id, not by the resolved block. The
            // resolved value is added as is, which is why BlockRefresh skips null entries.
            var addedIds = new HashSet<ObjectId>();
            List<BlockReference> references = new List<BlockReference>();
            foreach (var id in selectedInserts)
            {
                // Opened ForRead, unlike the single pick in selectBlockReference, which opens its
                // object ForWrite.
                var dbo = data.Transaction.GetObject(id, OpenMode.ForRead);
                BlockReference block = dbo as BlockReference;
                if (block == null)
                    block = C123Block.GetBlockReferenceForObject(data, dbo, false);
                if (!addedIds.Contains(id))
                {
                    addedIds.Add(id);
                    references.Add(block);
                }
            }
            return references;
        }

        /// <summary>
        /// Refreshes every block in a multi-selection that also accepts block elements. Blocks that
        /// fail DoesBlockExist are skipped without a message. One commit covers all blocks, so if
        /// any Refresh throws, the exception leaves the using block and nothing is committed.
        /// </summary>
        public static void BlockRefresh(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);
                var blocks = selectBlockReferences(data, true);
                if (blocks != null)
                {
                    foreach (var block in blocks)
                    {
                        if (block == null || !C123Block.DoesBlockExist(data, block))
                            continue;
                        try
                        {
                            // Events are off only while one block is loaded and refreshed, and the
                            // finally turns them back on even when Refresh throws.
                            AttributePlugin.ObjectModifiedEvent_Disable();
                            var b1 = C123Block.Load(data, block.ObjectId);
                            b1.Refresh();
                        }
                        finally
                        {
                            AttributePlugin.ObjectModifiedEvent_Enable();
                        }
                    }
                    tr.Commit();
                    ed.WriteMessage(DoneMessage);
                }
                else
                    ed.WriteMessage(CanceledMessage);
            }
        }

        /// <summary>
        /// Creates C123Block structures for block references that are either passed in, together
        /// with an element set used unchanged, or picked interactively. Creation and refreshing run
        /// in two separate transactions. The first creates and commits every block; the second
        /// reloads each block from its committed object ids and then refreshes it.
        /// </summary>
        public static void BlockCreate(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed, IEnumerable<ObjectId> blockReferencesIds = null, SelectedBlockElements elems = null)
        {
            try {
                List<ObjectIdCollection> idCollections = new List<ObjectIdCollection>();

                using (Transaction tr = db.TransactionManager.StartTransaction()) {
                    var data = new TransactionData(tr, doc, db);

                    IEnumerable<BlockReference> inserts = null;
                    SelectedBlockElements selectedParameters = null;
                    if (blockReferencesIds != null) {
                        // Passed ids are cast directly to BlockReference, so each id must refer to
                        // a block reference or the cast throws InvalidCastException.
                        inserts = blockReferencesIds.Select(id => (BlockReference)tr.GetObject(id, OpenMode.ForRead)).ToList();
                        selectedParameters = elems;
                    }
                    else {
                        inserts = selectBlockReferences(data);
                        if (inserts != null) {
                            string keywordAll = "Alle";
                            string keywordOptions = "Optionen";
                            PromptKeywordOptions options = new PromptKeywordOptions("");
                            options.Message = "Erstelle-Label Objekte ";
                            options.Keywords.Add(keywordAll);
                            options.Keywords.Add(keywordOptions);
                            options.Keywords.Default = keywordAll;
                            options.AllowNone = false;
                            // The selected inserts stay highlighted while the keyword prompt is
                            // open and are unhighlighted before the result is checked, including
                            // on cancel.
                            foreach (var el in inserts)
                                el.Highlight();
                            var result = ed.GetKeywords(options);
                            foreach (var el in inserts)
                                el.Unhighlight();

                            if (result.Status != PromptStatus.OK) {
                                ed.WriteMessage(CanceledMessage);
                                // This return still runs the outer finally, which re-enables
                                // events and ends the progress operation.
                                return;
                            }

                            // The default keyword "Alle" yields a default SelectedBlockElements,
                            // and "Optionen" opens the selection dialog. A null result from the
                            // dialog counts as a cancel, just like an aborted prompt.
                            if (result.StringResult == keywordAll)
                                selectedParameters = new SelectedBlockElements();
                            else
                                selectedParameters = BlocksAttributes.BlockElementsForm.BlockElements.ShowSelectDialog();

                            if (selectedParameters == null) {
                                ed.WriteMessage(CanceledMessage);
                                return;
                            }
                        }
                        else {
                            ed.WriteMessage(CanceledMessage);
                            return;
                        }
                    }

                    // Two progress steps per insert, one for creation and one for refresh. For
                    // example, 3 inserts give 6 steps: 3 in the loop below and 3 in the second
                    // transaction.
                    CadProgressBar.StartLongOperation(inserts.Count() * 2);
                    AttributePlugin.ObjectModifiedEvent_Disable();
                    foreach (var bref in inserts) {
                        var block = C123Block.Create(data, bref, selectedParameters);
                        // Each block's id collection is kept so the second transaction can reload
                        // it. Only the last id of each collection is used there, as the object
                        // passed to C123Block.Load.
                        idCollections.Add(block.GetIdsOfAllObjects());
                        CadProgressBar.PerformStep();
                    }

                    // Committing here makes the newly created objects available to the second
                    // transaction before they are refreshed.
                    tr.Commit();
                }

                // When there were no inserts, the second transaction is skipped entirely.
                if (idCollections.Count > 0) {
                    using (Transaction tr = db.TransactionManager.StartTransaction()) {
                        var data = new TransactionData(tr, doc, db);

                        AttributePlugin.ObjectModifiedEvent_Disable();
                        var len = idCollections.Count;
                        C123Block[] blocks = new C123Block[len];
                        int i = 0;
                        // All blocks are loaded first and only then refreshed, so every Load runs
                        // before any Refresh changes the drawing.
                        foreach (var idCollection in idCollections) {
                            var block = C123Block.Load(data, idCollection[idCollection.Count - 1]);
                            blocks[i] = block;
                            i++;
                        }
                        foreach (var block in blocks) {
                            block.Refresh();
                            CadProgressBar.PerformStep();
                        }

                        tr.Commit();
                    }
                }
            }
            finally {
                // Runs on every exit path, including the cancel returns, so events are always
                // re-enabled and the progress bar is closed.
                AttributePlugin.ObjectModifiedEvent_Enable();
                CadProgressBar.EndLongOperation();
            }
        }

        /// <summary>
        /// Deletes the bounding box of one picked block. If the pick is cancelled or Load returns
        /// null, the method exits without a commit, the transaction is discarded, and no message is
        /// written.
        /// </summary>
        public static void BlockBoxRemove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null)
                {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.DeleteBoundingBox();
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Same flow as BlockBoxRemove, but creates the bounding box. Like BlockBoxRemove, it has
        /// no DoesBlockExist check before Load.
        /// </summary>
        public static void BlockBoxCreate(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null)
                {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.CreateBoundingBox();
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Adds a leader line to one picked block and commits only after CreateLeaderLine returns.
        /// </summary>
        public static void BlockLeaderCreate(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null) {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.CreateLeaderLine();
                    tr.Commit();
                }
            }
        }
        /// <summary>
        /// Removes the leader line. The DoesBlockExist check runs before Load, so a pick that fails
        /// it ends the command without a commit.
        /// </summary>
        public static void BlockLeaderRemove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null && C123Block.DoesBlockExist(data, block))
                {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.DeleteLeaderLine();
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Creates a hatch for one picked block, following the same pick, load and commit steps as
        /// the bounding box commands.
        /// </summary>
        public static void BlockHatchCreate(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null)
                {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.CreateHatch();
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Removes the hatch, guarded by DoesBlockExist in the same way as BlockLeaderRemove.
        /// </summary>
        public static void BlockHatchRemove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null && C123Block.DoesBlockExist(data, block))
                {
                    C123Block c123Block = C123Block.Load(data, block.ObjectId);
                    if (c123Block == null)
                        return;
                    c123Block.DeleteHatch();
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Deletes the C123Block structure for one picked block or for each passed id. Each entry
        /// writes its own message, so n ids produce n messages. The transaction is committed even
        /// when nothing was deleted.
        /// </summary>
        public static void BlockRemove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed, IEnumerable<ObjectId> blockReferenceId = null)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                List<BlockReference> refs = null;
                if (blockReferenceId == null)
                    // Ask the user to select a block
                    refs = new List<BlockReference>() { selectBlockReference(data, true) };
                else
                {
                    // Passed ids are opened ForWrite and cast directly, so each one must be a
                    // block reference.
                    refs = blockReferenceId.Select(id => (BlockReference)tr.GetObject(id, OpenMode.ForWrite)).ToList();
                }

                foreach (BlockReference block in refs)
                {
                    if (block != null && C123Block.DoesBlockExist(data, block))
                    {
                        C123Block.Delete(data, block.ObjectId);
                        ed.WriteMessage(DoneMessage);
                    }
                    else
                        ed.WriteMessage(CanceledMessage);
                }
                tr.Commit();
            }
        }

        /// <summary>
        /// Calls RestoreAttributeLocations directly on the picked block reference, with no
        /// DoesBlockExist check and no Load.
        /// </summary>
        public static void BlockAttributesReset(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference block = selectBlockReference(data, true);
                if (block != null)
                {
                    C123Block.RestoreAttributeLocations(data, block);
                    tr.Commit();
                    ed.WriteMessage(DoneMessage);
                }
                else
                    ed.WriteMessage(CanceledMessage);
            }
        }

        /// <summary>
        /// Drags a block's attributes, plus its bounding box and leader line when DoesBlockExist
        /// holds. Changes made during the drag are kept only when Drag returns OK; otherwise the
        /// transaction is disposed without a commit.
        /// </summary>
        public static void BlockMove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                List<Entity> entities = new List<Entity>();
                Point3d? mousePositionInWindow = null;
                Point3d firstAttributeLocation = Point3d.Origin;
                C123Block block = null;

                var data = new TransactionData(tr, doc, db);

                // Ask the user to select a block
                BlockReference selectedBlock = selectBlockReference(data, true, true);
                if (selectedBlock == null) 
                    return;

                // Select all of the blocks attributes
                foreach (ObjectId objectId in selectedBlock.AttributeCollection) {

                    AttributeReference attRef =
                      tr.GetObject(objectId, OpenMode.ForWrite) as AttributeReference;

                    // Only the first attribute sets the base point, and the value ends up as
                    // currentMouse. For example, clicking at (10,5,0) on a block with three
                    // attributes gives a base point of (10,5,0), whatever the attribute positions
                    // are.
                    if (!mousePositionInWindow.HasValue) {
                        mousePositionInWindow = attRef.Position;
                        mousePositionInWindow = currentMouse;
                    }

                    entities.Add(attRef);

                    if (firstAttributeLocation == Point3d.Origin)
                        firstAttributeLocation = attRef.Position;
                }

                // A block reference with no attributes has nothing to drag, so the command stops
                // without a commit.
                if (entities.Count == 0) {
                    ed.WriteMessage("No entities to move!\n");
                    return;
                }

                // Select the block reference, if it exists
                var entsToHighlight = new List<Entity>();
                entsToHighlight.Add(selectedBlock);

                MoveJig jigator;
                // Check if additional things exist for this block
                if (C123Block.DoesBlockExist(data, selectedBlock)) {
                    block = C123Block.Load(data, selectedBlock.ObjectId);
                    // Select entities for bounding box
                    if (block.BoundingBoxExists) {
                        block.BoundingBox.UpgradeOpen();
                        entities.Add(block.BoundingBox);
                        entsToHighlight.Add(block.BoundingBox);

                    }
                    // Select entities for leader line
                    Polyline leaderLine = null;
                    if (block.LeaderLineExists) {
                        block.Leader.UpgradeOpen();
                        leaderLine = block.Leader;
                        entsToHighlight.Add(block.Leader);
                    }
                    // Create jig for moving
                    // Entities all available now
                    if (block.BoundingBoxExists)
                        jigator = new BlockWithBoxMoveJig(entities,
                              mousePositionInWindow.Value, leaderLine, block.BoundingBox, block.BlockReference.Position);
                    else
                        jigator = new BlockNoBoxMoveJig(entities,
                              mousePositionInWindow.Value, leaderLine, block.BlockReference.Position);
                }
                else {
                    // Create jig for moving
                    // Entities all available now
                    jigator = new MoveJig(entities, mousePositionInWindow.Value);
                }

                // Highlighting covers the block reference and any box or leader, and is removed
                // whatever the drag result.
                foreach (var ent in entsToHighlight)
                    ent.Highlight();
                PromptResult pr = ed.Drag(jigator);
                foreach (var ent in entsToHighlight)
                    ent.Unhighlight();

                if (pr.Status == PromptStatus.OK) {
                    tr.Commit();
                    ed.WriteMessage(DoneMessage);
                }
                else {
                    ed.WriteMessage(CanceledMessage);
                }
            }
        }

        /// <summary>
        /// Drags a block through MoveBlockCenterJig, passing the block reference, its attributes,
        /// leader, position and bounding box. Unlike BlockMove, it loads the C123Block without a
        /// DoesBlockExist check and handles a null result by passing null for leader and box. A
        /// block with no attributes still proceeds, with an empty entity list.
        /// </summary>
        public static void BlockCenterMove(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var data = new TransactionData(tr, doc, db);

                var entities = new List<Entity>();
                Point3d? mousePositionInWindow = null;
                var firstAttributeLocation = Point3d.Origin;
                C123Block block = null;

                // Ask the user to select a block
                var selectedBlock = selectBlockReference(data, true, true);
                if (selectedBlock == null) 
                    return;

                // Select all of the blocks attributes
                foreach (ObjectId objectId in selectedBlock.AttributeCollection) {

                    var attRef =
                      tr.GetObject(objectId, OpenMode.ForWrite) as AttributeReference;

                    if (!mousePositionInWindow.HasValue) {
                        mousePositionInWindow = attRef.Position;
                        mousePositionInWindow = currentMouse;
                    }

                    entities.Add(attRef);

                    if (firstAttributeLocation == Point3d.Origin)
                        firstAttributeLocation = attRef.Position;
                }

                block = C123Block.Load(data, selectedBlock.ObjectId);

                // Select the block reference, if it exists
                var entsToHighlight = new List<Entity>();
                entsToHighlight.Add(selectedBlock);
                // Only the leader line is upgraded to write here; the bounding box is highlighted
                // but handed to the jig in the mode it was loaded in.
                if (block != null) {
                    // Select entities for bounding box
                    if (block.BoundingBoxExists) {
                        entsToHighlight.Add(block.BoundingBox);

                    }
                    // Select entities for leader line
                    Polyline leaderLine = null;
                    if (block.LeaderLineExists) {
                        block.Leader.UpgradeOpen();
                        leaderLine = block.Leader;
                        entsToHighlight.Add(block.Leader);
                    }
                }


                foreach (var ent in entsToHighlight)
                    ent.Highlight();
                MoveBlockCenterJig jigator;
                if (block != null)
                    jigator = new MoveBlockCenterJig(block.BlockReference, entities,
                            block.Leader, block.BlockReference.Position, block.BoundingBox);
                else
                    jigator = new MoveBlockCenterJig(selectedBlock, entities,
                            null, selectedBlock.Position, null);

                PromptResult pr = ed.Drag(jigator);
                foreach (var ent in entsToHighlight)
                    ent.Unhighlight();

                if (pr.Status == PromptStatus.OK) {
                    tr.Commit();
                    ed.WriteMessage(DoneMessage);
                }
                else {
                    ed.WriteMessage(CanceledMessage);
                }
                // Clears the pickfirst selection at the end, whether the drag succeeded or not.
                ed.SetImpliedSelection(new ObjectId[0]);
            }
        }

        /// <summary>
        /// Refreshes every block in the drawing through RefreshAllBlocks in one transaction, with
        /// object-modified events off. If an exception occurs, the commit is skipped but the
        /// finally still re-enables events.
        /// </summary>
        public static void AllBlocksRefresh(Autodesk.AutoCAD.ApplicationServices.Document doc, Database db, Editor ed)
        {
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try {
                    var data = new TransactionData(tr, doc, db);

                    AttributePlugin.ObjectModifiedEvent_Disable();
                    // refresh all blocks
                    C123Block.RefreshAllBlocks(data);

                    tr.Commit();
                    ed.WriteMessage(DoneMessage);
                } finally {
                    AttributePlugin.ObjectModifiedEvent_Enable();
                }

            }
        }
    }
}
