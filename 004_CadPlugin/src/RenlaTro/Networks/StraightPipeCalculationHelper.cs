/*
 * Computes plan and spatial lengths for a straight pipe segment from its two end points. The other
 * members ignore their arguments and return fixed values (null, a default point, zero, false), or
 * throw NotImplementedException.
 */
using System;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using MyUtilities.Geometry;

namespace CadPlugin.RenlaTro.Networks
{
    class StraightPipeCalculationHelper : IPipeCalculatorHelper
    {

        /// <summary>
        /// Calculates length of a pipe by taking 2d and 3d coordinates of both start and end points
        /// </summary>
        /// <param name="segment">pipe segment with start and end point</param>
        public CalculatedLength CalculateLength(PipeSegment segment)
        {
            // Example: start (0,0,0) and end (3,4,12) give Length2d 5 and Length3d sqrt(25 + 144)
            // = 13. Only the end points count, so any course between them is ignored.
            CalculatedLength result = new CalculatedLength();
            result.Length2d = segment.Start.GetAs2d().GetVectorTo(segment.End.GetAs2d()).Length;
            // The flat length is combined with the whole start-to-end
            // height difference to give the spatial length.
            result.Length3d = Math.Sqrt(result.Length2d * result.Length2d + (segment.End.Z - segment.Start.Z) * (segment.End.Z - segment.Start.Z));
            return result;
        }

        /// <summary>
        /// Returns null for every input, so callers never receive an intersection point.
        /// </summary>
        public Point2d? GetIntersectionToLine(PipeSegment segment, Point2d pt, double k, double n)
        {
            return null;
        }

        /// <summary>
        /// Returns the default point whatever distance is asked for.
        /// </summary>
        public Point2d GetPointAtDistance2d(Point2d start, Point2d end, double bulge, double distance)
        {
            return default(Point2d);
        }

        public double GetDistanceAtPoint(Point2d start, Point2d end, double bulge, Point2d point)
        {
            throw new NotImplementedException("Bulge works with CAD only.");
        }

        public Point3d GetClosestPointTo(Point3d start, Point3d end, double bulge, Point3d point)
        {
            throw new NotImplementedException("Bulge works with CAD only.");
        }

        /// <summary>
        /// Returns zero for any three points, so no segment is reported as curved.
        /// </summary>
        public double GetBulge(Point2d start, Point2d middle, Point2d end)
        {
            return 0.0;
        }

        /// <summary>
        /// Always returns false and leaves both pipes unchanged.
        /// </summary>
        public bool SplitAtDistance2d(double distance, Pipe pipeToSplit, Pipe newPipe)
        {
            return false;
        }

        public double GetDistance2dAtPoint(Point2d start, Point2d end, double bulge, Point2d point, bool allowPointOffset = false)
        {
            throw new NotImplementedException();
        }

        public double GetDistance2dAtClosestPoint(Point2d start, Point2d end, double bulge, Point2d point)
        {
            throw new NotImplementedException();
        }

        public double GetDistance2dAtPoint(Point2d start, Point2d end, double bulge, Point2d point)
        {
            throw new NotImplementedException();
        }

        public Point2d GetClosestPoint(Point2d start, Point2d end, double bulge, Point2d point)
        {
            throw new NotImplementedException();
        }
    }

}
