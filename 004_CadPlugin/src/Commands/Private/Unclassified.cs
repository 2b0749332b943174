/*
 * Static command bodies that edit the active drawing through AutoCAD transactions. BlockRotate and
 * TextRotate run the same round: pick one block or text, pick more until a line or polyline is
 * picked, take the direction of that line or of the picked polyline segment as the target angle,
 * rotate every collected object about its own insertion point to that angle, then offer a 180°
 * flip. Rounds repeat until a prompt is cancelled. Selections are kept as ObjectIds and reopened
 * in each later transaction, so each step commits or aborts on its own. The other methods draw a
 * sample line, reset one block's rotation, or inspect one MText.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace CadPlugin.Commands.Private
{
    class Unclassified
    {
        /// <summary>
        /// Forwards to MyPlugin.LoadCui and does nothing else.
        /// </summary>
        public static void LoadCUI()
        {
            MyPlugin.LoadCui();
        }
        
        /// <summary>
        /// Draws one line from (0,0,0) to (10,10,10) in model space, using the linetype id the
        /// helper returns for DASHEDDOT.
        /// </summary>
        public static void tr()
        {
            // Get the current document and database
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = acDoc.Database;

            // Start a transaction
            using (Transaction acTrans = Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                // Open the Block table for write
                BlockTable acBlkTbl;
                acBlkTbl = (BlockTable)acTrans.GetObject(acCurDb.BlockTableId,
                                                OpenMode.ForWrite);

                // Open the Block table record Model space for write
                BlockTableRecord acBlkTblRec;
                acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                OpenMode.ForWrite);



                Line acLine = new Line(new Autodesk.AutoCAD.Geometry.Point3d(0, 0, 0), new Autodesk.AutoCAD.Geometry.Point3d(10, 10, 10));

                ObjectId ltId = CadPlugin.Common.CADLineTypeHelper.GetLineTypeId(acCurDb, "DASHEDDOT");
                acLine.LinetypeId = ltId;


                // AppendEntity adds the line to model space, and AddNewlyCreatedDBObject registers
                // it with the transaction. The line is then saved by the commit, or discarded if
                // the transaction is disposed uncommitted.
                acBlkTblRec.AppendEntity(acLine);
                acTrans.AddNewlyCreatedDBObject(acLine, true);

                // Without Commit, disposing the transaction at the end of the using block would
                // undo the new line.
                acTrans.Commit();
            }

        }

        /// <summary>
        /// Asks for a block until one is picked. It then rotates that block about its insertion
        /// point by minus its current rotation, so a block lying in the XY plane ends at rotation
        /// 0. Picking a non-block prompts again, and cancelling ends the loop.
        /// </summary>
        public static void test()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            //Selektion von Blöcken
            ObjectId id;
            List<ObjectId> idlist = new List<ObjectId>();


            PromptEntityResult per = ed.GetEntity("Wähle Block!");

            while (per.Status == PromptStatus.OK)
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    id = per.ObjectId;
                    // Opened for write because the block is transformed in this same transaction.
                    BlockReference bref = tr.GetObject(id, OpenMode.ForWrite) as BlockReference;
                    if (bref != null)
                    {
                        idlist.Add(id);

                        // Example: a block at rotation 0.5 rad is turned by -0.5 rad about its
                        // Position, which gives rotation 0 without moving it.
                        Matrix3d mat = Matrix3d.Rotation(-bref.Rotation, new Vector3d(0, 0, 1), bref.Position);
                        bref.TransformBy(mat);
                        // Only the first valid block is rotated; committing and returning here
                        // ends the method.
                        tr.Commit();
                        return;


                    }
                    else
                        per = ed.GetEntity("Gewähltes Objekt ist kein Block");
                }
            }

        }

        /// <summary>
        /// Each pass of the outer loop is one alignment round. Any non-OK prompt result leaves the
        /// method, and rotations already committed in earlier steps stay in the drawing.
        /// </summary>
        public static void BlockRotate()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            //Selektion von Blöcken
            ObjectId id, id2;
            Autodesk.AutoCAD.Geometry.Point3d p3d;
            List<ObjectId> idlist = new List<ObjectId>();

            // Clearing the list starts a fresh group, so another set of blocks can be aligned
            // without restarting the command.
            for (;;) //alte Selektion zurücksetzen
            {
                idlist.Clear();

                //Block wählen

                PromptEntityResult per = ed.GetEntity("Wähle Block!");
                // Re-prompts until a block reference is picked; Escape or any other non-OK status
                // exits.
                while (true)
                {
                    if (per.Status != PromptStatus.OK)
                        return;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        id = per.ObjectId;
                        // The as cast yields null for any other entity type, which triggers the
                        // retry prompt.
                        BlockReference bref = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (bref != null)
                        {
                            idlist.Add(per.ObjectId);
                            break;

                        }
                        else
                            per = ed.GetEntity("Gewähltes Objekt ist kein Block");
                    }
                }

                // Collects further blocks until a line or polyline is picked. That pick ends the
                // selection, and its picked point is kept to find the polyline segment later.
                while (true)
                {
                    //Block2 wählen
                    per = ed.GetEntity("Nächsten Block oder Linie wählen:");
                    if (per.Status != PromptStatus.OK)
                        return;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockReference bref = tr.GetObject(per.ObjectId, OpenMode.ForRead) as BlockReference;
                        DBObject dbo = tr.GetObject(per.ObjectId, OpenMode.ForRead);

                        Line l = dbo as Line;
                        var p = dbo as Polyline;

                        // A block is checked first, so a pick only becomes the alignment reference
                        // when it is not a block.
                        if (bref != null)
                        {
                            idlist.Add(per.ObjectId);
                        }
                        else if (l != null || p != null)
                        {
                            id2 = per.ObjectId;
                            p3d = per.PickedPoint;
                            break;
                        }
                        else
                        {
                            // An unsupported pick only prints a message, and the loop prompts
                            // again.
                            ed.WriteMessage("Gewähltes Objekt ist kein Block oder Linie!");
                        }
                    }
                }

                //Blöcke werden gedreht
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // The reference entity is reopened by id because it is read in a new
                    // transaction.
                    DBObject dbo = tr.GetObject(id2, OpenMode.ForRead);
                    var l = dbo as Line;
                    double angle = 0;

                    // Line.Angle is the line's direction in the XY plane, measured from the X axis
                    // in radians; for example, (0,0) to (1,1) gives π/4.
                    if (l != null)
                        angle = l.Angle;
                    else
                    {
                        var p = dbo as Polyline;
                        // The point on the polyline closest to the pick, without extending the
                        // curve, is turned into a curve parameter whose integer part is the
                        // segment index. Example: parameter 2.37 gives segment 2, which runs from
                        // vertex 2 to vertex 3.
                        var p3dClosest = p.GetParameterAtPoint(p.GetClosestPointTo(p3d, false));
                        int segmentNo = (int)p3dClosest;
                        var type = p.GetSegmentType(segmentNo);
                        if (type == SegmentType.Arc)
                        {
                            var arc = p.GetArcSegmentAt(segmentNo);
                            // For an arc segment the chord from start point to end point gives the
                            // angle, not the tangent at the pick.
                            angle = new Line(arc.StartPoint, arc.EndPoint).Angle;
                        }
                        else if (type == SegmentType.Line)
                        {
                            var ls3d = p.GetLineSegmentAt(segmentNo);
                            // The direction follows vertex order, so the result can point the
                            // opposite way from what the user expects; the later 180° option
                            // covers that.
                            angle = new Line(ls3d.StartPoint, ls3d.EndPoint).Angle;
                        }
                        else
                        {
                            // Any other segment type ends the command before the commit, so no
                            // block in the group is rotated.
                            ed.WriteMessage("Expected segment of polyline is arc or line. Current one is: " + type.ToString());
                            return;
                        }
                    }

                    foreach (var item in idlist)
                    {
                        BlockReference bref = tr.GetObject(item, OpenMode.ForWrite) as BlockReference;
                        // Rotating by the difference about the insertion point keeps the position
                        // and sets the rotation to the target. Example: rotation 0.2 and angle 1.0
                        // give a turn of 0.8 rad.
                        Matrix3d mat = Matrix3d.Rotation(angle - bref.Rotation, new Vector3d(0, 0, 1), bref.Position);
                        bref.TransformBy(mat);
                    }

                    // Committed before the flip prompt, so the alignment stays even if that prompt
                    // is cancelled.
                    tr.Commit();
                }

                //Option für 180° Drehung
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    // '+' flips the group, Enter is accepted because AllowNone is set, and Escape
                    // cancels.
                    PromptKeywordOptions pko = new PromptKeywordOptions("Eingabe von [+] zur 180° Drehung. ENTER für Weiter or ESCAPE for Cancel!");
                    pko.Keywords.Add("+");
                    pko.AllowNone = true;
                    pko.AllowArbitraryInput = false;

                    PromptResult pr = ed.GetKeywords(pko);
                    // OK carries the keyword. None (Enter) skips the flip but still commits and
                    // starts the next round. Any other status returns and disposes this
                    // transaction uncommitted.
                    if (pr.Status == PromptStatus.OK)
                    {
                        if (pr.StringResult.Length > 0 && pr.StringResult[0] == '+')
                        {
                            foreach (var item in idlist)
                            {
                                BlockReference bref = tr.GetObject(item, OpenMode.ForWrite) as BlockReference;
                                // A turn of π about the insertion point reverses each block's
                                // direction.
                                Matrix3d mat = Matrix3d.Rotation(Math.PI, new Vector3d(0, 0, 1), bref.Position);
                                bref.TransformBy(mat);
                            }
                        }
                    }
                    else if (pr.Status != PromptStatus.None)
                        return;

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Asks for one entity and, if it is an MText, queries SupportsCollection("a"). It returns
        /// in every case without writing anything, so the drawing is not changed.
        /// </summary>
        public static void testBrivitra()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;
            
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                PromptEntityResult per = ed.GetEntity("Wähle Text!");
                if (per.Status != PromptStatus.OK)
                    return;

                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                DBObject dbo = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                
                var mt = dbo as MText;
                if (mt == null)
                    return;

                var sup = mt.SupportsCollection("a");

                if (sup == true)
                    return;
            }
        }

        /// <summary>
        /// Runs the same round as BlockRotate, but for MText and DBText objects. Each text turns
        /// about its own anchor: Location for MText, Position for DBText.
        /// </summary>
        public static void TextRotate()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            Database db = Application.DocumentManager.MdiActiveDocument.Database;

            //Selektion von Text
            ObjectId id, id2;
            Autodesk.AutoCAD.Geometry.Point3d p3d;
            List<ObjectId> idlist = new List<ObjectId>();

            for (; ; ) //alte Selektion zurücksetzen
            {
                idlist.Clear();
                //Text wählen

                PromptEntityResult per = ed.GetEntity("Wähle Text!");
                while (true)
                {
                    if (per.Status != PromptStatus.OK)
                        return;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        id = per.ObjectId;
                        DBObject dbo = tr.GetObject(id, OpenMode.ForRead);
                        var mt = dbo as MText;
                        var dbt = dbo as DBText;
                        // Both casts are tried because MText and DBText are separate classes;
                        // either one counts as text.
                        if (mt != null || dbt != null)
                        {
                            idlist.Add(per.ObjectId);
                            break;
                        }
                        else
                            per = ed.GetEntity("Gewähltes Objekt ist kein Text");
                    }
                }

                while (true)
                {
                    //Text2 wählen
                    per = ed.GetEntity("Nächsten Text oder Linie wählen:");
                    if (per.Status != PromptStatus.OK)
                        return;
                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        DBObject dbo = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                        DBObject dbo2 = tr.GetObject(per.ObjectId, OpenMode.ForRead);
                        var l = dbo2 as Line;
                        var p = dbo2 as Polyline;
                        // Text is checked before line or polyline, so a text pick always joins the
                        // group.
                        if (dbo as MText != null || dbo as DBText != null)
                        {
                            idlist.Add(per.ObjectId);
                        }
                        else if (l != null || p != null)
                        {
                            id2 = per.ObjectId;
                            p3d = per.PickedPoint;
                            break;
                        }
                        else
                        {
                            ed.WriteMessage("Gewähltes Objekt ist kein Text oder Linie!");
                        }
                    }
                }

                //Texte werden gedreht
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    DBObject dbo = tr.GetObject(id2, OpenMode.ForRead);
                    var l = dbo as Line;
                    // The angle comes from the reference the same way as in BlockRotate: the
                    // line's direction, or the start-to-end direction of the picked polyline
                    // segment.
                    double angle = 0;

                    if (l != null)
                        angle = l.Angle;
                    else
                    {
                        var p = dbo as Polyline;
                        var p3dClosest = p.GetParameterAtPoint(p.GetClosestPointTo(p3d, false));
                        int segmentNo = (int)p3dClosest;
                        var type = p.GetSegmentType(segmentNo);
                        if (type == SegmentType.Arc)
                        {
                            var arc = p.GetArcSegmentAt(segmentNo);
                            angle = new Line(arc.StartPoint, arc.EndPoint).Angle;
                        }
                        else if (type == SegmentType.Line)
                        {
                            var ls3d = p.GetLineSegmentAt(segmentNo);
                            angle = new Line(ls3d.StartPoint, ls3d.EndPoint).Angle;
                        }
                        else
                        {
                            ed.WriteMessage("Expected segment of polyline is arc or line. Current one is: " + type.ToString());
                            return;
                        }
                    }

                    foreach (var item in idlist)
                    {
                        MText mt = tr.GetObject(item, OpenMode.ForWrite) as MText;
                        DBText dbt = tr.GetObject(item, OpenMode.ForWrite) as DBText;
                        // The list holds only ids that passed the MText or DBText check, so
                        // exactly one cast is non-null, and that one supplies the entity, rotation
                        // and anchor.
                        Entity en = mt != null ? mt as Entity : dbt as Entity;
                        double rot = mt != null ? mt.Rotation : dbt.Rotation;
                        Autodesk.AutoCAD.Geometry.Point3d pos = mt != null ? mt.Location : dbt.Position;

                        // Example: text at rotation 1.5 with angle 0 gets a turn of -1.5 rad and
                        // ends up horizontal along the X axis.
                        Matrix3d mat = Matrix3d.Rotation(angle - rot, new Vector3d(0, 0, 1), pos);
                        en.TransformBy(mat);
                    } 

                    // Committed before the flip prompt, so the alignment survives a later cancel.
                    tr.Commit();
                }
                
                //Option für 180° Drehung
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    Line l = tr.GetObject(id2, OpenMode.ForRead) as Line;

                    PromptKeywordOptions pko = new PromptKeywordOptions("Eingabe von [+] zur 180° Drehung. ENTER für Weiter or ESCAPE for Cancel!");
                    pko.Keywords.Add("+");
                    pko.AllowNone = true;
                    pko.AllowArbitraryInput = false;

                    PromptResult pr = ed.GetKeywords(pko);
                    // Same outcomes as the flip prompt in BlockRotate: '+' flips, Enter commits
                    // with no change, and any other status returns without committing this step.
                    if (pr.Status == PromptStatus.OK)
                    {
                        if (pr.StringResult.Length > 0 && pr.StringResult[0] == '+')
                        {
                            foreach (var item in idlist)
                            {
                                MText mt = tr.GetObject(item, OpenMode.ForWrite) as MText;
                                DBText dbt = tr.GetObject(item, OpenMode.ForWrite) as DBText;
                                Autodesk.AutoCAD.Geometry.Point3d pos = mt != null ? mt.Location : dbt.Position;

                                // The π turn uses the same anchor as the alignment, so the text
                                // flips in place.
                                Matrix3d mat = Matrix3d.Rotation(Math.PI, new Vector3d(0, 0, 1), pos);

                                Entity en = mt != null ? mt as Entity : dbt as Entity;
                                en.TransformBy(mat);
                            }
                        }
                    }
                    else if (pr.Status != PromptStatus.None)
                        return;

                    tr.Commit();
                }
            }
        }
    }
}
