/*
 * Runs an interactive loop that turns selected texts, multiline texts and block references to the
 * direction of a picked line or polyline segment. Each round first takes one text or block, then
 * further ones until a Line, Polyline or Polyline3d is picked. Every selected entity is then
 * rotated about its own insertion point so that its rotation equals the segment's angle, and that
 * change is committed. An optional keyword prompt then rotates the whole set by 45, 90, 180 or 270
 * degrees. The loop only ends when a prompt returns a status other than OK (or, for the keyword
 * prompt, other than None).
 */
using System.Collections.Generic;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

namespace CadPlugin.Commands
{
    class Align
    {
        /// <summary>
        /// Each pass of the outer loop is one complete align round, so the selection list is
        /// rebuilt every time.
        /// </summary>
        public static void Invoke(Document document)
        {
            Editor ed = document.Editor;
            Database db = document.Database;

            while (true)
            {
                List<ObjectId> selectedObjectIds = new List<ObjectId>();

                selectedObjectIds.Clear();

                PromptEntityResult selectEntResult = ed.GetEntity("Wähle Text oder Block!");
                // Re-prompts until a text, MText or block reference is picked; the break leaves
                // the loop with status OK and exactly one id in the list.
                while (selectEntResult.Status == PromptStatus.OK)
                {
                    // The transaction is only used for reading and is disposed without a commit.
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        ObjectId id = selectEntResult.ObjectId;

                        DBObject obj = tr.GetObject(id, OpenMode.ForRead);

                        if (obj is MText || obj is DBText || obj is BlockReference)
                        {
                            selectedObjectIds.Add(id);
                            break;
                        }
                        else
                        {
                            selectEntResult = ed.GetEntity("Gewähltes Objekt ist kein Text oder Block");
                        }
                    }
                }
                // Reached either through the break (status OK) or because the user cancelled or
                // gave no entity, which ends the whole command.
                if (selectEntResult.Status != PromptStatus.OK)
                {
                    return;
                }

                // Assigned only where the loop breaks; every other exit returns, so both values
                // are set once the loop ends.
                ObjectId axObjId;
                Point3d axPoint;
                while (true)
                {
                    // Every further text or block picked is appended, and picking a line-like
                    // object ends the selection.
                    selectEntResult = ed.GetEntity("Nächsten Text oder Linie wählen:");
                    if (selectEntResult.Status == PromptStatus.OK)
                    {
                        using (Transaction tr = db.TransactionManager.StartTransaction())
                        {
                            DBObject obj = tr.GetObject(selectEntResult.ObjectId, OpenMode.ForRead);
                            DBObject obj2 = tr.GetObject(selectEntResult.ObjectId, OpenMode.ForRead);

                            var lineOrPolyline2D = obj2 as Line;
                            var lineOrPolyline = obj2 as Polyline;
                            var lineOrPolyline3D = obj2 as Polyline3d;
                            if (obj is MText || obj is DBText || obj2 is BlockReference)
                            {
                                selectedObjectIds.Add(selectEntResult.ObjectId);
                            }
                            else if (lineOrPolyline2D != null || lineOrPolyline != null || lineOrPolyline3D != null)
                            {
                                // The picked point is kept so that the segment under the cursor
                                // can be found on a polyline.
                                axObjId = selectEntResult.ObjectId;
                                axPoint = selectEntResult.PickedPoint;
                                break;
                            }
                            else
                            {
                                // Any other object only produces a message, and the prompt repeats
                                // without changing the list.
                                ed.WriteMessage("Gewähltes Objekt ist kein Text oder Linie!");
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // First step: align every selected entity to the axis angle and commit, so this
                // result persists even if the later keyword prompt is cancelled.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable blockTbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord modelSpace = tr.GetObject(blockTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    DBObject obj = tr.GetObject(axObjId, OpenMode.ForRead);

                    Line line = obj as Line;
                    double alpha = 0;
                    if (line != null)
                    {
                        // Line.Angle is the direction from start to end point, measured in the XY
                        // plane from the X axis.
                        alpha = line.Angle;
                    }
                    else
                    {
                        var curve = obj as Curve;
                        if (curve != null)
                        {
                            // On a Polyline, vertex i sits at parameter i. Truncating the
                            // parameter of the closest point gives the segment start, and clamping
                            // to EndParam - 1 keeps a pick on the last vertex on the last segment.
                            // Example: with EndParam 4, a parameter of 2.6 gives segment 2→3, and
                            // 4.0 gives segment 3→4.
                            var param = curve.GetParameterAtPoint(curve.GetClosestPointTo(axPoint, false));
                            var index = (int)System.Math.Min(param, curve.EndParam - 1);
                            var startPoint = curve.GetPointAtParameter(index);
                            var endPoint = curve.GetPointAtParameter(index + 1);
                            // Z is dropped so the angle is measured in the XY plane, which also
                            // flattens Polyline3d segments. A curved segment is reduced to the
                            // chord between its two vertices.
                            startPoint = new Point3d(startPoint.X, startPoint.Y, 0);
                            endPoint = new Point3d(endPoint.X, endPoint.Y, 0);
                            // A temporary Line, never added to the database, is built only to read
                            // its Angle and is then disposed.
                            using (Line l = new Line(startPoint, endPoint))
                            {
                                alpha = l.Angle;
                            }
                        }
                    }

                    foreach (ObjectId objId in selectedObjectIds)
                    {
                        DBObject aObj = tr.GetObject(objId, OpenMode.ForWrite);

                        MText mText = aObj as MText;
                        DBText dbText = aObj as DBText;
                        BlockReference blockReference = aObj as BlockReference;

                        Entity ent = null;
                        double rotation = 0;
                        Point3d position;

                        if (mText != null)
                        {
                            rotation = mText.Rotation;
                            position = mText.Location;
                            ent = mText;
                        }
                        else if (dbText != null)
                        {
                            rotation = dbText.Rotation;
                            position = dbText.Position;
                            ent = dbText;
                        }
                        else if (blockReference != null)
                        {
                            rotation = blockReference.Rotation;
                            position = blockReference.Position;
                            ent = blockReference;
                        }
                        else
                        {
                            throw new System.NotImplementedException("Object can't be rotated. SHOULD NEVER GET HERE.");
                        }

                        // Rotates about the world Z axis through the insertion point by the
                        // difference between the target and current rotation. Example: alpha 0.5
                        // rad and rotation 0.2 rad give a rotation of 0.3 rad, leaving the entity
                        // at 0.5.
                        Matrix3d ucs = Matrix3d.Rotation(alpha - rotation, new Vector3d(0, 0, 1), position);

                        ent.TransformBy(ucs);
                    }
                    tr.Commit();
                }

                // Second step: an optional extra rotation of the already aligned set.
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable blockTbl = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord modelSpace = tr.GetObject(blockTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    Line line = tr.GetObject(axObjId, OpenMode.ForRead) as Line;

                    PromptKeywordOptions alignmentAngleOption = new PromptKeywordOptions("Eingabe von [45, 90, 180, 270] zur ° Drehung. ENTER für Weiter or ESCAPE for Cancel!");
                    alignmentAngleOption.Keywords.Add("45");
                    alignmentAngleOption.Keywords.Add("90");
                    alignmentAngleOption.Keywords.Add("180");
                    alignmentAngleOption.Keywords.Add("270");
                    // AllowNone lets Enter return status None, which skips the extra rotation.
                    alignmentAngleOption.AllowNone = true;
                    alignmentAngleOption.AllowArbitraryInput = false;

                    PromptResult promptResult = ed.GetKeywords(alignmentAngleOption);
                    if (promptResult.Status == PromptStatus.OK)
                    {
                        // Keywords are told apart by their first character; an empty result maps
                        // to 'a', which matches none of them.
                        var command = promptResult.StringResult.Length > 0 ? promptResult.StringResult[0] : 'a';

                        if (command == '4' || command == '9' || command == '1' || command == '2')
                        {
                            foreach (ObjectId objId in selectedObjectIds)
                            {
                                DBObject aObj = tr.GetObject(objId, OpenMode.ForWrite);

                                MText mText = aObj as MText;
                                DBText dbText = aObj as DBText;
                                BlockReference blockReference = aObj as BlockReference;

                                Entity ent = null;
                                Point3d position;

                                if (mText != null)
                                {
                                    position = mText.Location;
                                    ent = mText;
                                }
                                else if (dbText != null)
                                {
                                    position = dbText.Position;
                                    ent = dbText;
                                }
                                else if (blockReference != null)
                                {
                                    position = blockReference.Position;
                                    ent = blockReference;
                                }
                                else
                                {
                                    throw new System.NotImplementedException("Object can't be rotated. SHOULD NEVER GET HERE.");
                                }

                                // PI is the default and serves the '1' (180) case. '4' gives PI/4,
                                // '9' gives PI/2 and '2' gives 3·PI/2.
                                double cAngle = System.Math.PI;
                                if (command == '4')
                                {
                                    cAngle = System.Math.PI / 4;
                                }
                                else if (command == '9')
                                {
                                    cAngle = System.Math.PI / 2;
                                }
                                else if (command == '2')
                                {
                                    cAngle = System.Math.PI * 3 / 2;
                                }

                                // This rotation is relative to the current orientation, about the
                                // same insertion point as the first step.
                                Matrix3d ucs = Matrix3d.Rotation(cAngle, new Vector3d(0, 0, 1), position);
                                ent.TransformBy(ucs);
                            }
                        }
                    }
                    else if (promptResult.Status != PromptStatus.None)
                    {
                        // Cancel leaves without committing, so only this step's changes are
                        // discarded, while the first step's alignment stays.
                        return;
                    }
                    // After the commit the outer loop starts a new round with a fresh selection.
                    tr.Commit();
                }
            }
        }
    }
}
