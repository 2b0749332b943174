using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary>
    /// A circle of the axis: centre (3D and 2D) and radius. Like 020's Alvolor.CircleInfo, and
    /// kept with the axis in the drawing (serializable), which that one is not.
    /// </summary>
    [Serializable]
    public class CircleInfo
    {
        private Point3d _centerPoint;
        public double Radius;
        public Point3d CenterPoint { get => _centerPoint; set => _centerPoint = value; }
        public Point2d CenterPoint2D { get => Helper.ToPoint2d_Em(_centerPoint); set => _centerPoint = Helper.ToPoint3d_Em(value); }

        public CircleInfo(Point3d center, double radius)
        {
            _centerPoint = center;
            Radius = radius;
        }

        public CircularArc2d GetCircularArc2d() => new CircularArc2d(CenterPoint2D, Radius);
    }
}
