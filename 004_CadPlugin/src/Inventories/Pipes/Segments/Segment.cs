using System.Collections.Generic;
using MyUtilities.Geometry;

namespace CadPlugin.Inventories.Pipes.Segments
{
    /// <summary>
    /// One piece of a pipe's course between two of its points, with the station distances (from
    /// the pipe start) where it begins and ends.
    /// </summary>
    abstract class Segment
    {
        public Point3d StartPoint { get; protected set; }
        public Point3d EndPoint { get; protected set; }
        public double StartDistance { get; protected set; }
        public double EndDistance { get; protected set; }
        public double Length { get; protected set; }

        protected Segment(Point3d start, Point3d end, double startDistance)
        {
            StartPoint = start;
            EndPoint = end;
            StartDistance = startDistance;
            EndDistance = startDistance;
        }

        /// <summary> Whether the station lies on this segment (both ends included). </summary>
        public bool DoesBelongToSegment(double distance)
        {
            return distance >= StartDistance && distance <= EndDistance;
        }

        public abstract PositionVector? GetPositionAtDistance(double distance);
        public abstract IEnumerable<Point3d> GetPoints(double startDistance, double endDistance);
        public abstract IEnumerable<Point3d> GetAllPoints();
    }
}
