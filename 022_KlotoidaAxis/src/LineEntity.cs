using System;
using AxisCad;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    /// <summary> A straight element of an axis. It keeps the LineInfo it is given (not a copy). </summary>
    [Serializable]
    public class LineEntity : Entity
    {
        public LineInfo line;

        public LineEntity(LineInfo lineInfo)
        {
            line = lineInfo;
            entityType = EntityType.Line;
        }

        /// <summary> The line run from one point to another, kept as LineInfo(to, from) (see AxisCad.LineInfo). </summary>
        public static LineEntity Run(Point2d from, Point2d to) => new LineEntity(new LineInfo(Helper.ToPoint3d_Em(to), Helper.ToPoint3d_Em(from)));

        /// <summary> Where the axis enters the line. </summary>
        public Point2d From { get => line.EndPoint2D; set => line.EndPoint2D = value; }

        /// <summary> Where the axis leaves the line. </summary>
        public Point2d To { get => line.StartPoint2D; set => line.StartPoint2D = value; }

        public double Length => From.GetDistanceTo(To);
    }
}
