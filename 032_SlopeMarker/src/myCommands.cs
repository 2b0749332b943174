/*
 * Registers the AutoCAD commands that drive slope marking and a set of test commands around it.
 * Most commands prompt in the active document for polylines, points or keywords, open a
 * transaction with StartTransaction(true), and pass the opened curves to a marking, adjusting, jig
 * or printing service; some build their own test geometry first. SelectPolylines is the shared
 * two-pick helper for Command_AdjustTest, Command_SlopeMarker and Command_SlopeMarkerNew, and for
 * two Polyline2d picks it puts the top one first. The static pairIndex carries PrintPoly's running
 * index from one run to the next.
 */
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Services;
using SlopeMarker.Markings.Services.PostProcessors;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Models.Core;
using SlopeMarker.Marking.Services;
using SlopeMarker.Models;
using SlopeMarker.PolylineReader;
using SlopeMarker.Services;
using SlopeMarker.ViewModels;
using CadPlugin.Common;
using SlopeMarker.ViewModels.Overrule;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;



[assembly: CommandClass(typeof(SlopeMarker.MyCommands))]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SlopeMarker.Tests")]

namespace SlopeMarker
{
    /// <summary>
    /// Command class named by the assembly-level CommandClass attribute; the command methods are
    /// instance methods, while the fields they share between runs are static.
    /// </summary>
    class MyCommands
    {
        /// <summary>
        /// Static so the value outlives a single command run; PrintPoly offers it as the default
        /// pair index and increments it after each print.
        /// </summary>
        static int pairIndex;
        static int polylineIndex;
        /// <summary>
        /// Re-reads the active document on every access, so it always refers to whichever drawing
        /// is current when the command runs.
        /// </summary>
        Document doc => Application.DocumentManager.MdiActiveDocument;

        [CommandMethod("Command_AdjustTest")]
        public void Command_AdjustTest()
        {
            // Takes the top/bottom order that SelectPolylines gives for two Polyline2d picks; for
            // other types the ids stay in pick order.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId top = ObjectId.Null, bot = ObjectId.Null;
            // A cancel at any prompt returns false and the adjust service is never called.
            if (!SelectPolylines(doc, ref top, ref bot)) return;


            SlopeMarker.Markings.Services.AdjustClosedPolylinesService.Adjust(doc, top,bot);
        }

        [CommandMethod("Command_JigTest")]
        public void Command_JigTest()
        {

            // Draws a temporary vector from the origin to (2,2) in color index 3 on the editor
            // display only; nothing is added to the drawing.
            doc.Editor.DrawVector(Point3d.Origin, new Point3d(2,2,0), 3, false);
            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                var pline = tw.CreateEntity<Polyline>();
                // A closed 10 by 10 square centered on the origin; the second polyline is a 30 by
                // 30 square around it.
                pline.AddPoints(new Point2d(-5, -5), new Point2d(5, -5), new Point2d(5, 5), new Point2d(-5, 5));
                pline.Closed = true;
                
                var pline2 = tw.CreateEntity<Polyline>();
                                pline2.AddPoints(new Point2d(-15, -15), new Point2d(15, -15), new Point2d(15, 15), new Point2d(-15, 15));

                var jig = new BreakClosedPolylinesJig(Point3d.Origin, pline, pline2);
 
                // The drag runs while the transaction is still open, so the jig works on the
                // polylines created above.
                doc.Editor.Drag(jig);


                


            }
        }

        [CommandMethod("Command_Break")]
        public void Command_Break()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            PromptEntityOptions peo = new PromptEntityOptions("Select polyline to cut");
            peo.SetRejectMessage("Not a polyline");
            // With exact matching, only these three polyline classes pass the pick; anything else
            // shows the reject message.
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;

            PromptPointOptions ppo = new PromptPointOptions("Get point on polyline");
            PromptPointResult ppr = doc.Editor.GetPoint(ppo);
            if (ppr.Status != PromptStatus.OK) return;


            using TransactionWrapper tw = doc.StartTransaction(true);

            // The source curve is opened for write so that it can be erased once its split copies
            // are added.
            var curve = tw.GetObjectWrite<Curve>(per.ObjectId)!;

            // GetDistAtPoint throws when the point is not on the curve, so the call is used only
            // as an on-curve test; on failure the command returns before anything is split or
            // erased.
            try { curve.GetDistAtPoint(ppr.Value); }
            catch { doc.Editor.WriteMessage("Point not on polyline!"); return; }

            // Splits at the single picked point; the pieces come back as new objects that are not
            // yet in the database.
            var splittedObjects = curve.GetSplitCurves(new Point3dCollection(new[] { ppr.Value }));
            List<Curve> splittedCurves = splittedObjects.Cast<Curve>().ToList();

            // For a closed curve, every piece after the first is joined onto the first, and only
            // that joined curve is appended. The other pieces never enter the database, so they
            // are disposed here.
            if (curve.Closed)
            {
                var rest = splittedCurves.Skip(1).ToArray();
                splittedCurves[0].JoinEntities(rest);
                tw.AppendNewToModelSpace(splittedCurves[0]);
                rest.ToList().ForEach(x => x.Dispose());
            }
            else
            {
                // For an open curve, each piece is appended as its own entity.
                splittedCurves.ForEach(x => tw.AppendNewToModelSpace(x));
            }
            // The source is erased only after its replacements have been appended within the same
            // transaction.
            curve.Erase();
        }

        [CommandMethod("Command_GUI")]
        public void Command_GUI()
        {
            // Opens the slope marker UI for the active document.
            SlopeMarkerFacade.StartGui(doc);
        }

        [CommandMethod("Command_GUIFor")]
        public void Command_GUIFor()
        {
            // The ids are assigned inside the transaction so they can still be passed to the
            // facade after it ends.
            ObjectId id1, id2;
            using (TransactionWrapper tw = doc.StartTransaction(true))
            {
                var pline1 = tw.CreateEntity<Polyline>();
                // Two-point test lines: one vertical from (0,0) to (0,5), and one slightly slanted
                // from (1,-1) to (2,6), run as the left-side pair.
                pline1.AddPoints(new Point2d(0, 0), new Point2d(0, 5));
                id1 = pline1.Id;
                var pline2 = tw.CreateEntity<Polyline>();
                pline2.AddPoints(new Point2d(1, -1), new Point2d(2, 6));
                id2 = pline2.Id;
            }

            SlopeMarkerFacade.StartGUIFor2d(doc, id1, id2, PathSectionSide.Left);
        }

        [CommandMethod("SlopeMarkerMain")]
        public void SlopeMarkerMain()
        {
            // The chain is cleared first so repeated runs of this command do not stack duplicate
            // post-processors before the new message printer is added.
            PostCalculationService.Current.ClearChain();
            PostCalculationService.Current.Chain.Add(new PostMessagePrint(doc, 0.2));
            MainService.Draw(doc);
        }


        [CommandMethod("Command_SlopeMarker")]
        public void Command_SlopeMarker()
        {

            var doc = Application.DocumentManager.MdiActiveDocument;

            //declare objects ids for selected polylines 
            ObjectId polylineId1 = ObjectId.Null, polylineId2 = ObjectId.Null;
            if (!SelectPolylines(doc, ref polylineId1, ref polylineId2)) return;

            // Passed to the old marker service as its spacing argument.
            double deltaLength = 1;

            using (var tw = doc.StartTransaction(true))
            {
                Curve c1 = tw.GetObjectRead<Curve>(polylineId1), c2 = tw.GetObjectRead<Curve>(polylineId2);

                HeightComparer sec;
                // Only when both curves are Polyline3d is a HeightComparer2d built from the first
                // curve; every other combination gets the plain HeightComparer.
                if (c1 is Polyline3d pline1 && c2 is Polyline3d pline2)
                {
                    sec = new HeightComparer2d(c1);
                }
                else
                {
                    sec = new HeightComparer();

                }

                MarkerServiceOLD.Process(tw, c1, c2, deltaLength, sec, new MarkGroupManager());


            }






        }

        [CommandMethod("Command_SlopeMarkerNew")]
        public void Command_SlopeMarkerNew()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            //declare objects ids for selected polylines 
            ObjectId polylineId1 = ObjectId.Null, polylineId2 = ObjectId.Null;
            if (!SelectPolylines(doc, ref polylineId1, ref polylineId2)) return;

            // With arbitrary input disabled, only the two keywords are accepted; anything else
            // makes the editor ask again.
            var pkso = new PromptKeywordOptions("Select source polyline: ");
            pkso.AllowArbitraryInput = false;
            pkso.Keywords.Add("left");
            pkso.Keywords.Add("right");

            var pr = doc.Editor.GetKeywords(pkso);
            if (pr.Status != PromptStatus.OK)
                return;

            ISideManager sourceSideManager;
            // Both branches build a LeftSideManager and differ only in the id it gets: "left"
            // makes the first selected polyline the source, and any other accepted keyword makes
            // the second one the source.
            if (pr.StringResult == "left")
                sourceSideManager = new LeftSideManager(polylineId1);
            else
                sourceSideManager = new LeftSideManager(polylineId2);




            // Step 1 sets the spacing used by MarkerService.Execute.
            var config = new MarkConfiguration();
            config.Step = 1;

            using (var tw = doc.StartTransaction(true))
            {
                Curve c1 = tw.GetObjectRead<Curve>(polylineId1), c2 = tw.GetObjectRead<Curve>(polylineId2);

                // Type checks go from Polyline3d to Polyline2d to lightweight Polyline, and both
                // curves must match; a mixed pair falls through to the message.
                if (c1 is Polyline3d pline1 && c2 is Polyline3d pline2)
                {
                    // Heights are sampled 0.01 along each curve, just past the start. If the first
                    // reads z 2 and the second z 5, they are swapped so the higher one is passed
                    // first; equal heights keep pick order.
                    var highPline = pline1;
                    var lowPline = pline2;

                    //compare height and switch if neccessary
                    if (highPline.GetPointAtDist(0.01).Z < lowPline.GetPointAtDist(0.01).Z)
                    {
                        var temp = highPline;
                        highPline = lowPline;
                        lowPline = temp;
                    }
                    MarkerService.Execute(tw,highPline, lowPline, config, sourceSideManager);
                }
                else if(c1 is Polyline2d p1 && c2 is Polyline2d p2)
                {
                    // The Polyline2d pair arrives already ordered top-first by SelectPolylines.
                    MarkerService.Execute(tw, p1, p2, config, sourceSideManager);
                }
                else if(c1 is Polyline pl1 && c2 is Polyline pl2)
                {
                    MarkerService.Execute(tw, pl1, pl2, config, sourceSideManager);
                }
                else
                {
                    doc.Editor.WriteMessage("Objects must be of same type!\n");
                    return;
                }

                

                
                
                

            }
        }

        [CommandMethod("Command_SlopeMarkerDefault")]
        public void Command_SlopeMarkerDefault()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;

            // Runs against sample data through a fixed sequence: Load, then Draw, a zoom so the
            // drawn data is visible, then Process, all sharing the same MarkGroupManager.
            var sample = new SampleProcessorService(doc);
            doc.Editor.WriteMessage("Loading data from resources.\n");
            int[] selectedShapes = new int[]{167};
            
            
            
            // The manager is configured before Load: algorithm points for indexes 0 to 4, drawing
            // turned on, and a ShortLineAction bound back to this same manager.
            var mgm = new MarkGroupManager().AddAlorithmPointsForIndexes(new int[] { 0, 1, 2, 3, 4});
            mgm.ApplyToDraw = true;
            mgm.ShortLineAction = new ShortLineAction(mgm);





            sample.Load(mgm);
            doc.Editor.WriteMessage("Drawing data.\n");
            sample.Draw(mgm);
            doc.Editor.ZoomExtents();
            doc.Editor.WriteMessage("Process and display SlopeMarks.\n");
            sample.Process(mgm);
            doc.Editor.WriteMessage("Done.\n");




        }

        /// <summary>
        /// Selects polylines to use
        /// check if both are 2dPolyline - ask for the top one
        /// sort them to make polylineId1 hold the top polyline
        /// </summary>
        bool SelectPolylines(Document doc, ref ObjectId polylineId1, ref ObjectId polylineId2)
        {
            //declare settings
            PromptEntityOptions peo = new PromptEntityOptions("Select Left polyline:");
            // The same options object is reused for every pick, with only the message and allowed
            // classes changed between prompts.
            peo.SetRejectMessage("Not a polyline!");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);

            //ask for the 1st poly
            PromptEntityResult per = doc.Editor.GetEntity(peo);
            // A cancel at any pick returns false; ids already written stay written, but every
            // caller returns on false.
            if (per.Status != PromptStatus.OK)
            {
                //exit the method
                return false;
            }

            //write down poly's id
            polylineId1 = per.ObjectId;


            //ask for 2nd poly
            peo.Message = "Select Right polyline:";
            per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK)
            {
                //exit the method
                return false;
            }
            // Both ids are recorded before any type check, so the top/bottom question below only
            // covers pairs already picked.
            polylineId2 = per.ObjectId;

            //check both are 2d
            bool is2d = false;
            // The transaction is only used to read the two entity types.
            using (var tw = doc.StartTransaction(true))
            {
                var ent1 = tw.GetObjectRead<Entity>(polylineId1);
                var ent2 = tw.GetObjectRead<Entity>(polylineId2);

                // Only a pair of Polyline2d entities triggers the top-polyline question;
                // lightweight and 3d pairs keep pick order.
                if (ent1 is Polyline2d && ent2 is Polyline2d)
                {
                    is2d = true;
                }
            }

            //Ask for top polyline if the selected entity are 2dPolyline
            if (is2d)
            {
                // Polyline3d is removed from the allowed classes for this third pick.
                peo.Message = "Select top polyline:";
                peo.RemoveAllowedClass(typeof(Polyline3d));
                per = doc.Editor.GetEntity(peo);
                if (per.Status != PromptStatus.OK)
                {
                    //exit the method
                    return false;
                }

                //if the selected entity is not the same id as polyline1 - switch them
            if(per.ObjectId != polylineId1)
                {
                    // Any third pick other than the first id swaps the pair. For example, picks A
                    // then B followed by B as top leave polylineId1 = B and polylineId2 = A.
                    var temp = polylineId1;
                    polylineId1 = polylineId2;
                    polylineId2 = temp;
                }


            }



            // Reached on success; when no swap happened, the ids are in pick order.
            return true;
        }

        [CommandMethod("PrintPoly")]
        public void PrintPoly()
        {
            var ed = doc.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("Select polyline 1:\n");
            peo.AllowNone = false;
            peo.SetRejectMessage("Not a polyline!");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            ObjectId id1 = per.ObjectId;

            // The second pick is optional: Enter gives PromptStatus.None, which leaves id2 null
            // and selects the single-polyline output below.
            peo.Message = "Select polyline 2 (Enter to skip):\n";
            peo.AllowNone = true; //press enter?
            per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK && per.Status != PromptStatus.None) return;
            ObjectId? id2 = per.Status == PromptStatus.OK ? (ObjectId?)per.ObjectId : null;


            // Defaults to the static pairIndex, so repeated runs count up without retyping.
            var pio = new PromptIntegerOptions("Pair index (in single group): ");
            pio.DefaultValue = pairIndex;
            pio.UseDefaultValue = true;
            pio.AllowNone = true;
            var pir = doc.Editor.GetInteger(pio);
            if (pir.Status != PromptStatus.OK && pir.Status != PromptStatus.None) return;
            pairIndex = pir.Value;



            using (var tw = doc.StartTransaction(true))
            {
                Curve c1 = tw.GetObjectRead<Curve>(id1);
                string s = "";
                // The pattern match unwraps the nullable id; with two curves the pair string is
                // built, otherwise the single-polyline string.
                if (id2 is ObjectId i2)
                {
                    Curve c2 = tw.GetObjectRead<Curve>(i2);
                    s = PrintPolylineJson.GetPolylinePairString(tw, pairIndex, c1, c2);
                }
                else
                {
                    s = PrintPolylineJson.GetSinglePolylineString(tw, pairIndex, c1);
                }



                ed.WriteMessage(s);
                // The same text is written to the command line and also placed on the Windows
                // clipboard.
                System.Windows.Clipboard.SetText(s);
                ed.WriteMessage("Copied to clipboard.\n");

            }
            // Incremented after printing, so a run that prints index 3 offers 4 as the next
            // default.
            pairIndex++;

            ed.WriteMessage("Done.\n");
        }

        [CommandMethod("Intersection3d")]
        public void Intersection3d()
        {
            var ed = doc.Editor;
            PromptEntityOptions peo = new PromptEntityOptions("Select polyline3d 1:\n");
            peo.AllowNone = false;
            peo.SetRejectMessage("Not a polyline 3d!");
            peo.AddAllowedClass(typeof(Polyline3d), true);
            PromptEntityResult per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            ObjectId id1 = per.ObjectId;

            peo.Message = "Select polyline3d 2:\n";
            peo.AllowNone = true; //press enter?
            per = doc.Editor.GetEntity(peo);
            if (per.Status != PromptStatus.OK) return;
            ObjectId id2 = per.ObjectId;

            using (var tw = doc.StartTransaction(true))
            {
                Curve c1 = tw.GetObjectRead<Curve>(id1);
                Curve c2 = tw.GetObjectRead<Curve>(id2);
                string outstring = "";


                Point3dCollection pc = new Point3dCollection();
                // OnBothOperands keeps only points that lie on both curves as drawn, with no
                // extension; they are collected into pc.
                c1.IntersectWith(c2, Intersect.OnBothOperands, pc, IntPtr.Zero, IntPtr.Zero);
            }
        }

        [CommandMethod("Intersection3dLines")]
        public void Intersection3dLines()
        {
            var ed = doc.Editor;
            PromptIntegerOptions pio = new PromptIntegerOptions("0 for default, 1 for select");
            var r = ed.GetInteger(pio);
            if (r.Status != PromptStatus.OK) return;

            ObjectId id1 = ObjectId.Null, id2 = ObjectId.Null;
            // Entering 0 builds fixed test data: a sloped top line from (0,0,1) to (12,0,10), and
            // a V-shaped bottom polyline at z 0 between y -2 and y -6.
            if (r.Value == 0)
            {
                using (var tw = doc.StartTransaction(true))
                {

                    var top = tw.CreateEntity<Polyline3d>();
                    top.AddPoints(new Point3d(0, 0, 1), new Point3d(12, 0, 10));
                    id1 = top.Id;
                    var bot = tw.CreateEntity<Polyline3d>();
                    bot.AddPoints((new Point3d(0, -2, 0)), new Point3d(5, -6, 0), new Point3d(10, -2, 0));
                    id2 = bot.Id;
                }

                // Zooms to the two new entities, passing 5 to the helper.
                CadPlugin.Common.CADZoomHelper.ZoomToEntities(doc, new ObjectId[] { id1, id2 }, 5);
            }
            else
            {
                PromptEntityOptions peo = new PromptEntityOptions("Select polyline3d 1:\n");
                peo.AllowNone = false;
                peo.SetRejectMessage("Not a polyline 3d!");
                peo.AddAllowedClass(typeof(Polyline3d), true);
                PromptEntityResult per = doc.Editor.GetEntity(peo);
                if (per.Status != PromptStatus.OK) return;
                id1 = per.ObjectId;

                peo.Message = "Select polyline3d 2:\n";
                peo.AllowNone = true; //press enter?
                per = doc.Editor.GetEntity(peo);
                if (per.Status != PromptStatus.OK) return;
                id2 = per.ObjectId;
            }

            using (var tw = doc.StartTransaction(true))
            {
                Curve c1 = tw.GetObjectRead<Curve>(id1);
                Curve c2 = tw.GetObjectRead<Curve>(id2);

                double distance = 0;
                double step = 1;
                // The distance at the end parameter is the total length; for the default top line
                // it is sqrt(144+81) = 15.
                double endPoint = c1.GetDistanceAtParameter(c1.EndParam);

                // One probe Line is created and moved to each station instead of creating a new
                // probe per step.
                Line line = tw.CreateEntity<Line>();
                // The start-to-end chord is flattened to XY, turned -90 degrees about Z to point
                // right of the direction of travel, and normalized. For the default data, (12,0,9)
                // becomes (12,0,0), then (0,-12,0), then (0,-1,0), which points toward the bottom
                // polyline.
                var smVector = c1.StartPoint.GetVectorTo(c1.EndPoint).GetWithZ(0).RotateBy(-Math.PI / 2, Vector3d.ZAxis).GetNormal();
                // Stations start at 0 and advance by step while below the length; with length 15
                // and step 1 that gives stations 0 through 14, and the end point itself is never
                // probed.
                while (distance < endPoint)
                {
                    Point3dCollection pc = new Point3dCollection();
                    Plane plane = new Plane(new Point3d(), Vector3d.ZAxis);
                    line.StartPoint = c1.GetPointAtDist(distance);
                    line.EndPoint = line.StartPoint.Add(smVector);
                    // ExtendArgument lets the one-unit probe act as an unbounded line, and the
                    // plane overload finds apparent intersections in the XY projection, so the
                    // curves' different heights do not prevent hits.
                    c2.IntersectWith(line, Intersect.ExtendArgument, plane, pc, IntPtr.Zero, IntPtr.Zero);


                    // Each hit gets its own Line from the station point on the first curve to the
                    // intersection point.
                    if (pc.Count > 0)
                    {
                        foreach (Point3d p in pc)
                        {
                            var xline = tw.CreateEntity<Line>();
                            xline.StartPoint = c1.GetPointAtDist(distance);
                            xline.EndPoint = p;
                        }
                    }

                    //increment distance
                    distance += step;
                }







            }
        }


    }
}
