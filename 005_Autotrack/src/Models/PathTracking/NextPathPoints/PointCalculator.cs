/*
 * Provides one fixed target, the end point, until the tracked position is at least as far from the
 * start point as the end point is.
 */
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.PathTracking.NextPathPoints
{
    public class PointCalculator : INextPathPoint
    {
        public Point2d EndPoint { get; private set; }
        public Point2d StartPoint { get; private set; }

        public PointCalculator()
        {
        }

        public PointCalculator SetPoints(Point2d start, Point2d end)
        {
            StartPoint = start;
            EndPoint = end;
            return this;
        }

        public bool GetNextPoint(Point2d current, ref Point2d next)
        {
            Vector2d toEnd = StartPoint.GetVectorTo(EndPoint);
            Vector2d toCurrent = StartPoint.GetVectorTo(current);
            // The comparison uses straight-line distances from StartPoint, not progress along the
            // segment. Example: start (0,0), end (10,0), current (12,3): 10 <= about 12.4, so it
            // returns false.
            if (toEnd.Length <= toCurrent.Length)
                return false;
            next = EndPoint;
            return true;
        }

        public void Dispose()
        {
        }
    }
}
