using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Services;
using SlopeMarker.Markings.Services.PostProcessors;
using SlopeMarker.ViewModels;
using SlopeMarker.ViewModels.SlopeViews;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SlopeMarker.Tests
{
    /// <summary>
    /// The plug-in the host loads from this test assembly: two slope edges, and the review window's
    /// job as SlopeMarkerFacade.StartGUIFor2d/3d runs it (its view model and commands; WPF does
    /// not run here, so the window's buttons are the view model's commands).
    /// </summary>
    public class SlopeTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary> What the last run's view model showed (sections, their sides). </summary>
        internal static List<string> Sections = new List<string>();

        class Navigation : ISlopeViewNavigation
        {
            public void Close() { }
            public void CloseAndOpen() { }
        }

        /// <summary> 2d edges: top (higher) along y = 10, bottom along y = 0 with a bend, x 0..40. </summary>
        [CommandMethod("STEDGES2D")]
        public static void Edges2d()
        {
            using (var tw = Doc.StartTransaction())
            {
                tw.CreateEntity<Polyline>().AddPoints(new Point2d(0, 10), new Point2d(40, 10));
                tw.CreateEntity<Polyline>().AddPoints(new Point2d(0, 0), new Point2d(20, -4), new Point2d(40, 0));
            }
        }

        /// <summary> 3d edges: top at height 5 along y = 6, bottom at height 0 along y = 0, x 0..20. </summary>
        [CommandMethod("STEDGES3D")]
        public static void Edges3d()
        {
            using (var tw = Doc.StartTransaction())
            {
                tw.CreateEntity<Polyline3d>().AddPoints(new Point3d(0, 6, 5), new Point3d(20, 6, 5));
                tw.CreateEntity<Polyline3d>().AddPoints(new Point3d(0, 0, 0), new Point3d(20, 0, 0));
            }
        }

        /// <summary> Two parallel 2d edges 10.005 long, y = 10 and y = 0: the older algorithm's last step finds no end. </summary>
        [CommandMethod("STEDGESODD")]
        public static void EdgesOddLength()
        {
            using (var tw = Doc.StartTransaction())
            {
                tw.CreateEntity<Polyline>().AddPoints(new Point2d(0, 10), new Point2d(10.005, 10));
                tw.CreateEntity<Polyline>().AddPoints(new Point2d(0, 0), new Point2d(10.005, 0));
            }
        }

        /// <summary> 3d edges crossing in plan at (10, 3): one at height 5, the other at height 0. </summary>
        [CommandMethod("STEDGES3DX")]
        public static void Edges3dCrossing()
        {
            using (var tw = Doc.StartTransaction())
            {
                tw.CreateEntity<Polyline3d>().AddPoints(new Point3d(0, 0, 5), new Point3d(20, 6, 5));
                tw.CreateEntity<Polyline3d>().AddPoints(new Point3d(0, 6, 0), new Point3d(20, 0, 0));
            }
        }

        /// <summary>
        /// SlopeMarkerMain's job after its adjust window (WPF, which does not run here): the message
        /// step in the chain, then the path drawn from the left curve, the higher one.
        /// </summary>
        [CommandMethod("STMESSAGES")]
        public static void Messages()
        {
            var ids = new List<ObjectId>();
            using (var tw = Doc.StartTransaction())
                foreach (ObjectId id in tw.ModelSpace)
                    if (tw.GetObjectRead<Entity>(id) is Curve)
                        ids.Add(id);

            PostCalculationService.Current.ClearChain();
            PostCalculationService.Current.Chain.Add(new PostMessagePrint(Doc, 0.2));
            MainService.Draw(Doc, ids[0], ids[1], new PathConfig { DrawDiagnostics = true }, PathSectionSide.Left, PathSectionSide.Left);
            PostCalculationService.Current.ClearChain();
        }

        /// <summary>
        /// The window on the two curves: calculate with cut/fill colours, flip the first section's
        /// side, then Apply or Clear, and Close.
        /// </summary>
        [CommandMethod("STSLOPE")]
        public static void Slope()
        {
            var ids = new List<ObjectId>();
            bool is2d = true;
            using (var tw = Doc.StartTransaction())
                foreach (ObjectId id in tw.ModelSpace)
                    if (tw.GetObjectRead<Entity>(id) is Curve c)
                    {
                        ids.Add(id);
                        is2d = !(c is Polyline3d);
                    }
            string last = Doc.Editor.GetString("Apply/Clear").StringResult;

            var commands = new SlopeViewCommands(Doc, new Navigation());
            var m = new SlopeViewModel(new PathConfig());
            commands.InitializeAndOptionallySelectPolylines(m, new PreselectedPolylines(ids[0], ids[1], shouldAdjustByUser: false, is2d: is2d));
            m.LockSelectedPolyline = true;
            if (is2d)
                m.HigherPolyline = SourceSideElements.Left;
            m.InitializeCommands(commands);
            m.CutFillDraw = true;

            m.CommandCalculate.Execute(null);
            Sections = m.Sections.Select(s => s.Index + ":" + s.DrawnFrom).ToList();
            m.CommandInvert.Execute(m.Sections[0]);
            Sections.Add(m.Sections[0].DrawnFrom);
            (last == "Apply" ? m.CommandApply : m.CommandClearSections).Execute(null);
            m.CommandClose.Execute(null);
        }
    }
}
