/*
 * Builds 3D pipe solids, as straight or arc segments plus swept helix joints at the bends between
 * them. DrawPipeSegments walks consecutive vertex pairs. At each interior vertex it asks
 * Pipe3dDrawer for a joint helix, which also reports how far to trim the adjoining segments. The
 * trim at a segment's end is carried into the next segment as its start trim, so segments stop
 * short where a joint solid fills the gap. Each segment and joint is swept once per profile part,
 * and the parts are unioned into one solid.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin;

namespace CadPlugin.SewageHelpers.Geometry
{
    class Pipe3dVisualDrawer
    {
        /// <summary>
        /// Draws the full segment with no trimming at either end.
        /// </summary>
        public static Solid3d DrawSegment(TransactionWrapper tw, Point3d start, Point3d end, ComplexSolidProfileManager profileManager, double diameter, double bulge = 0)
        {
            return DrawSegmentReduced(tw, start, end, profileManager, diameter, 0, 0, bulge);
        }

        /// <summary>
        /// An arc segment is trimmed along its 2D arc length and swept along a helix through the
        /// trimmed endpoints. A straight segment is shortened along its direction and swept along a
        /// two-point path.
        /// </summary>
        public static Solid3d DrawSegmentReduced(TransactionWrapper tw, Point3d start, Point3d end, ComplexSolidProfileManager profileManager, double diameter, double reduceStart, double reduceEnd, double bulge = 0)
        {
            bool isArc = !bulge.AreEqual(0);

            Point3d localStart = start;
            Point3d localEnd = end;

            if (isArc)
            {
                double actualBulge = bulge;

                using (var pl = new Polyline())
                {
                    // The polyline is 2D, so Z is lost; heights of the trimmed ends are restored
                    // below from start.Z and end.Z.
                    pl.AddPoints(new PolylineVertex<Point2d>(start.GetAs2d(), bulge), new PolylineVertex<Point2d>(end.GetAs2d(), 0));
                    Nullable<Point3d> reducedStartPointAt = null;
                    if (reduceStart > 0)
                        reducedStartPointAt = pl.GetPointAtDist(reduceStart);
                    Nullable<Point3d> reducedEndPointAt = null;
                    if (reduceEnd > 0)
                        reducedEndPointAt = pl.GetPointAtDist(pl.Length - reduceEnd);

                    List<Point3d> toSplit = new List<Point3d>();
                    if (reducedStartPointAt.HasValue)
                        toSplit.Add(reducedStartPointAt.Value);
                    if (reducedEndPointAt.HasValue)
                        toSplit.Add(reducedEndPointAt.Value);

                    if (toSplit.Any())
                    {
                        var splitParts = pl.GetSplitCurves(new Point3dCollection(toSplit.ToArray()));
                        // With a start trim, part 0 is the cut-off head, so the kept part is 1.
                        // Example: length 10, trims 1 and 2 split at distances 1 and 8, giving
                        // parts 0–1, 1–8 and 8–10, and part 1 is kept.
                        int partNr = reducedStartPointAt.HasValue ? 1 : 0;

                        Polyline reducedPolyline = (Polyline)splitParts[partNr];
                        actualBulge = reducedPolyline.GetBulgeAt(0);
                        localStart = reducedPolyline.GetPointAtParameter(0);
                        localEnd = reducedPolyline.GetPointAtParameter(reducedPolyline.EndParam);

                        var tempHeight = PipeHelper.InterpolateHeight(start.Z, end.Z, pl.Length, reduceStart);
                        localStart = localStart.GetWithHeight(tempHeight);
                        tempHeight = PipeHelper.InterpolateHeight(start.Z, end.Z, pl.Length, pl.Length - reduceEnd);
                        localEnd = localEnd.GetWithHeight(tempHeight);

                        // Split curves are temporary, not added to the database, so they are
                        // disposed here.
                        foreach (var part in splitParts)
                            ((DBObject)part).Dispose();
                    }
                }

                Helix helix = CADHelixHelper.DrawHelix(tw, localStart, localEnd, actualBulge);
                var solidVisuals = CADSolid3dHelper.CreateSolidAlongHelix(tw, helix, diameter, profileManager);
                // The helix only serves as the sweep path and is erased once the solid exists.
                helix.Erase();

                return solidVisuals;
            }
            else
            {
                var line1Md = start.GetVectorTo(end);
                var line1 = line1Md.GetNormal();

                // Example: start (0,0,0), end (10,0,0), trims 1 and 2 give a path from (1,0,0) to
                // (8,0,0).
                localStart = start.Add(line1.MultiplyBy(reduceStart));
                localEnd = end.Add(line1.Negate().MultiplyBy(reduceEnd));

                // Replace segments
                var p3ds = new List<MyUtilities.Geometry.Point3d>()
                    {CADGraphicsConverter.FromCADPoint(localStart), CADGraphicsConverter.FromCADPoint(localEnd)};

                return CADSolid3dHelper.CreateSolidAlongPath(tw, p3ds, profileManager);
            }
        }

        public static Solid3d DrawSegmentsJointWithHelix(TransactionWrapper tw, Point3d jointPosition, Vector3d startSegment,
            double startBulge, Vector3d endSegment, double bulge, double pipeDiameter)
        {
            // The helix path is built for a 1.01 times larger diameter than the cylinder swept
            // along it.
            var helix = Pipe3dDrawer.DrawSegmentsJointWithHelix(tw, jointPosition, startSegment, startBulge, endSegment, bulge, pipeDiameter * 1.01);
            return CADSolid3dHelper.CreateCylinderAlongHelix(tw, helix, pipeDiameter);
        }

        public static IEnumerable<Solid3d> DrawPipeSegments(TransactionWrapper tw, double pipeDiameter, ComplexSolidEntitiesCollection profile, params PipeVertex[] vertices)
        {
            if (vertices.Length < 2)
                throw new ArgumentException("Drawing pipe requires at least 2 vertices!");

            List<Solid3d> solids = new List<Solid3d>();

            double previousPartEnd = 0;

            for (int i = 1; i < vertices.Length; i++)
            {
                var previousVertex = vertices[i - 1];
                var pipeVertex = vertices[i];
                // The last segment has no next vertex, so it gets no joint, and its end trim stays
                // 0.
                var nextVertex = i + 1 < vertices.Length ? vertices[i + 1] : null;

                Solid3d segmentSolid = null;
                Solid3d helixSolid = null;
                Solid3d reductionSolid = null;

                double reducedStart = 0;
                double reducedEnd = 0;

                if (nextVertex != null)
                {
                    // The trim amounts are written only when a helix is drawn; with no joint, both
                    // stay 0 and the segments meet untrimmed.
                    var helix = Pipe3dDrawer.DrawSegmentsJointWithHelix(tw, pipeVertex.Point,
                        previousVertex.Point.GetVectorTo(pipeVertex.Point), previousVertex.Bulge,
                        pipeVertex.Point.GetVectorTo(nextVertex.Point), pipeVertex.Bulge, pipeDiameter, ref reducedStart, ref reducedEnd);

                    if (helix != null)
                    {
                        var offsetVector = new Vector3d(0, 0, pipeDiameter / 2);

                        List<Solid3d> solidParts = new List<Solid3d>();
                        foreach (ComplexSolidProfileManager part in profile)
                        {
                            // Joint parts are swept slightly wider than the segments so they cover
                            // the trimmed segment ends.
                            var ss = CADSolid3dHelper.CreateSolidAlongHelix(tw, helix, pipeDiameter * 1.01, part);
                            solidParts.Add(ss);
                        }

                        helixSolid = tw.UnionSolids(true, solidParts.ToArray());
                        helix.Erase();
                    }
                }

                List<Solid3d> solidPartsA = new List<Solid3d>();
                foreach (ComplexSolidProfileManager part in profile)
                {
                    // Trimmed at the start by the previous joint's end reduction and at the end by
                    // this vertex's joint start reduction; the bulge of the earlier vertex shapes
                    // this segment.
                    var ss = DrawSegmentReduced(tw, previousVertex.Point, pipeVertex.Point, part, pipeDiameter, previousPartEnd, reducedStart, previousVertex.Bulge);
                    solidPartsA.Add(ss);
                }

                segmentSolid = tw.UnionSolids(true, solidPartsA.ToArray());
                // Hands this joint's end trim to the next segment as its start trim.
                previousPartEnd = reducedEnd;

                // The output alternates each segment with the joint that follows it.
                solids.Add(segmentSolid);
                if (helixSolid != null)
                    solids.Add(helixSolid);
                if (reductionSolid != null)
                    solids.Add(reductionSolid);
            }

            return solids;
        }

        /// <summary>
        /// Bulge describes the segment that starts at this vertex; IsArc compares it with zero
        /// through AreEqual.
        /// </summary>
        public class PipeVertex
        {
            public bool IsArc
            {
                get { return !Bulge.AreEqual(0); }
            }

            public Point3d Point;
            public double Bulge;

            public PipeVertex(Point3d pt, double bulge = 0)
            {
                Point = pt;
                Bulge = bulge;
            }
        }
    }
}
