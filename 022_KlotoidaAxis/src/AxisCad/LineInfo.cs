using System;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary>
    /// A straight piece of the axis, from StartPoint to EndPoint (2D copies kept beside the 3D
    /// points). Unlike 020's Alvolor.LineInfo, its vector runs along the axis, from start to end:
    /// the arc and clothoid calculations put the centre of a left turn on the side of
    /// +GetOffsetLine2d.
    /// </summary>
    [Serializable]
    public class LineInfo
    {
        private Point3d _startPoint;
        private Point3d _endPoint;
        public Point3d StartPoint { get => _startPoint; set => _startPoint = value; }
        public Point3d EndPoint { get => _endPoint; set => _endPoint = value; }
        public Point2d StartPoint2D { get => Helper.ToPoint2d_Em(_startPoint); set => _startPoint = Helper.ToPoint3d_Em(value); }
        public Point2d EndPoint2D { get => Helper.ToPoint2d_Em(_endPoint); set => _endPoint = Helper.ToPoint3d_Em(value); }

        public LineInfo(Point3d sp, Point3d ep)
        {
            _startPoint = sp;
            _endPoint = ep;
        }

        public void SwapPoints()
        {
            var tempPoint = _startPoint;
            _startPoint = _endPoint;
            _endPoint = tempPoint;
        }

        public Vector2d GetVector2d() => StartPoint2D.GetVectorTo(EndPoint2D);

        /// <summary> The line moved by offsetValue to the left of its direction (negative: to the right). </summary>
        public Line2d GetOffsetLine2d(double offsetValue)
        {
            Vector2d perpendicularVector = GetVector2d().GetNormal().GetPerpendicularVector() * offsetValue;
            return new Line2d(StartPoint2D + perpendicularVector, EndPoint2D + perpendicularVector);
        }

        public Line2d GetLine2d() => new Line2d(StartPoint2D, EndPoint2D);

        public double Length => StartPoint2D.GetDistanceTo(EndPoint2D);
    }
}
