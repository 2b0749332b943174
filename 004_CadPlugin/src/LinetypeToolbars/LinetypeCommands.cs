/*
 * Static AutoCAD command handlers that create, edit, export and select tables built from area
 * objects and their attribute labels, and that draw new areas for a chosen linetype. Most handlers
 * follow the same path: lock the document, open a transaction, wrap it in TransactionData so its
 * ObjectManager can turn drawing entities into Area and Table objects, prompt the user, then
 * commit only when the action completes. A transaction left without a commit is disposed, which
 * discards its changes. The selection commands gather ObjectIds inside the transaction, set them
 * as the pickfirst set after it closes, and raise CommandFinished from a finally block.
 * LinetypeDataSelected collects points or reads an existing polyline, builds the area, drags its
 * label with a jig and opens a prefix dialog, using separate transactions linked by the polyline's
 * ObjectId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using CadPlugin.Common;
using CadPlugin.LinetypeToolbars.Data;
using CadPlugin.LinetypeToolbars.PrefixView;
using CadPlugin.LinetypeToolbars.ToolbarSettings;
using Exception = System.Exception;

namespace CadPlugin.LinetypeToolbars {
    /// <summary>
    /// Holds no instance state; every handler is static and takes the document it works on.
    /// </summary>
    class LinetypeCommands {
        /// <summary>
        /// Raised by the three selection commands from their finally blocks, after the document
        /// lock is released. Early returns and exceptions raise it too.
        /// </summary>
        public static event Action<Document> CommandFinished;

        /// <summary>
        /// The null-conditional invoke makes a call with no subscribers a no-op.
        /// </summary>
        static void OnCommandFinished(Document doc) {
            CommandFinished?.Invoke(doc);
        }
        
        /// <summary>
        /// Sets the given ids as the implied (pickfirst) selection of the active document's editor,
        /// not necessarily the document a command received. A null argument leaves the selection
        /// untouched. An empty sequence ends up clearing it.
        /// </summary>
        static void SelectEntities(IEnumerable<ObjectId> entities) {
            if (entities == null) return;

            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Empties the pickfirst set before the new ids are applied.
            ed.SetImpliedSelection(new ObjectId[0]);
            var items = entities.ToArray();
            ed.SetImpliedSelection(items);
            var result = ed.SelectImplied();
        }

        /// <summary>
        /// Lets the user pick lightweight polylines, hatches and MText, then gathers the distinct
        /// attributes of the areas they belong to. It builds a new table from them with the current
        /// table settings and drags the table into place; the transaction is committed only if the
        /// drag is accepted.
        /// </summary>
        public static void CreateLinetypeTable(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;

            // Select existing attributes to add to table
            List<string> classnames = new List<string>() { "LWPOLYLINE", "HATCH", "MTEXT" };
            // Sizes the filter as one slot per class name plus two for the "<OR" and "OR>"
            // operators. With the three names above that is 5 entries, indexes 0 to 4.
            TypedValue[] filterlist = new TypedValue[classnames.Count + 2];
            int ctr = 0;

            // ctr is post-incremented on each write, so the entries are written at indexes 0, then
            // 1 to 3, then 4.
            filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "<OR"), ctr++);

            foreach (string s in classnames) {
                filterlist.SetValue(new TypedValue((int)DxfCode.Start, s), ctr++);
            }

            filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "OR>"), ctr++);

            SelectionFilter filter = new SelectionFilter(filterlist);
            // The selection runs before the document lock and transaction are taken. It uses the
            // active document's editor rather than doc.Editor.
            PromptSelectionResult res = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(filter);
            if (res.Status == PromptStatus.OK) {
                ObjectId[] ids = res.Value.GetObjectIds();

                using (doc.LockDocument()) {
                    using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // Binds the document and this transaction so that ObjectManager loads and
                        // creates objects through tr.
                        TransactionData data = TransactionData.Create(doc, tr);

                        // Get existing attributes
                        HashSet<Data.Attribute> attributes = new HashSet<Data.Attribute>();

                        foreach (ObjectId id in ids) {
                            Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                            // Load returns null for entities it does not recognise as part of an
                            // area, and those are skipped.
                            Area area = data.ObjectManager.Load(ent);
                            if (area == null) continue;
                            // Several selected entities can belong to the same area. The set keeps
                            // each attribute once, so the table gets one row per attribute.
                            if (attributes.Contains(area.Attribute)) continue;
                            attributes.Add(area.Attribute);
                        }


                        // Create new table
                        Data.Table table = data.ObjectManager.CreateNewTable(attributes, TableSettingsManager.TableSettings);

                        double scale = 1.0;
                        double textSize = scale * 1.0;
                        double textGap = scale * 0.7;

                        Autodesk.AutoCAD.Colors.Color color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Black);
                        Autodesk.AutoCAD.Colors.Color greyColor = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.FromArgb(110, 110, 110));
                        // The table's entities are handed to the jig so they move together while
                        // the user places the table.
                        var entities = table.GetAllEntities();

                        // Regenerates so the newly created table entities are drawn before
                        // dragging starts.
                        editor.Regen();
                        // The jig starts from the origin, in the current UCS.
                        EntityJigger jigger = new EntityJigger(entities, new Point3d(), editor.CurrentUserCoordinateSystem);

                        PromptResult result = editor.Drag(jigger);

                        // On an accepted drag the new table is committed. On any other status the
                        // transaction is aborted, removing everything created in it.
                        if (result.Status == PromptStatus.OK) {
                            tr.Commit();
                        } else {
                            tr.Abort();
                        }
                    }
                }
            }

            // Finish
            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Asks for any entity of a table, resolves the table id stored on it, and deletes the
        /// whole table. A cancelled prompt or an entity without a table id ends without a commit,
        /// so nothing changes.
        /// </summary>
        public static void DeleteTable(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;

            using (doc.LockDocument()) {
                using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);

                    PromptEntityOptions options = new PromptEntityOptions("Select any entity of table:");
                    options.SetRejectMessage("Not an entity");
                    
                    PromptEntityResult result = editor.GetEntity(options);

                    if (result.Status == PromptStatus.OK) {
                        Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                        // A null or empty id means the picked entity is not linked to a table.
                        string id = Data.Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(id)) {
                            
                            Data.Table table = data.ObjectManager.LoadExistingTable(id);
                            // Delete works inside the current transaction, so the commit on the
                            // next line is what makes the removal permanent.
                            table.Delete();
                            
                            tr.Commit();
                        } else {
                            editor.WriteMessage("Unable to find table for selected Entity.\nCanceled");
                        }
                    }
                }
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Resolves the table behind a picked entity and writes it out through ExportTableCSV. The
        /// transaction is never committed, so any change opened for write here is discarded when it
        /// is disposed.
        /// </summary>
        public static void ExportTable(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;

            using (doc.LockDocument()) {
                using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);

                    var options = new PromptEntityOptions("Select any entity of table:");
                    options.SetRejectMessage("Not an entity");
                    
                    PromptEntityResult result = editor.GetEntity(options);

                    if (result.Status == PromptStatus.OK) {
                        Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                        string id = Data.Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(id)) {
                            Data.Table table = data.ObjectManager.LoadExistingTable(id);
                            // Start reports whether a file was written, and the outcome is echoed
                            // to the command line.
                            bool saved = ExportTableCSV.Start(table);
                            if (saved) editor.WriteMessage("File saved.");
                            else editor.WriteMessage("File not saved!");
                        } else {
                            editor.WriteMessage("Unable to find table for selected Entity.\nCanceled");
                        }
                    }
                }
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Adds the attributes of selected area texts to an existing table. The user first picks
        /// MText, then picks any entity of the target table.
        /// </summary>
        public static void AddAreaToTable(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;

            // Select existing attributes to add to table
            SelectionFilter f1 = new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "MText")});
            editor.WriteMessage("Select MText of existing attribute:");
            // This selection happens before the lock and transaction are opened.
            var res = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(f1);

            using (doc.LockDocument()) {
                using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);

                    // Deduplicates by Area, so two picks resolving to the same area add its
                    // attribute only once.
                    HashSet<Area> attributes = new HashSet<Area>();
                    Data.Table table;

                    // Get existing attributes
                    if (res.Status == PromptStatus.OK) {
                        ObjectId[] ids = res.Value.GetObjectIds();

                        foreach (ObjectId id in ids) {
                            Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                            Area area = data.ObjectManager.Load(ent);
                            if (area == null) continue;
                            if (attributes.Contains(area)) continue;
                            attributes.Add(area);
                        }
                    } else {
                        // Returning here leaves the using blocks, so the transaction is disposed
                        // without a commit and the document is unchanged.
                        editor.WriteMessage("\n:");
                        return;
                    }

                    // Get table
                    while (true) {
                        PromptEntityOptions options = new PromptEntityOptions("Select any entity of table:");
                        options.SetRejectMessage("Not an entity");

                        PromptEntityResult result = editor.GetEntity(options);
                        if (result.Status == PromptStatus.OK) {
                            Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                            string id = Data.Table.GetTableId(data,entity);
                            if (!string.IsNullOrEmpty(id)) {
                                table = data.ObjectManager.LoadExistingTable(id);
                                // LoadExistingTable may return null even for a non-empty id; that
                                // case prompts again instead of failing.
                                if (table != null) break;
                                editor.WriteMessage("Selected entity does not belong to table!\n Select new entity:");
                            } else {
                                editor.WriteMessage("Unable to find table for selected Entity!\n Select new entity:");
                            }
                        } else {
                            editor.WriteMessage("\n:");
                            return;
                        }
                    }

                    // Each collected area contributes its attribute; the table decides how to
                    // handle one it already holds.
                    foreach (var attr in attributes)
                        table.AddAttribute(attr.Attribute);

                    tr.Commit();
                }
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Removes one attribute row from a table after the user picks that row's MText inside the
        /// table.
        /// </summary>
        public static void RemoveAreaFromTable(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;

            using (doc.LockDocument()) {
                using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                    TransactionData data = TransactionData.Create(doc, tr);

                    PromptEntityOptions options = new PromptEntityOptions("Flächentext in Tabelle wählen:");
                    options.SetRejectMessage("Not MText Entity");
                    // Restricts the pick to MText; passing true means exact class match only.
                    options.AddAllowedClass(typeof(MText), true);

                    PromptEntityResult result = editor.GetEntity(options);

                    if (result.Status == PromptStatus.OK) {
                        Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                        // GetTableId returns the table id that is linked to the picked entity.
                        string id = Data.Table.GetTableId(data, entity);
                        if (!string.IsNullOrEmpty(id)) {
                            Data.Table table = data.ObjectManager.LoadExistingTable(id);
                            // Maps the picked table text to the ObjectId of the attribute MText it
                            // stands for. ObjectId.Null means the text is part of the table but
                            // not an attribute row. In that case the command ends silently without
                            // a commit.
                            ObjectId objId = table.GetAttributeId(entity as MText);
                            if (objId != ObjectId.Null) {
                                MText txt = tr.GetObject(objId, OpenMode.ForWrite) as MText;
                                // The attribute MText is loaded back to its Area so the table can
                                // be told which attribute to remove.
                                Area area = data.ObjectManager.Load(txt);
                                table.RemoveAttribute(area.Attribute);
                                tr.Commit();
                            }
                        } else {
                            editor.WriteMessage("Unable to find table for selected MText.");
                        }
                    }
                }
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Selects and zooms to a single area and its attribute, starting from that attribute's row
        /// text in a table.
        /// </summary>
        public static void AreaToSelection(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;
            List<ObjectId> selectedObjects = null;

            try {
                using (doc.LockDocument()) {
                    using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        TransactionData data = TransactionData.Create(doc, tr);

                        PromptEntityOptions options = new PromptEntityOptions("Flächentext in Tabelle wählen:");
                        options.SetRejectMessage("Not MText entity");
                        options.AddAllowedClass(typeof(MText), true);
                        
                        PromptEntityResult result = editor.GetEntity(options);

                        if (result.Status == PromptStatus.OK) {
                            Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                            string id = Data.Table.GetTableId(data, entity);
                            if (!string.IsNullOrEmpty(id)) {
                                Data.Table table = data.ObjectManager.LoadExistingTable(id);
                                ObjectId objId = table.GetAttributeId(entity as MText);
                                if (objId != ObjectId.Null) {
                                    MText txt = tr.GetObject(objId, OpenMode.ForWrite) as MText;
                                    var att = data.ObjectManager.Load(txt);
                                    // Combines the area's own entities with its attribute's
                                    // entities, so both the shape and its label end up selected.
                                    var scope = new List<Entity>(att.GetAllEntities());
                                    scope.AddRange(att.Attribute.GetAllEntities().ToArray());

                                    selectedObjects = scope.Select(x => x.ObjectId).ToList();
                                    // Zooms to the collected entities while they are still open in
                                    // the transaction.
                                    editor.ZoomToEntities(scope, 5 );
                                    tr.Commit();
                                }
                            } else {
                                editor.WriteMessage("Unable to find table for selected MText.");
                            }
                        }
                    }

                    // The selection is applied after the transaction is disposed but while the
                    // lock is still held.
                    if (selectedObjects != null) {
                        SelectEntities(selectedObjects);
                    }
                }
            } finally {
                // Runs on every exit, including a cancelled prompt or an exception, so listeners
                // are always notified.
                OnCommandFinished(doc);
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Selects and zooms to every attribute in a table, together with each attribute's area.
        /// </summary>
        public static void AllAreasToSelection(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;
            try {
                List<ObjectId> selectedObjects = null;
                
                using (doc.LockDocument()) {
                    using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        TransactionData data = TransactionData.Create(doc, tr);

                        Data.Table table = null;

                        PromptEntityOptions options = new PromptEntityOptions("Select any entity of table:");
                        options.SetRejectMessage("Not an entity");

                        PromptEntityResult result = editor.GetEntity(options);

                        if (result.Status == PromptStatus.OK) {
                            Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                            string id = Data.Table.GetTableId(data, entity);
                            if (!string.IsNullOrEmpty(id)) {
                                table = data.ObjectManager.LoadExistingTable(id);
                            }
                        } else {
                            // A cancelled prompt reports a missing table and returns. The finally
                            // block still raises CommandFinished, but the trailing "\n:" is not
                            // written on this path.
                            editor.WriteMessage("Unable to find table for selected Entity! \n");
                            return;
                        }

                        if (table != null) {
                            // For each attribute, its own entities are concatenated with the
                            // entities of its area and then flattened into one array. An attribute
                            // with no entities adds nothing.
                            IEnumerable<Entity> entities = table.Attributes.SelectMany(x => x.GetAllEntities().Concat(x.Area.GetAllEntities()).ToArray()).ToArray();
                               

                            // An empty table yields no selection and no zoom, yet the transaction
                            // is still committed.
                            if (entities.Any()) {
                                selectedObjects = entities.Select(x => x.ObjectId).ToList();
                                editor.ZoomToEntities(entities, 5 );
                            }

                            tr.Commit();
                        } else {
                            editor.WriteMessage("Selected entity does not belong to table!");
                        }
                    }
                    if (selectedObjects != null) {
                        SelectEntities(selectedObjects);
                    }
                }
                
            } finally {
                OnCommandFinished(doc);
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Starting from a picked area entity, selects the boundaries of every table that lists the
        /// area's attribute.
        /// </summary>
        public static void AreaTablesToSelection(Document doc) {
            Database db = doc.Database;
            Editor editor = doc.Editor;
            try {
                List<ObjectId> selectedObjects = null;

                using (doc.LockDocument()) {
                    using (Transaction tr = doc.TransactionManager.StartTransaction()) {
                        BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        TransactionData data = TransactionData.Create(doc, tr);

                        Area area = null;

                        PromptEntityOptions options = new PromptEntityOptions("Flächenobjekt wählen:");
                        options.SetRejectMessage("Not an entity");

                        PromptEntityResult result = editor.GetEntity(options);

                        if (result.Status == PromptStatus.OK) {
                            Entity entity = tr.GetObject(result.ObjectId, OpenMode.ForWrite) as Entity;
                            // Load returns null when the picked entity is not recognised as part
                            // of an area, which the check below reports.
                            area = data.ObjectManager.Load(entity);
                        } else {
                            editor.WriteMessage("Canceled! \n");
                            return;
                        }

                        if (area != null) {
                            // One boundary entity is taken from each table that holds this
                            // attribute. An attribute that is in no table gives an empty list.
                            IEnumerable<Entity> entities = area.Attribute.Tables.Select(x => x.Boundary).ToArray();
                               

                            if (entities.Any()) {
                                selectedObjects = entities.Select(x => x.ObjectId).ToList();
                                editor.ZoomToEntities(entities, 5 );
                            }

                            tr.Commit();
                        } else {
                            editor.WriteMessage("Selected entity does is not area or attribute!");
                        }
                    }
                    if (selectedObjects != null) {
                        SelectEntities(selectedObjects);
                    }
                }
                
            } finally {
                OnCommandFinished(doc);
            }

            editor.WriteMessage("\n:");
        }

        /// <summary>
        /// Creates a new area for the given linetype data. The user clicks points, with preview
        /// segments drawn between them, or switches with a keyword to picking an existing 2D or 3D
        /// polyline. A polyline is then built from the points, the area and its attribute are
        /// created, the label is dragged into place, and the prefix dialog is shown.
        /// </summary>
        public static void LinetypeDataSelected(Document doc, SingleLinetypeData data){
            Database db = doc.Database;
            Editor editor = doc.Editor;
            
            // Start point monitoring
            PointMonitor monitor = PointMonitor.Start(editor);
            
            // The finally block stops the point monitor on every exit, including the early return
            // after cancelling.
            try {
                using (doc.LockDocument()) {
                    //Declarations
                    List<Point3d> polylinePoints = new List<Point3d>();
                    // Null means no point has been picked yet. It also controls whether the next
                    // prompt shows a rubber band from a base point.
                    Point3d? lastPoint = null;
                    // Ids of temporary Line entities committed to the drawing only for display.
                    // Every exit path that reaches cleanup erases them.
                    List<ObjectId> previewLines = new List<ObjectId>();
                    bool cancelled = false;
                    // False while points are picked one by one; true while waiting for an existing
                    // polyline to be picked.
                    bool polyline = false;

                    while (true) {
                        // ************** Create Polyline **************** //
                        #region Polyline
                        if (!polyline) {
                            // 1. Get first and consecutive points
                            // If invalid, abort and delete all temporary lines

                            PromptPointOptions po = new PromptPointOptions("Punkt wählen");
                            // Keyword comparisons below lower-case the result, so these must match
                            // in lower case: "polylinie" and "zurück".
                            po.Keywords.Add("Polylinie");
                            po.Keywords.Add("Zurück");
                            // Allows Enter with no input, which returns PromptStatus.None and ends
                            // the point input.
                            po.AllowNone = true;

                            // After the first point, shows a dashed rubber band from the previous
                            // point.
                            if (lastPoint != null) {
                                po.UseBasePoint = true;
                                po.UseDashedLine = true;
                                po.BasePoint = lastPoint.Value;
                            }

                            PromptPointResult pr = editor.GetPoint(po);

                            if (pr.Status == PromptStatus.OK) {
                                // If there are already points, add a line from last point to this
                                if (lastPoint != null) {
                                    // Each preview segment is committed in its own transaction
                                    // right away, so it stays visible during the next prompt.
                                    using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                                        var bt = tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead) as BlockTable;
                                        var btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                                        Line line = new Line();
                                        btr.AppendEntityCurrentLayer(line);
                                        tr.AddNewlyCreatedDBObject(line, true);

                                        line.StartPoint = lastPoint.Value;
                                        line.EndPoint = pr.Value;
                                        line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(data.LinetypeType.PatternColor.ToColor());
                                        
                                        previewLines.Add(line.ObjectId);
                                        
                                        tr.Commit();
                                    }

                                    editor.Regen();
                                }

                                // The point is recorded after its segment is drawn, so there is
                                // always one fewer preview line than points.
                                polylinePoints.Add(pr.Value);
                                lastPoint = pr.Value;
                            } else if (pr.Status == PromptStatus.Keyword) {
                                string keyword = pr.StringResult.ToLower();
                                // Switching to polyline picking discards all clicked points and
                                // erases the preview lines. A later switch back starts from an
                                // empty point list.
                                if (keyword == "polylinie") {
                                    // Switch form point input to entity input (Polyline)
                                    polylinePoints.Clear();
                                    lastPoint = null;

                                    // Delete all temporary lines
                                    using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                                        foreach (var id in previewLines)
                                            tr.GetObject(id, OpenMode.ForWrite).Erase();
                                        tr.Commit();
                                    }

                                    previewLines.Clear();

                                    polyline = true;
                                } else if (keyword == "zurück") {
                                    // Steps back one point. Example: points A, B, C with lines AB
                                    // and BC become A, B, with lastPoint B and BC erased. With
                                    // only one point there is no line, so the list and lastPoint
                                    // are just reset.
                                    if (polylinePoints.Count > 0) {
                                        if (polylinePoints.Count == 1) {
                                            lastPoint = null;
                                            polylinePoints.Clear();
                                        } else {
                                            polylinePoints.RemoveAt(polylinePoints.Count - 1);
                                            lastPoint = polylinePoints[polylinePoints.Count - 1];
                                        }
                                        if (previewLines.Count > 0) {
                                            using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                                                tr.GetObject(previewLines.Last(), OpenMode.ForWrite).Erase();
                                                previewLines.RemoveAt(previewLines.Count - 1);
                                                tr.Commit();
                                            }
                                        }
                                    }

                                    editor.Regen();
                                }
                            } else if (pr.Status == PromptStatus.None) {
                                // Enter finishes the input with the points gathered so far; the
                                // check after cleanup rejects fewer than two.
                                break;
                            } else if (pr.Status == PromptStatus.Cancel) {
                                cancelled = true;
                                break;
                            }
                        }
                        #endregion

                        // ************** Select Polyline 2D **************** //
                        #region Polyline 2D
                        else {
                            // Entity mode accepts lightweight, 2D and 3D polylines, plus a keyword
                            // to return to point picking.
                            PromptEntityOptions entOpt = new PromptEntityOptions("2D oder 3D-Polylinie wählen:");
                            entOpt.Keywords.Add("Punkte");
                            entOpt.AllowNone = true;
                            entOpt.SetRejectMessage("Keine 2D/3D Polylinie gewählt!");
                            entOpt.AddAllowedClass(typeof(Polyline), true);
                            entOpt.AddAllowedClass(typeof(Polyline2d), true);
                            entOpt.AddAllowedClass(typeof(Polyline3d), true);

                            PromptEntityResult res = editor.GetEntity(entOpt);

                            if (res.Status == PromptStatus.OK) {
                                // This transaction only reads and is never committed.
                                using (Transaction tr = db.TransactionManager.StartTransaction()) {
                                    var entity = tr.GetObject(res.ObjectId, OpenMode.ForRead) as Entity;
                                    Polyline p1 = entity as Polyline;
                                    Polyline2d p2d = entity as Polyline2d;
                                    Polyline3d p3d = entity as Polyline3d;

                                    // Only vertex positions are copied; bulge values are not read.
                                    if (p1 != null) {
                                        Point3d first = new Point3d();
                                        for (int i = 0; i < p1.NumberOfVertices; i++) {
                                            Point3d p3 = p1.GetPoint3dAt(i);
                                            if (i == 0) first = p3;
                                            polylinePoints.Add(p3);
                                        }

                                        // A closed polyline gets its first point appended again,
                                        // so a closed four-vertex rectangle yields five points and
                                        // an explicitly closed ring.
                                        if (p1.Closed) polylinePoints.Add(first);
                                    }

                                    if (p2d != null) {
                                        Point3d first = new Point3d();
                                        bool valid = false;
                                        foreach (ObjectId vertex in p2d) {
                                            Vertex2d v = tr.GetObject(vertex, OpenMode.ForRead) as Vertex2d;
                                            // Vertex Z is dropped here, and also for 3D polylines
                                            // below.
                                            Point3d p = new Point3d(v.Position.X, v.Position.Y, 0.0);
                                            if (!valid) {
                                                valid = true;
                                                first = p;
                                            }
                                            polylinePoints.Add(p);
                                        }

                                        if (p2d.Closed) polylinePoints.Add(first);
                                    }

                                    if (p3d != null) {
                                        Point3d first = new Point3d();
                                        bool valid = false;
                                        foreach (ObjectId vertex in p3d) {
                                            PolylineVertex3d v = tr.GetObject(vertex, OpenMode.ForRead) as PolylineVertex3d;
                                            Point3d p = new Point3d(v.Position.X, v.Position.Y, 0.0);
                                            if (!valid) {
                                                valid = true;
                                                first = p;
                                            }
                                            polylinePoints.Add(p);
                                        }

                                        if (p3d.Closed) polylinePoints.Add(first);
                                        
                                    }
                                }
                                // After any successful pick the loop ends, even if the entity
                                // matched none of the three casts and added no points.
                                break;
                            } else if (res.Status == PromptStatus.Keyword) {
                                // Returns to point picking with an empty point list.
                                if (res.StringResult.ToLower() == "punkte") {
                                    // Switch from entity input (Polyline) back to point input
                                    polylinePoints.Clear();
                                    polyline = false;
                                }
                            } else if (res.Status == PromptStatus.None) {
                                break;
                            } else if (res.Status == PromptStatus.Cancel) {
                                cancelled = true;
                                break;
                            }
                        }
                        #endregion
                    }

                    // ************** Cleanup ***************
                    #region Cleanup
                    using (var tr =doc.Database.TransactionManager.StartTransaction()) {
                        // Erases all remaining preview lines, whether the input was finished,
                        // cancelled or switched to polyline picking.
                        foreach (ObjectId id in previewLines) {
                            DBObject ent = tr.GetObject(id, OpenMode.ForWrite);
                            ent.Erase();
                        }
                        tr.Commit();
                    }
                    // A result with fewer than two points is treated like a cancel. Examples are a
                    // single click or a polyline with one vertex.
                    if (polylinePoints.Count < 2) {
                        editor.WriteMessage("Minimum 2 Verteces sind erforderlich!");
                        cancelled = true;
                    }
                    
                    // Returning here goes through the finally block, so the monitor is stopped but
                    // the trailing "\n:" is not written.
                    if (cancelled) {
                        return;
                    }
                    #endregion

                    // ************** Create TABLE ****************
                    Point3d initialPosition = monitor.CurrentPoint;
                    // Carries the new polyline's ObjectId between the separate transactions below,
                    // where it is reopened and reloaded as an Area.
                    ObjectId lineId;
                    #region Create Table
                    using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                        var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                        var btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        TransactionData tdata = TransactionData.Create(doc, tr);
                        
                        // Create Polyline according to points
                        Polyline pl = new Polyline();
                        btr.AppendEntityCurrentLayer(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);

                        lineId = pl.ObjectId;

                        pl.Color = Autodesk.AutoCAD.Colors.Color.FromColor(data.LinetypeType.PatternColor.ToColor());
                        // Vertices are added as 2D points at the running index, with zero bulge
                        // and zero widths, so the new polyline has straight segments only.
                        int ctr = 0;
                        foreach (Point3d pt in polylinePoints) {
                            pl.AddVertexAt(ctr++, new Point2d(pt.X, pt.Y), 0, 0, 0);
                        }
                        
                        // ObjectManager builds the area and its attribute from the polyline and
                        // the selected linetype data.
                        Area area = tdata.ObjectManager.CreateNew(pl, data);
                        
                        // Places the attribute at the cursor position tracked by the monitor.
                        area.Attribute.Refresh(initialPosition);

                        // Committed so the next transactions can reopen the polyline and reload
                        // its area by id.
                        tr.Commit();
                    }
                    #endregion
                    
                    // ******************* DRAG ***************
                    #region Drag Jigger
                    using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                        TransactionData tdata = TransactionData.Create(doc, tr);
                        Polyline pl = tr.GetObject(lineId, OpenMode.ForRead) as Polyline;
                        // The Area is reloaded from the polyline rather than kept from the earlier
                        // transaction, whose objects are no longer open.
                        Area area = tdata.ObjectManager.Load(pl);
                        var floats = area.Attribute;
                        // Reads the cursor again, since it may have moved while the area was being
                        // created.
                        initialPosition = monitor.CurrentPoint;
                        floats.Refresh(initialPosition);
                        // Only the attribute's text and boundary move with the jig; the area
                        // polyline stays where it was drawn.
                        var entities = new List<Entity>() { floats.Text, floats.Boundary };

                        EntityJigger jigger = new EntityJigger(entities, initialPosition, editor.CurrentUserCoordinateSystem);

                        PromptResult result = editor.Drag(jigger);
                        // Committed whatever the drag result is; the polyline and area were
                        // already committed above.
                        tr.Commit();
                    }
                    #endregion

                    // ***************** Dialog *****************
                    #region Dialog
                    using (var tr = doc.Database.TransactionManager.StartTransaction()) {
                        TransactionData tdata = TransactionData.Create(doc, tr);
                        Polyline pl = tr.GetObject(lineId, OpenMode.ForRead) as Polyline;
                        Area area = tdata.ObjectManager.Load(pl);
                        Data.Attribute table = area.Attribute;
                        // The dialog receives the attribute of the new area; committing afterwards
                        // keeps any changes made through it.
                        PrefixDialogView.ShowDialog(table);

                        tr.Commit();
                    }
                    #endregion
                }
            } finally {
                // Stops cursor tracking on every exit, including exceptions.
                monitor.Finish();
            }

            editor.WriteMessage("\n:");
        }
    }
}
