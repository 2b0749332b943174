/*
 * Joins selected lines and polylines into 3D polylines. Invoke collects the selection, asks
 * whether to erase the source objects and which layer to use, then wraps each curve in a
 * VerticesHandler inside a read transaction. run groups those handlers into chains: a handler is
 * attached to the current one when it reports a connection at the current one's start or end
 * point. run returns one handler per chain. A second transaction writes one Polyline3d per
 * returned handler from its Points, drops near-duplicate consecutive points, and optionally erases
 * the sources before a single commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BlocksAttributes;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Commands
{
    class Pedit3d
    {
        /// <summary>
        /// The prompts run in a fixed order: selection, erase choice, then layer name. Cancelling
        /// any of them returns before anything is written to the drawing.
        /// </summary>
        public static void Invoke()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;
            Database db = doc.Database;
            List<ObjectId> lines = selectObjects(doc);
            if (lines == null)
                return;

            string yes = "Ja";
            string no = "Nein";
            PromptKeywordOptions pko = new PromptKeywordOptions("Löschen des Ausgangs-Objekt: ");
            pko.Keywords.Add(yes);
            pko.Keywords.Add(no);
            pko.AllowNone = false;
            pko.AllowArbitraryInput = false;
            var dialoog = ed.GetKeywords(pko);

            bool deleteExistingObjects = false;
            if (dialoog.Status != PromptStatus.OK)
                return;
            // The answer is compared with the literal "Ja", so "Nein" or any other result leaves
            // deleteExistingObjects false.
            if (dialoog.StringResult == "Ja")
            {
                deleteExistingObjects = true;
            }
            else
            {
                deleteExistingObjects = false;
            }
            string layerName = null;
            PromptStringOptions pso = new PromptStringOptions("Layernamen definieren oder <Keine Angabe für Aktuellen Layer>:");
            var dialoog2 = ed.GetString(pso);
            if (dialoog2.Status != PromptStatus.OK)
                return;
            // An empty or whitespace-only entry leaves layerName null, so the new polylines keep
            // the layer set by SetDatabaseDefaults.
            if (dialoog2.StringResult.Trim() != "")
                layerName = dialoog2.StringResult.Trim();

            List<VerticesHandler> lHandler = new List<VerticesHandler>();
            // This transaction only reads curves, unless a layer is added. Commit is reached only
            // when a new layer is created; otherwise the transaction ends at disposal with nothing
            // changed.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modSpace = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                foreach (ObjectId entityId in lines)
                {
                    Curve entity = trans.GetObject(entityId, OpenMode.ForRead) as Curve;
                    lHandler.Add(new VerticesHandler(entity));
                }
                if (layerName != null)
                {
                    LayerTable layerTable = trans.GetObject(db.LayerTableId, OpenMode.ForWrite) as LayerTable;
                    if (!layerTable.Has(layerName))
                    {

                        LayerTableRecord layer = new LayerTableRecord();
                        layer.Name = layerName;
                        layerTable.Add(layer);
                        // The new layer is registered with the transaction so that it is stored
                        // when the transaction commits.
                        trans.AddNewlyCreatedDBObject(layer, true);
                        trans.Commit();
                    }
                }

            }
            // Chaining works on the handlers alone, outside any transaction.
            List<VerticesHandler> orderedEntities = run(lHandler);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modSpace = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                foreach (VerticesHandler lH in orderedEntities)
                {
                    Polyline3d p = new Polyline3d();
                    p.SetDatabaseDefaults();
                    if (layerName != null)
                        p.Layer = layerName;
                    // The polyline is made database-resident before any vertex is appended to it.
                    modSpace.AppendEntity(p);
                    trans.AddNewlyCreatedDBObject(p, true);

                    Point3d? previousPoint = null;
                    //an iterator for points
                    foreach (Point3d point in lH.Points)
                    {
                        if (previousPoint != null)
                        {
                            //Check for a duplicate. There could be duplicates within chain of 
                            //many dependent lines but there shoud not be series of points separated
                            // by very small length. 
                            if (((Point3d)previousPoint).GetVectorTo(point).Length < 0.0001)
                            {
                                continue;
                            }
                        }
                        PolylineVertex3d v = new PolylineVertex3d(point);
                        p.AppendVertex(v);
                        v.Dispose();
                        previousPoint = point;
                    }
                }
                // The sources are erased in the same transaction that creates the polylines, so
                // both take effect together on the one Commit.
                if (deleteExistingObjects)
                {
                    foreach (ObjectId entityId in lines)
                    {
                        DBObject entity = trans.GetObject(entityId, OpenMode.ForWrite);
                        entity.Erase(true);
                    }
                }
                trans.Commit();
            }
            ed.WriteMessage("Erstellt: " + orderedEntities.Count.ToString() + " 3d Polylinie(n)." + ((deleteExistingObjects) ? " Gelöscht: " + lines.Count.ToString() + " entities\n" : ""));

        }

        /// <summary>
        /// Returns the ids of the picked entities, or null when the selection is cancelled or
        /// fails; Invoke stops on null.
        /// </summary>
        static List<ObjectId> selectObjects(Document doc)
        {

            doc.Editor.WriteMessage("Linie, Polylinie oder 3D-Polylinie wählen:\n");

            PromptSelectionOptions pso = new PromptSelectionOptions();
            pso.AllowDuplicates = false;
            pso.MessageForAdding = "Objekte wählen: ";
            // The <or ... or> pair lets an entity pass if its type is LINE or matches the wildcard
            // *POLYLINE*, which is any type name containing POLYLINE.
            TypedValue[] acTypValAr = new TypedValue[]{
                       new TypedValue((int)DxfCode.Operator, "<or"),
                       new TypedValue((int)DxfCode.Start, "LINE"), //Entity Type
                       new TypedValue((int)DxfCode.Start, "*POLYLINE*"),
                       new TypedValue((int)DxfCode.Operator, "or>")};

            SelectionFilter acSelFtr = new SelectionFilter(acTypValAr);

            PromptSelectionResult acPmtSelRes =
            doc.Editor.GetSelection(pso, acSelFtr);


            if (acPmtSelRes.Status == PromptStatus.OK)
            {
                doc.Editor.WriteMessage("Objekte im Satz: " + acPmtSelRes.Value.Count.ToString() + "\n");
                List<ObjectId> selected = new List<ObjectId>();
                ObjectId[] selObjects = acPmtSelRes.Value.GetObjectIds();
                selected.AddRange(selObjects);
                return selected;
            }
            else
                return null;
        }

        /// <summary>
        /// current is the chain being built, mark is its index, and i scans the later entries. An
        /// entry attached to current is set to null, so no later scan or chain picks it up again. A
        /// list of one handler is returned as its own chain. Example with A, B, C where only C
        /// touches A: i = 1 and 2 test B and C, C is attached and nulled. At the end of the scan A
        /// is added if Completed, and mark moves on to B, the next non-null entry.
        /// </summary>
        private static List<VerticesHandler> run(List<VerticesHandler> vertices)
        {

            List<VerticesHandler> result = new List<VerticesHandler>();

            //Algorimus ausschliesslich für offene Polylinien (kein bogen möglich)

            VerticesHandler[] aEntities = vertices.ToArray();
            VerticesHandler current = aEntities[0];
            if (vertices.Count == 1)
                result.Add(current);
            current.IterationStart();
            int mark = 0;
            int counts = aEntities.Length;
            for (int i = 1; i < counts; i++)
            {
                VerticesHandler test = aEntities[i];
                // Skips entries already consumed by a chain. If the run of nulls reaches the end,
                // test stays null and only the end-of-scan handling below runs.
                while (test == null)
                {
                    i++;
                    if (i == counts)
                    {
                        break;
                    }
                    test = aEntities[i];
                }
                if (test != null)
                {


                    // Both ends are tested, so one entry can be passed to both AddPrevious and
                    // AddNext.
                    bool connectionAtStart = current.IsPreviousToStartPoint(test);
                    bool connectionAtEnd = current.IsNextToEndPoint(test);

                    if (connectionAtStart)
                        current.AddPrevious(test);

                    if (connectionAtEnd)
                        current.AddNext(test);

                    if (connectionAtStart || connectionAtEnd)
                    {
                        aEntities[i] = null;
                    }

                }
                // Runs once the scan has reached the last entry.
                bool gotoNextPilar = false;
                if (i + 1 >= counts)
                {
                    current.IterationEnd();
                    // When Completed is false, current is started again and i is reset to mark, so
                    // the remaining entries are scanned against it once more.
                    if (current.Completed)
                    {
                        result.Add(current);
                        // Advances mark to the next entry not yet consumed. If none remains,
                        // gotoNextPilar ends the outer loop.
                        while (true)
                        {
                            if (mark + 1 >= counts)
                            {
                                gotoNextPilar = true;
                                break;
                            }
                            current = aEntities[mark = mark + 1];
                            if (current != null)
                            {
                                break;
                            }
                        }
                        if (gotoNextPilar)
                            break;
                    }
                    current.IterationStart();
                    // The for loop increments i, so the next scan starts at mark + 1, just after
                    // the new current.
                    i = mark;
                    // When no entry follows current, there is nothing to scan, so current is ended
                    // and added to the result directly.
                    if (i + 1 >= counts)
                    {
                        current.IterationEnd();
                        result.Add(current);
                    }
                }

            }
            return result;
        }

    }
}
