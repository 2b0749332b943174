/*
 * Provides the editor commands for hatched areas and the tables that list them: drawing a new
 * closed area from picked points or an existing polyline, building a table from selected areas,
 * adding areas to or removing them from a table, deleting or exporting a table, and selecting the
 * entities behind an area or table. Each command locks the document, starts a transaction, wraps
 * document and transaction in TransactionData, and reaches areas and tables through its
 * ObjectManager, either with Load on a picked entity or with LoadExistingTable on the id from
 * Table.GetTableId. Edits persist only on paths that reach tr.Commit; any other path disposes the
 * transaction uncommitted, which rolls its changes back. The three selection commands collect
 * object ids inside the transaction, zoom to them, set the implied selection after the transaction
 * closes, and raise CommandFinished from a finally block.
 */
using myHelpers;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Collections.Generic;
using CadPlugin.Common;
using CadPlugin.HatchToolbars.Data;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.HatchToolbars.ToolbarSettings;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.HatchToolbars.PrefixView;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Attribute = CadPlugin.HatchToolbars.Data.Attribute;
using Table = CadPlugin.HatchToolbars.Data.Table;

namespace CadPlugin.HatchToolbars
{
    /// <summary>
    /// Holds only static command methods; each takes the target document and runs one complete
    /// prompt, transaction and message cycle.
    /// </summary>
    class HatchCommands
    {
        /// <summary>
        /// Raised by AreaToSelection, AllAreasToSelection and AreaTablesToSelection when they end,
        /// whether normally, by an early return or by an exception, since each raises it from a
        /// finally block.
        /// </summary>
        public static event Action<Document> CommandFinished;

        static void OnCommandFinished(Document doc)
        {
            // The delegate is copied to a local first so that a handler removed between the null
            // check and the call cannot turn the call into a null dereference.
            var handle = CommandFinished;
            if (handle != null)
                handle(doc);
        }

        /// <summary>
        /// Replaces the active document's implied (pickfirst) selection with the given ids; a null
        /// sequence leaves the current selection as it is.
        /// </summary>
        static void SelectEntities(IEnumerable<ObjectId> entities)
        {
            if (entities == null)
                return;
            Autodesk.AutoCAD.EditorInput.Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // The selection is emptied before the new ids are set, so ids from an earlier command
            // never remain mixed in with the new set.
            ed.SetImpliedSelection(new ObjectId[0]);
            var list = entities.ToArray();
            ed.SetImpliedSelection(list);
            // SelectImplied reads the implied selection back, so the editor treats the ids just
            // set as the current selection.
            var porpmtResult = ed.SelectImplied();

        }

        /// <summary>
        /// Create a new table based on the selected entities
        /// </summary>
        /// <param name="doc"></param>
        public static void CreateHatchTable(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            // The filter array needs one slot per type plus the opening and closing operators:
            // with three types that is 3 + 2 = 5 entries, filled in order as <OR, LWPOLYLINE,
            // HATCH, MTEXT, OR>.
            var types = new List<string>() { "LWPOLYLINE", "HATCH", "MTEXT" };
            var values = new TypedValue[types.Count + 2];
            int i = 0;
            // The <OR and OR> operator pair makes an entity pass if its type matches any one of
            // the listed names, not all of them.
            values.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), i++);
            foreach (var type in types)
            {
                values.SetValue(new TypedValue((int)DxfCode.Start, type), i++);
            }
            values.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), i++);
            SelectionFilter filter = new SelectionFilter(values);
            // The selection prompt goes through the active document's editor; the transaction
            // below is opened on the doc argument.
            var selection = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(filter);
            if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {

                var objectIDs = selection.Value.GetObjectIds();

                // The document is locked for the whole transaction because the model-space record
                // is opened for write and new table entities are added.
                using (doc.LockDocument())
                {
                    using (var tr = doc.TransactionManager.StartTransaction())
                    {
                        var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        // TransactionData ties the ObjectManager to this transaction, so every
                        // entity it loads or creates belongs to tr and is kept or discarded
                        // together with it.
                        TransactionData data = TransactionData.Create(doc, tr);


                        // Keyed by Attribute, so picking several entities of the same area, such
                        // as its polyline, hatch and text, still adds that area to the table only
                        // once.
                        HashSet<Attribute> selectedAttributes = new HashSet<Attribute>();
                        foreach (var id in objectIDs)
                        {
                            var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                            var area = data.ObjectManager.Load(entity);

                            // Load returns null for entities that are not part of any area, such
                            // as a plain polyline or unrelated MText, and these are skipped.
                            if (area == null) continue;

                            if (selectedAttributes.Contains(area.Attribute)) continue;

                            selectedAttributes.Add(area.Attribute);
                        }
                        // An empty set still reaches CreateNewTable when no selected entity
                        // belongs to an area.
                        var newTable = data.ObjectManager.CreateNewTable(selectedAttributes, TableSettingsManager.TableSettings);


                        double scale = 1.0;
                        var gap = scale * 1;
                        var textHeight = scale * 0.7;
                        var color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Black);
                        var color2 = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.FromArgb(110, 110, 110));

                        // These are the entities the jig moves while the user places the table.
                        var entities = newTable.GetAllEntities();

                        // The regen redraws the view so the new table entities are current on
                        // screen before the drag starts.
                        ed.Regen();

                        // The jig starts from the origin in the current UCS, so the entity
                        // positions already set by CreateNewTable count as offsets from that
                        // point.
                        var jigger = new EntityJigger(entities, new Point3d(), ed.CurrentUserCoordinateSystem);
                        var result = ed.Drag(jigger);
                        // Only a finished drag keeps the table; cancelling the placement aborts
                        // the transaction and removes every entity CreateNewTable added.
                        if (result.Status == PromptStatus.OK)
                            tr.Commit();
                        else
                            tr.Abort();

                    }
                }
            }
            // Each command ends by writing a fresh prompt line so the command line is ready for
            // the next input.
            ed.WriteMessage("\n:");
        }


        /// <summary>
        /// Asks for any entity of a table, resolves its table through the stored table id and
        /// deletes the whole table in one transaction.
        /// </summary>
        public static void DeleteTable(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    TransactionData data = TransactionData.Create(doc, tr);

                    var promptClick = new PromptEntityOptions("Element der Tabelle wählen:");
                    promptClick.SetRejectMessage("Not an entity");

                    // Any status other than OK, such as Cancel, skips the deletion and the
                    // transaction is disposed without a commit.
                    var clickResult = ed.GetEntity(promptClick);
                    if (clickResult.Status == PromptStatus.OK)
                    {
                        var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                        // GetTableId returns null or empty when the picked entity carries no table
                        // id, which is reported below instead of being loaded.
                        var tableId = Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(tableId))
                        {
                            var table = data.ObjectManager.LoadExistingTable(tableId);
                            table.Delete();
                            // Commit is reached only after a successful Delete; the other branches
                            // leave nothing to keep.
                            tr.Commit();
                        }
                        else
                        {
                            ed.WriteMessage("Unable to find table for selected Entity.\nCanceled");
                        }
                    }

                }
            }
            ed.WriteMessage("\n:");
        }

        /// <summary>
        /// Resolves a table from one picked entity in the same way as DeleteTable and hands it to
        /// the CSV exporter; the transaction is only read from and is never committed.
        /// </summary>
        public static void ExportTable(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    TransactionData data = TransactionData.Create(doc, tr);

                    var promptClick = new PromptEntityOptions("Element der Tabelle wählen:");
                    promptClick.SetRejectMessage("Not an entity");

                    var clickResult = ed.GetEntity(promptClick);
                    if (clickResult.Status == PromptStatus.OK)
                    {
                        var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                        var tableId = Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(tableId))
                        {
                            var table = data.ObjectManager.LoadExistingTable(tableId);

                            // Start reports through its bool whether a file was written, and that
                            // result only chooses which message is shown.
                            bool result = ExportTableCSV.Start(table);

                            if (result)
                            {
                                ed.WriteMessage("File saved.");
                            }
                            else
                            {
                                ed.WriteMessage("File not saved!");
                            }

                        }
                        else
                        {
                            ed.WriteMessage("Unable to find table for selected Entity.\nCanceled");
                        }
                    }

                }
            }
            ed.WriteMessage("\n:");
        }

        /// <summary>
        /// Add an area to an existing table
        /// </summary>
        /// <param name="doc"></param>
        public static void AddAreaToTable(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;
            // Only MText passes the filter, since the user picks areas here through their label
            // text.
            var filterlist = new SelectionFilter(new[] {
                new TypedValue((int) DxfCode.Start, "MText"),
            });
            ed.WriteMessage("Select MText of existing attribute:");

            // The selection is made before the document lock and transaction are opened; its
            // status is checked inside the transaction.
            var selection = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(filterlist);
            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);
                    // The set holds Area objects, so picking the same area's text twice adds it
                    // only once.
                    HashSet<CadPlugin.HatchToolbars.Data.Area> selectedAreas = new HashSet<CadPlugin.HatchToolbars.Data.Area>();
                    if (selection.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        var objectIDs = selection.Value.GetObjectIds();
                        foreach (var id in objectIDs)
                        {
                            var entity = tr.GetObject(id, OpenMode.ForRead) as Entity;
                            // Despite its name, this variable holds the Area that Load returns,
                            // and null means the MText belongs to no area.
                            var attribute = data.ObjectManager.Load(entity);

                            if (attribute == null) continue;

                            if (selectedAreas.Contains(attribute)) continue;

                            selectedAreas.Add(attribute);
                        }
                    }
                    else
                    {
                        // Returning here disposes the still uncommitted transaction, so nothing
                        // has changed when the selection is cancelled.
                        ed.WriteMessage("\n:");
                        return;
                    }


                    Table selectedTable = null;
                    // Prompts repeatedly until a picked entity resolves to a table: picks without
                    // a table id or with an unloadable table print a message and ask again, while
                    // any non-OK status, such as Escape, ends the command.
                    while (true)
                    {
                        //Select Table and add attributes
                        var promptClick = new PromptEntityOptions("Element der Tabelle wählen:");
                        promptClick.SetRejectMessage("Not an entity");

                        var clickResult = ed.GetEntity(promptClick);
                        if (clickResult.Status == PromptStatus.OK)
                        {
                            var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                            var tableId = Table.GetTableId(data, entity);
                            if (!string.IsNullOrEmpty(tableId))
                            {
                                selectedTable = data.ObjectManager.LoadExistingTable(tableId);
                                if (selectedTable != null)
                                {
                                    break;
                                }
                                else
                                {
                                    ed.WriteMessage("Selected entity does not belong to table!\n Select new entity:");

                                }
                            }
                            else
                            {
                                ed.WriteMessage("Unable to find table for selected Entity!\n Select new entity:");
                            }
                        }
                        else
                        {
                            // Leaving from inside the loop disposes the transaction without a
                            // commit, so no area is added.
                            ed.WriteMessage("\n:");
                            return;
                        }
                    }

                    // Each area is added through its Attribute; if no selected MText loaded as an
                    // area, the table stays unchanged but the commit still runs.
                    foreach (Area area in selectedAreas)
                        selectedTable.AddAttribute(area.Attribute, true);



                    tr.Commit();

                }
            }
            ed.WriteMessage("\n:");
        }

        /// <summary>
        /// Removes one area from a table when the user picks that area's label text inside the
        /// table.
        /// </summary>
        public static void RemoveAreaFromTable(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;

            using (doc.LockDocument())
            {
                using (var tr = doc.TransactionManager.StartTransaction())
                {
                    var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);

                    //Select Text
                    var promptClick = new PromptEntityOptions("Flächentext in Tabelle wählen:");
                    promptClick.SetRejectMessage("Not MText Entity");
                    // Passing true makes MText the only accepted class, so the prompt rejects
                    // other entities before this code runs.
                    promptClick.AddAllowedClass(typeof(MText), true);

                    var clickResult = ed.GetEntity(promptClick);
                    if (clickResult.Status == PromptStatus.OK)
                    {
                        var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                        var tableId = Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(tableId))
                        {
                            var table = data.ObjectManager.LoadExistingTable(tableId);
                            // GetAttributeId maps the picked table MText to an object id that Load
                            // can turn back into an area, and returns ObjectId.Null when the MText
                            // is not one of the table's area entries.
                            var objectId = table.GetAttributeId(entity as MText);

                            // When the picked text is not an area entry, no message is written and
                            // the transaction closes without a commit.
                            if (objectId != ObjectId.Null)
                            {
                                var mText = tr.GetObject(objectId, OpenMode.ForWrite) as MText;

                                // The area is loaded from that MText, and RemoveAttribute then
                                // takes its Attribute out of the table.
                                var attribute = data.ObjectManager.Load(mText);
                                table.RemoveAttribute(attribute.Attribute);

                                tr.Commit();
                            }
                        }
                        else
                        {
                            ed.WriteMessage("Unable to find table for selected MText.");
                        }
                    }

                }
            }
            ed.WriteMessage("\n:");
        }






        /// <summary>
        /// Selects and zooms to every entity of one area, starting from that area's text in a
        /// table: both the area's own entities and those of its attribute.
        /// </summary>
        public static void AreaToSelection(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;

            // Declared outside the transaction so the ids survive it; SelectEntities runs only
            // after the transaction is disposed.
            List<ObjectId> entitiesToSelect = null;
            try
            {
                using (doc.LockDocument())
                {
                    using (var tr = doc.TransactionManager.StartTransaction())
                    {
                        var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        TransactionData data = TransactionData.Create(doc, tr);

                        //Select Text
                        var promptClick = new PromptEntityOptions("Flächentext in Tabelle wählen");
                        promptClick.SetRejectMessage("Not MText entity");
                        promptClick.AddAllowedClass(typeof(MText), true);

                        var clickResult = ed.GetEntity(promptClick);
                        if (clickResult.Status == PromptStatus.OK)
                        {
                            var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                            var tableId = Table.GetTableId(data, entity);
                            if (!string.IsNullOrEmpty(tableId))
                            {
                                var table = data.ObjectManager.LoadExistingTable(tableId);
                                var objectId = table.GetAttributeId(entity as MText);

                                if (objectId != ObjectId.Null)
                                {
                                    var mText = tr.GetObject(objectId, OpenMode.ForWrite) as MText;

                                    var attribute = data.ObjectManager.Load(mText);
                                    // The area's entities and its attribute's entities are merged
                                    // into one list, so the selection covers the outline and hatch
                                    // as well as the label.
                                    var entities = attribute.GetAllEntities().ToList();
                                    entities.AddRange(attribute.Attribute.GetAllEntities().ToArray());

                                    entitiesToSelect = entities.Select(x => x.ObjectId).ToList();
                                    // ZoomToEntities gets the entity objects, which are still open
                                    // in the transaction, while the selection below only needs
                                    // their ids.
                                    CADZoomHelper.ZoomToEntities(ed, entities, 5);
                                    tr.Commit();
                                }
                            }
                            else
                            {
                                ed.WriteMessage("Unable to find table for selected MText.");
                            }
                        }

                    }


                    // Stays null when the pick was cancelled or did not resolve, so the implied
                    // selection is only replaced after a successful lookup.
                    if (entitiesToSelect != null)
                    {
                        SelectEntities(entitiesToSelect);
                    }
                }
            }
            finally
            {
                // Raised in finally so listeners hear about the end of the command even when it
                // fails or returns early.
                OnCommandFinished(doc);
            }
            ed.WriteMessage("\n:");
        }


        /// <summary>
        /// Resolves a table from any picked entity and selects, for every attribute listed in it,
        /// the attribute's entities together with those of its area.
        /// </summary>
        public static void AllAreasToSelection(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;

            try
            {
                List<ObjectId> entitiesToSelect = null;

                using (doc.LockDocument())
                {
                    using (var tr = doc.TransactionManager.StartTransaction())
                    {
                        var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        TransactionData data = TransactionData.Create(doc, tr);

                        Table table = null;


                        //Select Text
                        var promptClick = new PromptEntityOptions("Element der Tabelle wählen:");
                        promptClick.SetRejectMessage("Not an entity");

                        var clickResult = ed.GetEntity(promptClick);
                        if (clickResult.Status == PromptStatus.OK)
                        {
                            var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                            var tableId = Table.GetTableId(data, entity);
                            if (!string.IsNullOrEmpty(tableId))
                            {
                                table = data.ObjectManager.LoadExistingTable(tableId);
                            }
                        }
                        else
                        {
                            ed.WriteMessage("Unable to find table for selected Entity! \n");
                            // This return leaves through the finally block, so CommandFinished is
                            // still raised, but the closing prompt line below is not written.
                            return;
                        }

                        if (table != null)
                        {
                            // For a table with two attributes, each with a text, boundary and
                            // hatch, and areas with their own entities, the flattened array holds
                            // all of these in attribute order.
                            var entities = table.Attributes.SelectMany(x => ((IEnumerable<Entity>)x.GetAllEntities()).Concat(x.Area.GetAllEntities())).ToArray();

                            if (entities.Any())
                            {
                                entitiesToSelect = entities.Select(x => x.ObjectId).ToList();
                                CADZoomHelper.ZoomToEntities(ed, entities, 5);
                            }
                            // Commit runs whenever a table was found, even when it lists no
                            // attributes and nothing is selected.
                            tr.Commit();
                        }
                        else
                        {
                            ed.WriteMessage("Selected entity does not belong to table!");
                        }
                    }

                    if (entitiesToSelect != null)
                    {
                        SelectEntities(entitiesToSelect);
                    }
                }
            }
            finally
            {
                OnCommandFinished(doc);
            }

            ed.WriteMessage("\n:");
        }


        /// <summary>
        /// Works the other way round from the table commands: from one picked area entity it finds
        /// every table that lists the area's attribute and selects those tables' boundaries.
        /// </summary>
        public static void AreaTablesToSelection(Document doc)
        {
            var db = doc.Database;
            var ed = doc.Editor;

            try
            {
                List<ObjectId> entitiesToSelect = null;


                using (doc.LockDocument())
                {
                    using (var tr = doc.TransactionManager.StartTransaction())
                    {
                        var blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        TransactionData data = TransactionData.Create(doc, tr);

                        Area area = null;

                        //Select Text
                        var promptClick = new PromptEntityOptions("Flächenobjekt wählen:");
                        promptClick.SetRejectMessage("Not an entity");

                        var clickResult = ed.GetEntity(promptClick);
                        if (clickResult.Status == PromptStatus.OK)
                        {
                            var entity = tr.GetObject(clickResult.ObjectId, OpenMode.ForWrite) as Entity;
                            // Load returns null when the pick is not part of an area, which leads
                            // to the message below instead of a selection.
                            area = data.ObjectManager.Load(entity);
                        }
                        else
                        {
                            ed.WriteMessage("Canceled! \n");
                            return;
                        }

                        if (area != null)
                        {
                            //ToArray for executing (Deferred execution)
                            var entities = area.Attribute.Tables.Select(x => x.Boundary).ToArray();

                            // An attribute listed in no table gives an empty array, so there is
                            // nothing to zoom to and the current selection is left as it is.
                            if (entities.Any())
                            {
                                entitiesToSelect = entities.Select(x => x.ObjectId).ToList();
                                CADZoomHelper.ZoomToEntities(ed, entities, 5);
                            }
                            tr.Commit();
                        }
                        else
                        {
                            ed.WriteMessage("Selected entity does is not area or attribute!");
                        }
                    }

                    if (entitiesToSelect != null)
                    {
                        SelectEntities(entitiesToSelect);
                    }
                }
            }
            finally
            {
                OnCommandFinished(doc);
            }

            ed.WriteMessage("\n:");
        }



        /// <summary>
        /// Draws a new hatched area with the given hatch data: the user picks points or an existing
        /// polyline, the outline becomes a closed polyline, the label, boundary and hatch are
        /// dragged into place, and a prefix dialog is shown for the new attribute.
        /// </summary>
        public static void HatchDataSelected(Document doc, SingleHatchData data)
        {
            var db = doc.Database;
            var ed = doc.Editor;

            // The point monitor runs for the whole command and is read for the hatch position
            // after input ends; Finish in the finally block stops it on every exit path.
            var monitor = PointMonitor.Start(ed, null);
            try
            {
                using (doc.LockDocument())
                {
                    // points holds the outline vertices in input order, while lines holds the ids
                    // of the dashed preview segments, one per point after the first.
                    List<Point3d> points = new List<Point3d>();
                    Point3d? lastPoint = null;

                    List<ObjectId> lines = new List<ObjectId>();

                    bool cancel = false;
                    bool createPolyline = false;
                    // Each pass either takes one point or keyword, or takes one polyline or
                    // keyword, depending on createPolyline. Loading a polyline, Enter in point
                    // mode, Error or Cancel leaves the loop.
                    while (true)
                    {

                        if (!createPolyline)
                        {
                            PromptPointOptions getPointOptions = new PromptPointOptions("Punkt wählen:");
                            getPointOptions.Keywords.Add("Polylinie");
                            getPointOptions.Keywords.Add("Zurück");
                            // AllowNone lets Enter end point entry. That returns None, which
                            // leaves the loop like Error.
                            getPointOptions.AllowNone = true;

                            // From the second point on, a rubber-band line is drawn from the last
                            // accepted point.
                            if (lastPoint.HasValue)
                            {
                                getPointOptions.UseBasePoint = true;
                                getPointOptions.UseDashedLine = true;
                                getPointOptions.BasePoint = lastPoint.Value;
                            }

                            PromptPointResult result = ed.GetPoint(getPointOptions);



                            if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            {
                                // The first point gets no preview line; every later point adds the
                                // segment from the previous point, so n points give n - 1 lines.
                                if (lastPoint != null)
                                {
                                    //Crete preview lines
                                    using (var tr = db.TransactionManager.StartTransaction())
                                    {
                                        BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                                        BlockTableRecord blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                                        Line line = new Line();
                                        // Each preview line is committed at once in its own short
                                        // transaction so it stays visible while the next point is
                                        // picked.
                                        blockTableRecord.AppendEntityCurrentLayer(line);
                                        tr.AddNewlyCreatedDBObject(line, true);
                                        line.StartPoint = lastPoint.Value;
                                        line.EndPoint = result.Value;
                                        line.Color = Color.FromColor(data.HatchType.PatternColor.ToColor());
                                        lines.Add(line.ObjectId);
                                        tr.Commit();
                                    }

                                    ed.Regen();

                                }
                                points.Add(result.Value);

                                lastPoint = result.Value;
                            }
                            else if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Keyword)
                            {
                                // The keyword is lower-cased before the comparisons below, which
                                // use lower-case text.
                                var keyword = result.StringResult.ToLower();

                                //Polyline option
                                if (keyword == "polylinie")
                                {
                                    // Switching to polyline mode drops every point and preview
                                    // line picked so far, since the outline will come entirely
                                    // from the chosen polyline.
                                    points.Clear();
                                    lastPoint = null;
                                    //Delete preview lines
                                    using (var tr = db.TransactionManager.StartTransaction())
                                    {
                                        foreach (var objId in lines)
                                            tr.GetObject(objId, OpenMode.ForWrite).Erase();

                                        tr.Commit();
                                    }
                                    lines.Clear();
                                    createPolyline = true;

                                }
                                else if (keyword == "zurück")
                                {
                                    // Undo example: with points A, B, C and lines AB, BC, one undo
                                    // leaves A, B with lastPoint B and erases BC; with only A
                                    // left, undo clears the list and lastPoint, and there is no
                                    // line to erase.
                                    if (points.Count > 0)
                                    {
                                        if (points.Count == 1)
                                        {
                                            lastPoint = null;
                                            points.Clear();
                                        }
                                        else
                                        {
                                            points.RemoveAt(points.Count - 1);
                                            lastPoint = points[points.Count - 1];
                                        }

                                        // The check guards the single-point case, where no preview
                                        // line exists yet.
                                        if (lines.Count > 0)
                                        {
                                            //Remove Preview line
                                            using (var tr = db.TransactionManager.StartTransaction())
                                            {
                                                tr.GetObject(lines.Last(), OpenMode.ForWrite).Erase();
                                                lines.RemoveAt(lines.Count - 1);
                                                tr.Commit();
                                            }
                                        }
                                    }

                                    ed.Regen();
                                }
                            }
                            else if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Error || result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.None)
                            {
                                break;
                            }
                            else if (result.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                            {
                                cancel = true;
                                break;
                            }
                        }
                        else
                        {
                            // In polyline mode the prompt accepts LWPOLYLINE, 2D and 3D polylines,
                            // and the Punkte keyword returns to point picking.
                            PromptEntityOptions getEntityOptions = new PromptEntityOptions("2D- oder 3D-Polylinie wählen:");
                            getEntityOptions.Keywords.Add("Punkte");
                            getEntityOptions.AllowNone = true;
                            getEntityOptions.SetRejectMessage("2D- oder 3D-Polylinie wählen");
                            getEntityOptions.AddAllowedClass(typeof(Polyline), true);
                            getEntityOptions.AddAllowedClass(typeof(Polyline2d), true);
                            getEntityOptions.AddAllowedClass(typeof(Polyline3d), true);


                            // An Enter that returns None is not handled in this mode, so the loop
                            // simply prompts again.
                            PromptEntityResult entityResult = ed.GetEntity(getEntityOptions);
                            if (entityResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                            {
                                using (Transaction tr = db.TransactionManager.StartTransaction())
                                {
                                    var entity = tr.GetObject(entityResult.ObjectId, OpenMode.ForRead) as Entity;
                                    var polyline = entity as Polyline;
                                    var poly2d = entity as Polyline2d;
                                    var poly3d = entity as Polyline3d;
                                    if (polyline != null)
                                    {
                                        // Vertices are read in order; for a closed polyline the
                                        // closing segment is not a vertex, so n vertices give n
                                        // points.
                                        for (var j = 0; j < polyline.NumberOfVertices; j++)
                                        {
                                            points.Add(polyline.GetPoint3dAt(j));
                                        }
                                    }

                                    if (poly2d != null)
                                    {
                                        // Enumerating a Polyline2d gives its vertex ids; the Z
                                        // value is set to 0 here, and the outline keeps only X and
                                        // Y anyway.
                                        foreach (ObjectId poly2dId in poly2d)
                                        {
                                            var vertex = tr.GetObject(poly2dId, OpenMode.ForRead) as Vertex2d;
                                            points.Add(new Point3d(vertex.Position.X, vertex.Position.Y, 0));
                                        }
                                    }

                                    if (poly3d != null)
                                    {
                                        foreach (ObjectId poly3dId in poly3d)
                                        {
                                            var vertex = tr.GetObject(poly3dId, OpenMode.ForRead) as PolylineVertex3d;
                                            points.Add(new Point3d(vertex.Position.X, vertex.Position.Y, 0));
                                        }
                                    }
                                }

                                // Choosing a polyline ends input at once, even if it has fewer
                                // than three vertices, which the count check below then rejects.
                                break;
                            }
                            else if (entityResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Keyword)
                            {
                                // Returning to point mode clears the list; point picking then
                                // starts again without a base point.
                                if (entityResult.StringResult.ToLower() == "punkte")
                                {
                                    points.Clear();
                                    createPolyline = false;
                                }

                            }
                            else if (entityResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Error)
                            {
                                break;
                            }
                            else if (entityResult.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.Cancel)
                            {
                                cancel = true;
                                break;
                            }
                        }
                    }

                    //Remove Preview Lines
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        // Preview lines are erased after every exit from the loop, cancel
                        // included, before the point count decides whether to go on.
                        foreach (var objId in lines)
                        {
                            var entity = tr.GetObject(objId, OpenMode.ForWrite);
                            entity.Erase();
                        }
                        tr.Commit();
                    }



                    // At least three vertices are needed for a closed area; fewer cancels the
                    // command with a message.
                    if (points.Count < 3)
                    {
                        ed.WriteMessage("AbbrechenMinimum 3 Verteces sind erforderlich!\n");
                        cancel = true;
                    }

                    // This return passes through finally, so the monitor stops, but the closing
                    // prompt line is not written.
                    if (cancel) return;


                    //Get Hatch position
                    var position = monitor.CurrentPoint;
                    //Create Hatch and LoadTable

                    ObjectId areaId;
                    // The first transaction creates and commits the closed polyline and the area
                    // built on it; its id is kept so later transactions can reload the area.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTable blockTable = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord blockTableRecord = tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                        TransactionData transactionData = TransactionData.Create(doc, tr);

                        Polyline polyline = new Polyline();
                        blockTableRecord.AppendEntityCurrentLayer(polyline);
                        tr.AddNewlyCreatedDBObject(polyline, true);
                        areaId = polyline.ObjectId;
                        polyline.Color = Color.FromColor(data.HatchType.PatternColor.ToColor());


                        int currentCount = 0;
                        foreach (var point in points)
                        {
                            // Vertices get their index from a running counter so they keep input
                            // order, and their bulge and widths are zero, so every segment is
                            // straight.
                            polyline.AddVertexAt(currentCount++, new Point2d(point.X, point.Y), 0, 0, 0);
                        }
                        // The polyline is closed so the outline always runs back to the first
                        // point even when the user never picked it again.
                        polyline.Closed = true;

                        // CreateNew builds the area and its attribute from the polyline and the
                        // hatch data; the returned attribute is then refreshed at the monitor's
                        // position.
                        var area = transactionData.ObjectManager.CreateNew(polyline, data);
                        area.Attribute.Refresh(position);


                        tr.Commit();
                    }



                    // The second transaction reloads the area from the committed polyline and lets
                    // the user drag its text, boundary and hatch, starting from the current
                    // monitor point.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        TransactionData transactionData = TransactionData.Create(doc, tr);

                        var entity = tr.GetObject(areaId, OpenMode.ForRead) as Polyline;

                        var area = transactionData.ObjectManager.Load(entity);

                        var attribute = area.Attribute;

                        position = monitor.CurrentPoint;
                        attribute.Refresh(position);

                        // The drag result is not checked, so a cancelled drag still reaches the
                        // commit below and leaves the area where Refresh placed it.
                        PromptResult result = ed.Drag(new EntityJigger(new List<Entity> { attribute.Text, attribute.Boundary, attribute.Hatch }, position, ed.CurrentUserCoordinateSystem));

                        tr.Commit();
                    }

                    // The third transaction reloads the area once more so the prefix dialog gets
                    // an attribute opened in a live transaction, and any change made there is
                    // committed with it.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        TransactionData transactionData = TransactionData.Create(doc, tr);

                        var entity = tr.GetObject(areaId, OpenMode.ForRead) as Polyline;
                        var area = transactionData.ObjectManager.Load(entity);
                        var attribute = area.Attribute;

                        PrefixDialogView.ShowDialog(attribute);

                        tr.Commit();
                    }

                }
            }
            finally
            {
                // Stopping the monitor in finally means no exit path leaves it running, including
                // the cancel and count-check returns.
                monitor.Finish();
            }



            // Reached only when the area was created and placed; the early returns end the command
            // without this line.
            ed.WriteMessage("\n:");
        }

    }
}
