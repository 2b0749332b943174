/*
 * Lets the user pick a 3D polyline in the drawing, asks through a dialog how its vertices group
 * into shafts, and turns the vertices into an alternating list of shafts and pipes.
 * LoadMainPathElements drives the flow. GetSMPPolylinePoints reads the vertices and GetUsedPoints
 * reads the layout choice. A GetPoints_ method, after a Fix method pads the list in place at both
 * ends, groups the vertices into LoadedShaftPoints, and FillShaftData derives each shaft's
 * geometry. The two virtual methods can be overridden to supply points and a layout without the
 * editor or the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.RenlaTro.SewageElements;
using KSopt.Exceptions;
using System.Windows.Forms;
using static MyUtilities.MyExtensions;
using CadPlugin.Models;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator
{
    class MainPathMultiplePoints : ICreateMainPath, IDisposable
    {
        /// <summary>
        /// Used for the editor prompt and the database in GetSMPPolylinePoints; Dispose sets it to
        /// null, so selection has to happen before disposal.
        /// </summary>
        private Document doc;

        public IEnumerable<SewageElement> MainElements { get; }

        public MainPathMultiplePoints(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Elements come out as shaft, pipe, shaft, and so on. For three shafts the list is Shaft
        /// 1, Pipe 1, Shaft 2, Pipe 2, Shaft 3, and each pipe gets one segment from one shaft to
        /// the next.
        /// </summary>
        public IEnumerable<SewageElement> LoadMainPathElements()
        {
            List<SewageElement> elements = null;

            // Null means the user cancelled the selection; an empty vertex list is rejected the
            // same way.
            List<Point3d> points = GetSMPPolylinePoints();
            if (points == null || points.Count == 0)
                throw new PathException("No points returned for main path!");
            // The layout dialog appears only after a polyline has been picked.
            ShaftPointsUsed pointsUsed = GetUsedPoints();

            IEnumerable<LoadedShaftPoints> shaftPoints = null;
            switch (pointsUsed)
            {
                case ShaftPointsUsed.SingleSMP:
                   
                    shaftPoints = GetPoints_SMP(points);
                    break;
                
                case ShaftPointsUsed.DoubleSMP:
                   
                    shaftPoints = GetPoints_doubleSMP(points);
                    break;
              
                case ShaftPointsUsed.RAP:
                   
                    break;
              
                case ShaftPointsUsed.DoubleSMP_RAP:
                    shaftPoints = GetPoints_doubleSMP_doubleRAP(points);
                    break;
              
                case ShaftPointsUsed.DoubleRAP_SMP:
                    shaftPoints = GetPoints_doubleRAP_doubleSMP(points);
                    break;
            }


            // RAP alone, or a value the dialog yields for no case, leaves shaftPoints null.
            if (shaftPoints == null)
                throw new PathException($"Shaft points layout {pointsUsed} is not supported!");
            var shafts = shaftPoints.ToArray();


            elements = new List<SewageElement>();

            // These carry the open pipe and its half-built segment from one shaft iteration into
            // the next, where the segment is closed.
            Pipe lastPipe = null;
            PipeSegment lastPipeSegment = null;

            int pipeCounter = 1;
            int shaftCounter = 1;
            for (int i = 0; i < shafts.Length; i++)
            {
                var lsp = shafts[i];
                Shaft s = new Shaft();

                FillShaftData(lsp, s);

                s.Name = $"Shaft {shaftCounter++}";

                elements.Add(s);


                if (lastPipeSegment != null)
                {
                    // A segment ends at the shaft's pipe input point when the layout supplies one,
                    // otherwise at the shaft centre.
                    lastPipeSegment.End = lsp.PipeInput?.FromCADPoint() ?? s.CenterSMP;

                    lastPipe.AddPipeSegment(lastPipeSegment);
                }

                // No pipe is started after the last shaft, so the final shaft has no outgoing
                // pipe.
                if (i + 1 < shafts.Length)
                {
                    Pipe p = new Pipe(null);
                    p.Name = $"Pipe {pipeCounter++}";
                    PipeSegment pipeSegmentStart = new PipeSegment()
                    {
                        Start = lsp.PipeOutput?.FromCADPoint() ?? s.CenterSMP
                    };

                    elements.Add(p);

                    lastPipeSegment = pipeSegmentStart;
                    lastPipe = p;
                }
            }


            return elements;
        }


        /// <summary>
        /// The layout is read from the static ShaftPoints.PointsUsed after the modal dialog closes,
        /// so it is whatever that shared value holds at that moment.
        /// </summary>
        protected virtual ShaftPointsUsed GetUsedPoints()
        {
            new ShaftPoints().ShowDialog();
            ShaftPointsUsed pointsUsed = ShaftPoints.PointsUsed;
            return pointsUsed;
        }

        /// <summary>
        /// Returns null when the prompt status is not OK; the picker accepts only Polyline3d
        /// entities.
        /// </summary>
        protected virtual List<Point3d> GetSMPPolylinePoints()
        {
            PromptEntityOptions o = new PromptEntityOptions("Select SMP Polyline3d: ");
            o.SetRejectMessage("Not a Polyline3d!");
            o.AddAllowedClass(typeof(Polyline3d), true);

            PromptEntityResult result = doc.Editor.GetEntity(o);

            if (result.Status == PromptStatus.OK)
            {
                Database db = doc.Database;
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    BlockTable bt = t.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord btr = t.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    Polyline3d p = t.GetObjectRead<Polyline3d>(result.ObjectId); 


                    // Vertices are copied into a list while the transaction is still open, before
                    // Commit ends it.
                    List<Point3d> points = CADPolylineHelper.GetPoints(p, t).ToList();
                    t.Commit();
                    return points;


                }
            }
            else return null;
        }


        /// <summary>
        /// Single SMP layout: every vertex becomes one shaft with only its SMP set.
        /// </summary>
        private IEnumerable<LoadedShaftPoints> GetPoints_SMP(List<Point3d> points)
        {
            var smps = points.Select(x => new LoadedShaftPoints { SMP = x }).ToList();


            return smps;
        }

        /// <summary>
        /// Double SMP layout expects an even count of at least two vertices, read as vertical
        /// pairs.
        /// </summary>
        private void FixDoubleSMP(List<Point3d> points)
        {
            if (points.Count < 2 || points.Count % 2 != 0)
                throw new PathPointsCountException($"Invalid number of points ({points.Count}) (vSMP-SMP).");


            // When the first two vertices differ horizontally by more than 0.0001, a point 1 unit
            // above the first vertex is prepended so that the opening pair is vertical.
            if(new Vector2d(points[1].X - points[0].X, points[1].Y - points[0].Y).Length > 0.0001)
                points.Insert(0, points[0].Add(new Vector3d(0, 0, 1)));

            // The same test at the end appends a point 1 unit below the last vertex.
            if (new Vector2d(points[points.Count - 1].X - points[points.Count - 2].X, points[points.Count - 1].Y - points[points.Count - 2].Y).Length > 0.0001)
                points.Add(points[points.Count - 1].Add(new Vector3d(0, 0, -1)));
        }

        /// <summary>
        /// Vertices come in groups of four (input, upper SMP, SMP, output), so the count must be a
        /// positive multiple of four. Two points are added at each end, which keeps it one.
        /// </summary>
        private void FixRAP2SMP(List<Point3d> points)
        {
            if (points.Count < 4 || points.Count % 4 != 0)
                throw new PathPointsCountException($"Invalid number of points ({points.Count}) (RAP-vSMP-SMP-RAP).");

            Point3d rap1 = points[0];
            Point3d smp1 = points[1];

            Point3d deltaRAP = rap1.Add(new Vector3d(0, 0, 1));
            // Example: rap1 (0,0,10) and smp1 (1,0,10) give deltaRAP (0,0,11) and deltaSMP
            // (-1,0,11), which is the first step mirrored past rap1 and raised by 1.
            Point3d deltaSMP = deltaRAP.Add(smp1.GetVectorTo(rap1));




            points.Insert(0, deltaSMP);
            points.Insert(1, deltaRAP);

            // Count is taken after the two insertions, so it indexes the original last two
            // vertices.
            int count = points.Count;

            Point3d rap2 = points[count - 1];
            Point3d smp2 = points[count - 2];

            Point3d delta2RAP = rap2.Add(new Vector3d(0, 0, -1));
            Point3d delta2SMP = delta2RAP.Add(smp2.GetVectorTo(rap2));

            points.Insert(count, delta2RAP);
            points.Insert(count + 1, delta2SMP);
        }

        /// <summary>
        /// Accepts 4, 7, 10 and so on vertices. Adding one point at each end makes the count 6, 9,
        /// 12, which splits into groups of three.
        /// </summary>
        private void Fix2RAPSMP(List<Point3d> points)
        {
            if (points.Count < 4 || (points.Count - 4) %3 != 0)
                throw new PathPointsCountException($"Invalid number of points ({points.Count}) (RAP-SMP-RAP).");

            Point3d rap1 = points[0];
            Point3d smp1 = points[1];


            // rap1 is reflected away from smp1. For example, rap1 (0,0,5) and smp1 (2,0,5) give
            // newRap1 (-2,0,5).
            Point3d newRap1 = rap1.Add(smp1.GetVectorTo(rap1));

            points.Insert(0, newRap1);

            
            int count = points.Count;

            Point3d rap2 = points[count - 1];
            Point3d smp2 = points[count - 2];

            Point3d newRap2 = rap2.Add(smp2.GetVectorTo(rap2));

            points.Insert(count, newRap2);


        }

        private IEnumerable<LoadedShaftPoints> GetPoints_doubleSMP(List<Point3d> points)
        {


            List<LoadedShaftPoints> shafts = new List<LoadedShaftPoints>();

            if (points.Count < 2)
                throw new ArgumentException();


            FixDoubleSMP(points);

            // This is tested after padding, and one orientation decision applies to every pair.
            bool rightOrder = points[0].Z >= points[1].Z;
            
            for (int i = 0; i < points.Count; i += 2)
            {
                var sp = new LoadedShaftPoints();

                Point3d p1 = points[i];
                Point3d p2 = points[i + 1];

                if (!rightOrder)
                {
                    //swap values
                    var tempP = p1;
                    p1 = p2;
                    p2 = tempP;

                }

                // When rightOrder holds, the higher point of each pair becomes SMP2 and the lower
                // one SMP.
                sp.SMP2 = p1;
                sp.SMP = p2;

                shafts.Add(sp);

            }

            return shafts;
        }

        private IEnumerable<LoadedShaftPoints> GetPoints_doubleSMP_doubleRAP(List<Point3d> points)
        {
            List<LoadedShaftPoints> shafts = new List<LoadedShaftPoints>();

            if (points.Count < 4)
                throw new ArgumentException();

            // Orientation is read from the raw vertices before padding, because padding prepends
            // points that would otherwise be compared instead.
            bool rightOrder = points[0].Z >= points[1].Z;
            FixRAP2SMP(points);


            for (int i = 0; i < points.Count; i += 4)
            {
                var sp = new LoadedShaftPoints();

                Point3d? p1;
                Point3d? p2;
                Point3d? p3;
                Point3d? p4;

                p1 = p2 = p3 = p4 = null;

                p1 = points[i];
                p2 = points[i + 1];
                p3 = points[i + 2];
                p4 = points[i + 3];

                // Rotates the group right, so (a,b,c,d) is read as input d, SMP2 a, SMP b, output
                // c.
                if (!rightOrder)
                {
                    //shift values
                    var tempP4 = p4;
                    p4 = p3;
                    p3 = p2;
                    p2 = p1;
                    p1 = tempP4;

                }

                sp.PipeInput = p1;
                sp.SMP2 = p2;
                sp.SMP = p3;
                sp.PipeOutput = p4;

                shafts.Add(sp);

            }

            return shafts;
        }

        private IEnumerable<LoadedShaftPoints> GetPoints_doubleRAP_doubleSMP(List<Point3d> points)
        {
            List<LoadedShaftPoints> shafts = new List<LoadedShaftPoints>();

            if (points.Count < 4)
                throw new ArgumentException();

            bool rightOrder = points[0].Z >= points[1].Z;

            Fix2RAPSMP(points);

            // Each group of three is input, SMP, output, with the same right rotation applied when
            // the order is reversed.
            for (int i = 0; i < points.Count; i += 3)
            {
                var sp = new LoadedShaftPoints();

                Point3d? p1;
                Point3d? p2;
                Point3d? p3;
               

                p1 = p2 = p3 = null;

                p1 = points[i];
                p2 = points[i + 1];
                p3 = points[i + 2];

                if (!rightOrder)
                {
                    //shift values
                    var tempP3 = p3;
                    p3 = p2;
                    p2 = p1;
                    p1 = tempP3;

                }

                sp.PipeInput = p1;
                sp.SMP = p2;
                sp.PipeOutput = p3;

                // Replaces the SMP assigned just above with the result of GetOnZ on p2, using the
                // output point's Z.
                sp.SMP = p2.Value.GetOnZ( p3.Value.Z);

                shafts.Add(sp);

            }

            return shafts;
        }


        /// <summary>
        /// Throws when SMP is missing. Without pipe points, both pipe heights equal the centre Z
        /// and the diameter is 1.
        /// </summary>
        private static void FillShaftData(LoadedShaftPoints lsp, Shaft s)
        {
            Point3d smp3d;

            if (lsp.SMP != null) smp3d = lsp.SMP.Value;
            else
            {
                throw new NotSupportedException("SMP point must exist at this place.");
            }

            s.CenterSMP = smp3d.FromCADPoint();

            
 
            s.PipeOutHeight = s.PipeInHeight = s.CenterSMP.Z;
            s.Diameter = 1;
            if (lsp.PipeInput.HasValue)
            {
                s.PipeInHeight = lsp.PipeInput.Value.Z;
                s.PipeOutHeight = lsp.PipeOutput.Value.Z;

                Point3d p1Xy = lsp.PipeInput.Value.GetWithHeight();
                Point3d p2Xy = lsp.SMP.Value.GetWithHeight();


                // Diameter is twice the distance between the input point and the SMP after
                // GetWithHeight is applied to both. For example, a distance of 0.5 gives a
                // diameter of 1.0 and a cover of 0.6.
                var length = p1Xy.GetVectorTo(p2Xy).Length;

                s.Diameter = length * 2;

            }

            var smpD = s.Diameter;
            s.DiameterCover = 0.6 * smpD;
            // The DMP centre sits 0.1 times the diameter off the SMP in both X and Y, and
            // TotalDepth above or below it in Z.
            s.CenterDMP = smp3d.Add(new Vector3d(0.1 * smpD, 0.1 * smpD, s.TotalDepth)).FromCADPoint();
        }

        /// <summary>
        /// Holds one shaft's grouped vertices. The members are nullable because each layout fills a
        /// different subset: SMP alone, SMP with SMP2, or these together with the pipe input and
        /// output.
        /// </summary>
        private class LoadedShaftPoints
        {
            public Point3d? PipeInput { get; set; }

            public Point3d? SMP2 { get; set; }

            public Point3d? SMP { get; set; }

            public Point3d? PipeOutput { get; set; }
        }

        /// <summary>
        /// Only drops the document reference; it releases nothing else.
        /// </summary>
        public void Dispose()
        {
            doc = null;
        }

        void ICreateMainPath.LoadMainPathElements()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ConnectionPipeData> GetConnectionPipes()
        {
            throw new NotImplementedException();
        }
    }
}
