using Autodesk.AutoCAD.Geometry;

namespace Utility
{
    /// <summary>A 3D line (a breakline or a triangle side) with its plan points.</summary>
    public class LineInfo3D
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Point2d StartPoint2D => new Point2d(StartPoint.X, StartPoint.Y);
        public Point2d EndPoint2D => new Point2d(EndPoint.X, EndPoint.Y);

        public LineInfo3D(Point3d startPoint, Point3d endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>From the end to the start, as Alvolor.LineInfo.</summary>
        public Vector2d GetVector2d()
        {
            return StartPoint2D - EndPoint2D;
        }

        public Vector3d GetVector3d()
        {
            return StartPoint - EndPoint;
        }

        /// <summary>The unbounded plan line through both points.</summary>
        public Line2d GetLine2d()
        {
            return new Line2d(StartPoint2D, EndPoint2D);
        }

        public Line3d GetLine3d()
        {
            return new Line3d(StartPoint, EndPoint);
        }
    }
}
