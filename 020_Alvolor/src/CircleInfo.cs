/*
 * Holds a circle's radius and center, keeping a 3D and a 2D copy of the center in step: setting
 * either center property rewrites the other, dropping Z toward 2D and putting Z at zero back.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor
{
    [System.Serializable]
    public class CircleInfo
    {
        private Point3d _centerPoint;
        private Point2d _centerPoint2D;
        public double Radius;
        public Point3d CenterPoint { get => _centerPoint; set { _centerPoint = value; _centerPoint2D = Helper.ToPoint2d_Em(value); } }
        public Point2d CenterPoint2D { get => _centerPoint2D; set { _centerPoint2D = value; _centerPoint = Helper.ToPoint3d_Em(value); } }

        public CircleInfo(Point3d center, double radius) 
        {
            _centerPoint = center;
            _centerPoint2D = Helper.ToPoint2d_Em(center);
            Radius = radius;
        }
    }
}
