/*
 * Two editor commands let the user pick a lightweight, 2D or 3D polyline and then a point, and
 * either add a vertex at that point or delete the vertex nearest to it. Both follow the same path.
 * They prompt for an entity limited to the three polyline classes and then for a point. They open
 * the entity for write in one transaction, find the curve parameter of the closest point on it,
 * and branch on the concrete type. Cancelling either prompt ends the command before any
 * transaction is started.
 */
namespace CadPlugin.Commands
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using Autodesk.AutoCAD.Geometry;
    using System;

    internal class PolylineVertex
    {
        /// <summary>
        /// Adds the picked point as a new vertex inside the segment it lies closest to. The integer
        /// part of the curve parameter is the segment index, so the new vertex follows that
        /// segment's start vertex. Example: a parameter of 2.4 projects onto the segment from
        /// vertex 2 to vertex 3, and the new vertex lands between them. The picked point itself,
        /// not its projection onto the polyline, becomes the vertex position.
        /// </summary>
        public static void Insert(Document doc)
        {
            Database database = doc.Database;
            Editor editor = doc.Editor;
            PromptEntityOptions options = new PromptEntityOptions("2D- oder 3D-Polylinie wählen");
            options.SetRejectMessage("Keine 2D/3D Polylinie gewählt!");
            // Passing true for each class also admits derived classes; with the reject message
            // set, GetEntity refuses any other entity and asks again.
            options.AddAllowedClass(typeof(Polyline), true);
            options.AddAllowedClass(typeof(Polyline2d), true);
            options.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult entity = editor.GetEntity(options);
            if (entity.Status == PromptStatus.OK)
            {
                PromptPointOptions options2 = new PromptPointOptions("Punkt wählen:");
                PromptPointResult point = editor.GetPoint(options2);
                if (point.Status == PromptStatus.OK)
                {
                    Point3d value = point.Value;
                    using (Transaction transaction = database.TransactionManager.StartTransaction())
                    {
                        BlockTable table = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord record = transaction.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        // The entity is opened for write because a vertex is added to it; because
                        // of the prompt filter, exactly one of the three casts below succeeds.
                        DBObject obj2 = transaction.GetObject(entity.ObjectId, OpenMode.ForWrite);
                        Polyline polyline = obj2 as Polyline;
                        Polyline2d polyline2d = obj2 as Polyline2d;
                        Polyline3d polyline3d = obj2 as Polyline3d;
                        if (polyline != null)
                        {
                            // With extend set to false the projection stays on the polyline
                            // itself, so the parameter lies between the start and end parameter.
                            Point3d? nullable = polyline.GetClosestPointTo(point.Value, false);
                            double parameterAtPoint = polyline.GetParameterAtPoint(nullable.Value);
                            // Index parameter + 1 inserts directly after the segment's start
                            // vertex; the new vertex gets zero bulge and zero start and end width,
                            // so the segment leaving it is straight.
                            polyline.AddVertexAt(((int)parameterAtPoint) + 1, new Point2d(value.X, value.Y), 0.0, 0.0, 0.0);
                        }
                        else if (polyline2d != null)
                        {
                            Point3d? nullable2 = polyline2d.GetClosestPointTo(point.Value, false);
                            double num2 = polyline2d.GetParameterAtPoint(nullable2.Value);
                            // The new vertex takes the picked point; the loop counts vertex ids
                            // from zero to find the vertex whose index equals the truncated
                            // parameter.
                            using (Vertex2d vertex2d = new Vertex2d())
                            {
                                vertex2d.Position = value;
                                int num3 = 0;
                                foreach (ObjectId id in polyline2d)
                                {
                                    if (((int)num2) == num3)
                                    {
                                        Vertex2d d = transaction.GetObject(id, OpenMode.ForWrite) as Vertex2d;
                                        // InsertVertexAt places the new vertex directly after d,
                                        // inside segment (int)num2; the break ensures a single
                                        // vertex is added.
                                        polyline2d.InsertVertexAt(d, vertex2d);
                                        break;
                                    }
                                    num3++;
                                }
                            }
                        }
                        else if (polyline3d != null)
                        {
                            Point3d? nullable3 = polyline3d.GetClosestPointTo(point.Value, false);
                            double num4 = polyline3d.GetParameterAtPoint(nullable3.Value);
                            // Same walk as the 2D branch, but the vertex is built from the full 3D
                            // picked point, so its Z value is kept.
                            using (PolylineVertex3d vertex3d = new PolylineVertex3d(value))
                            {
                                int num5 = 0;
                                foreach (ObjectId id2 in polyline3d)
                                {
                                    if (((int)num4) == num5)
                                    {
                                        PolylineVertex3d vertexd2 = transaction.GetObject(id2, OpenMode.ForRead) as PolylineVertex3d;
                                        polyline3d.InsertVertexAt(vertexd2, vertex3d);
                                        break;
                                    }
                                    num5++;
                                }
                            }
                        }
                        // Committing makes the added vertex permanent; disposing the transaction
                        // without it would roll the edit back.
                        transaction.Commit();
                    }

                }
            }
        }

        /// <summary>
        /// Deletes the vertex closest, by curve parameter, to the picked point. The parameter of
        /// the projection is rounded to the nearer segment end and reduced modulo the vertex count,
        /// so a closed polyline's closing segment wraps to vertex 0. Unlike Insert, the 2D and 3D
        /// branches erase the vertex object itself, and the pickfirst set is cleared after the
        /// transaction closes.
        /// </summary>
        public static void Remove(Document doc)
        {
            Database database = doc.Database;
            Editor editor = doc.Editor;
            PromptEntityOptions options = new PromptEntityOptions("2D- oder 3D-Polylinie wählen");
            options.SetRejectMessage("Keine 2D / 3D Polylinie gewählt!");
            options.AddAllowedClass(typeof(Polyline), true);
            options.AddAllowedClass(typeof(Polyline2d), true);
            options.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult entity = editor.GetEntity(options);
            if (entity.Status == PromptStatus.OK)
            {
                PromptPointOptions options2 = new PromptPointOptions("Punkt wählen:");
                PromptPointResult point = editor.GetPoint(options2);
                if (point.Status == PromptStatus.OK)
                {
                    Point3d value = point.Value;
                    using (Transaction transaction = database.TransactionManager.StartTransaction())
                    {
                        BlockTable table = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                        BlockTableRecord record = transaction.GetObject(table[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                        DBObject obj2 = transaction.GetObject(entity.ObjectId, OpenMode.ForWrite);
                        Polyline polyline = obj2 as Polyline;
                        Polyline2d polyline2d = obj2 as Polyline2d;
                        Polyline3d polyline3d = obj2 as Polyline3d;
                        if (polyline != null)
                        {
                            Point3d? nullable = polyline.GetClosestPointTo(point.Value, false);
                            double parameterAtPoint = polyline.GetParameterAtPoint(nullable.Value);
                            // This rounds the parameter, so it picks the nearer end of the
                            // segment. Example: 2.4 removes vertex 2 and 2.6 removes vertex 3
                            // (on a closed polyline's last segment the end is vertex 0).
                            polyline.RemoveVertexAt((int)Math.Round(parameterAtPoint) % polyline.NumberOfVertices);
                        }
                        else if (polyline2d != null)
                        {
                            Point3d? nullable2 = polyline2d.GetClosestPointTo(point.Value, false);
                            double num2 = polyline2d.GetParameterAtPoint(nullable2.Value);
                            using (Vertex2d vertex2d = new Vertex2d())
                            {
                                vertex2d.Position = value;
                                int num3 = 0;
                                // Counting ids from zero gives each vertex its index. The modulus
                                // equals the vertex count in both cases: an open polyline with 4
                                // vertices has EndParam 3, plus 1 gives 4; a closed one with 4
                                // vertices has EndParam 4, plus 0. Example: closed, parameter 3.7
                                // rounds to 4, and 4 % 4 selects vertex 0.
                                foreach (ObjectId id in polyline2d)
                                {
                                    // As in the lightweight branch, the nearer end of the picked
                                    // segment is erased. Example: 2.6 erases vertex 3.
                                    if (((int)Math.Round(num2)) % ((int)polyline2d.EndParam + (polyline2d.Closed ? 0 : 1)) == num3)
                                    {
                                        Vertex2d d = transaction.GetObject(id, OpenMode.ForWrite) as Vertex2d;
                                        // Erasing the vertex removes it from the polyline;
                                        // RecordGraphicsModified then flags the polyline so its
                                        // display is regenerated.
                                        d.Erase();
                                        polyline2d.RecordGraphicsModified(true);
                                        break;
                                    }
                                    num3++;
                                }
                            }
                        }
                        else if (polyline3d != null)
                        {
                            Point3d? nullable3 = polyline3d.GetClosestPointTo(point.Value, false);
                            double num4 = polyline3d.GetParameterAtPoint(nullable3.Value);
                            int num5 = 0;
                            foreach (ObjectId id2 in polyline3d)
                            {
                                // Same index rule as the 2D branch: an open polyline with 5
                                // vertices has EndParam 4 and modulus 5, so parameter 4.0 erases
                                // vertex 4.
                                if (((int)Math.Round(num4)) % ((int)polyline3d.EndParam + (polyline3d.Closed ? 0 : 1)) == num5)
                                {
                                    PolylineVertex3d d2 = transaction.GetObject(id2, OpenMode.ForWrite) as PolylineVertex3d;
                                    d2.Erase();
                                    polyline3d.RecordGraphicsModified(true);
                                    break;
                                }
                                num5++;
                            }
                        }
                        // Commit makes the erase permanent; the pickfirst reset below runs only
                        // after the transaction is closed.
                        transaction.Commit();
                    }
                    editor.SetImpliedSelection(new ObjectId[0]);		// Reset Preselection of Selection Set
                }
            }
        }
    }
}
