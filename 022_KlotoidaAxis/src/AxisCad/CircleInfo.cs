using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary> A circle of an axis: 020's Alvolor.CircleInfo (centre and radius), as a geometry circle too. </summary>
    [Serializable]
    public class CircleInfo : Alvolor.CircleInfo
    {
        public CircleInfo(Point3d center, double radius) : base(center, radius)
        {
        }

        public CircularArc2d GetCircularArc2d() => new CircularArc2d(CenterPoint2D, Radius);
    }
}
