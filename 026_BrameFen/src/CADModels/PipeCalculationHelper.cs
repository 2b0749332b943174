using CadPlugin.Common;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.Networks;
using SewageUtilities.Helpers;
using CadPlugin.SewageHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using MyExceptions;
using System.Runtime.InteropServices;


namespace BrameFen.CADModels
{
    /// <summary>
    /// Wraps ZWCAD polyline geometry so pipe segments (start, end, bulge) can be measured and
    /// split. Each method builds a temporary two-vertex Polyline that is never added to a drawing
    /// and is disposed on exit.
    /// </summary>
    class PipeCalculationHelper : IPipeCalculatorHelper
    {
        public CalculatedLength CalculateLength(PipeSegment segment)
        {
            var result = new CalculatedLength();
            using (var pl = new Polyline())
            {
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(segment.Start.GetAs2d()), segment.Bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(segment.End.GetAs2d())));
                result.Length2d = pl.Length;
            }
            // Interpolating at the full 2D length gives the end height, so the 3D length is the
            // hypotenuse of the 2D length and the height drop. For example, a 2D length of 4 with
            // heights 5 and 2 gives a 3D length of 5.
            var tmpHeight = PipeHelper.InterpolateHeight(segment.Start.Z, segment.End.Z, result.Length2d, result.Length2d);
            var deltaHeight = segment.Start.Z - tmpHeight;
            result.Length3d = Math.Sqrt(deltaHeight * deltaHeight + result.Length2d * result.Length2d);
            return result;
        }

        /// <summary>
        /// Calculates a position at the given distance.
        /// </summary>
        /// <returns>Returns a Point2d at a certain distance. The returned point is valid and doesn't need to be checked again.</returns>
        public MyUtilities.Geometry.Point2d GetPointAtDistance2d(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, double distance)
        {
            // The distance is clamped to [0, length] before GetPointAtDist, so a negative or
            // overlong distance returns the start or end point instead of failing.
            using (var pl = new Polyline())
            {                
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(start), bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(end)));//BulgesAreDone is false.                
                if (distance < 0)
                    distance = 0;
                //if the cursor can travel further than the length
                if (pl.Length < distance)
                    distance=pl.Length;
                //memento: In the original, there was pl.GetClosestPointTo(point, false) which exctracts distance from point and then passes it trough pl.GetPointAtDist(distance)
                //Since we need the point at a certain distance, there was no need for GetClosetPointTo that does GetDistAtPoint and then GetPointAtDist
                //The returned point is valid and doesn't need to be check again.
                var solution= CADGraphicsConverter.FromCADPoint(pl.GetPointAtDist(distance));
                return solution.GetAs2d();                
            }
        }

        /// <summary>
        /// GetDistAtPoint expects the point to lie on the curve. Use GetDistance2dAtClosestPoint
        /// for arbitrary points.
        /// </summary>
        public double GetDistance2dAtPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point)
        {
            using (var pl = new Polyline())
            {
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(start), bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(end)));//BulgesAreDone is false.
                var dist = pl.GetDistAtPoint(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()));

                return dist;                
            }
        }

        /// <summary>
        /// The point is first projected onto the segment without extending it, so any input point
        /// gives a distance within [0, length].
        /// </summary>
        public double GetDistance2dAtClosestPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point)
        {
            using (var pl = new Polyline())
            {
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(start), bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(end)));//BulgesAreDone is false.
                var closestPoint=pl.GetClosestPointTo(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()), false);
                var dist = pl.GetDistAtPoint(closestPoint);

                return dist;
            }
        }

        public MyUtilities.Geometry.Point2d GetClosestPoint(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d end, double bulge, MyUtilities.Geometry.Point2d point)
        {
            using (var pl = new Polyline())
            {
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(start), bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(end)));//BulgesAreDone is false.
                var dist = pl.GetClosestPointTo(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()), false);

                return CADGraphicsConverter.FromCADPoint(dist.GetAs2d());
            }
        }


        /// <summary>
        /// The point where the segment meets the line y = k * x + n; of two such points the one
        /// nearer to pt. Null when they do not meet.
        /// </summary>
        public MyUtilities.Geometry.Point2d? GetIntersectionToLine(PipeSegment segment, MyUtilities.Geometry.Point2d pt, double k, double n)
        {
            using (var pl = new Polyline())
            {
                pl.AddPoints(
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(segment.Start.GetAs2d()), segment.Bulge),
                    new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(segment.End.GetAs2d())));//BulgesAreDone is false.

                var resultPoints = new Point3dCollection();
                using (var line = new Line(new Point3d(0, n, 0), new Point3d(1, k + n, 0)))
                    pl.IntersectWith(line, Intersect.ExtendArgument, resultPoints, IntPtr.Zero, IntPtr.Zero);
                if (resultPoints.Count == 0)
                    return null;
                var closestPoint = resultPoints.Cast<Point3d>().OrderBy(x => x.DistanceTo(CADGraphicsConverter.ToCADPoint(pt.GetAsPoint3d()))).First();

                return CADGraphicsConverter.FromCADPoint(closestPoint.GetAs2d());
            }            
        }        

        /// <summary>
        /// Splits the pipe segments of the pipeToSplit at the given distance.
        /// Part of the old pipeSegment will remain in the old pipe and the other part will be assigned to the new pipe.
        /// Also removes extra segments that are not used.
        /// If nothing is split off, returns false.
        /// </summary>
        /// <param name="pipeToSplit">Pipe to split.</param>
        /// <param name="newPipe">New pipe to create.</param>
        public bool SplitAtDistance2d(double distance2d, Pipe pipeToSplit, Pipe newPipe)
        {
            // An empty pipe is rejected here because GetPipeVertices needs at least one segment to
            // read the last end point.
            if (!pipeToSplit.Segments.Any())
                throw new MyExceptions.ArgumentException(string.Format("Pipe {0} does not have any segments!", pipeToSplit.Id));

            var points = GetPipeVertices(pipeToSplit);
            List<PolylineVertex<Point2d>> verticesList = points.Select(x => new PolylineVertex<Point2d>(x.Point.GetAs2d(), x.Bulge)).ToList();
            var nextSegmentId = -1;
            // The splitter reports through nextSegmentId which vertex the split point became. If
            // it is left at -1, the distance falls outside the pipe and nothing is changed.
            IEnumerable<PolylineVertex<Point2d>> newPoints = CADPolylineHelper.SplitPolylineAtDistances2d(verticesList, ref nextSegmentId, distance2d);
            if (nextSegmentId == -1)
            {
                return false;                 
            }

            //nextSegmentId is the next segment id...

            //gets all the segments we need from the original pipe
            List<PipeSegment> neededSegemntsIds = pipeToSplit.GetRange(nextSegmentId, 0).ToList();


            // This gives the distance from the start of the segment being cut, which is used to
            // interpolate the height of the new vertex.
            var length2dToSubstract = distance2d - pipeToSplit.Segments.Take(nextSegmentId - 1).Sum(x => x.Length2d);
            PolylineVertex<Point2d> pointToAdd = newPoints.ElementAt(nextSegmentId);

            // The new vertex sits at index nextSegmentId, so the segment it divides is at index
            // nextSegmentId - 1.
            var segment = pipeToSplit.Segments.ElementAt(nextSegmentId - 1);

            //creating replacing pipe segment made from old one 
            var replacingSegment = new PipeSegment(segment);
            //new pipe segment
            var newSegment = new PipeSegment(segment);
            //inserting to needed segments
            neededSegemntsIds.Insert(0, newSegment);

            // Both halves share the same split point and height, so the two pipes meet without a
            // vertical step.
            var interpolatedHeight = PipeHelper.InterpolateHeight(segment.Start.Z, segment.End.Z, segment.Length2d, length2dToSubstract);

            //assigning
            replacingSegment.End = CADGraphicsConverter.FromCADPoint(pointToAdd.Point.GetAs3d(interpolatedHeight));
            //bulge ide iz naslednje iteracije
            replacingSegment.Bulge = newPoints.ElementAt(nextSegmentId - 1).Bulge;

            newSegment.Start = CADGraphicsConverter.FromCADPoint(pointToAdd.Point.GetAs3d(interpolatedHeight));
            //bulge ide iz trenutne iteracije
            newSegment.Bulge = pointToAdd.Bulge;


            // The cut segment is replaced before the tail is trimmed, so the indices used for
            // trimming still match the original order.
            pipeToSplit.Replace(segment, replacingSegment);

            //removing rest of the segments from old series - only if there are more pipe segments
            if (pipeToSplit.Segments.Count() > nextSegmentId)
            {
                // After the replacement, index nextSegmentId is the first segment past the split.
                // It and everything after it move to the new pipe.
                var lastSegment = pipeToSplit.Segments.ElementAt(nextSegmentId);
                pipeToSplit.RemovePipeSegmentToEnd(lastSegment);
            }
            //Adding the rest of the series to the new pipe      
            newPipe.InsertBeggining(neededSegemntsIds.ToArray());

            return true;
        }

        /// <summary>
        /// Produces one vertex per segment start carrying its bulge, plus the final end point with
        /// no bulge, so n segments give n + 1 vertices. Throws if the pipe has no segments, because
        /// lastseg stays null.
        /// </summary>
        public static IEnumerable<PolylineVertex<Point3d>> GetPipeVertices(Pipe p)
        {
            var points = new List<PolylineVertex<Point3d>>();
            PipeSegment lastseg = null;
            foreach (var segment in p.Segments)
            {
                points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(segment.Start), segment.Bulge));
                lastseg = segment;
            }
            points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(lastseg.End)));
            return points;
        }

        /// <summary>
        /// Returns the bulge of the arc through start, middle and end, or 0 for a straight segment.
        /// The bulge is tan(angle / 4), so a half circle with a 180° sweep gives 1, negated for a
        /// clockwise arc.
        /// </summary>
        public double GetBulge(MyUtilities.Geometry.Point2d start, MyUtilities.Geometry.Point2d middle, MyUtilities.Geometry.Point2d end)
        {
            var vec1 = CADGraphicsConverter.ToCADVector(start.GetVectorTo(middle));
            var vec2 = CADGraphicsConverter.ToCADVector(start.GetVectorTo(end));
            //if any of the points are too close
            if (vec1.Length < 1e-8 || vec2.Length < 1e-8)
                return 0.0;
            //for some reason codirectans breaks bulges
            if (vec1.IsCodirectionalTo(vec2))
                return 0.0;

            using (var arc = new CircularArc2d(
                CADGraphicsConverter.ToCADPoint(start), 
                CADGraphicsConverter.ToCADPoint(middle),
                CADGraphicsConverter.ToCADPoint(end)))
            {
                var bulge = Math.Tan((arc.EndAngle - arc.StartAngle) / 4);
                if (arc.IsClockWise)
                    bulge = -bulge;
                return bulge;
            }
        }  
    }
}
