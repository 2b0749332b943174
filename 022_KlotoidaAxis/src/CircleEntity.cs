using System;
using AxisCad;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    /// <summary>
    /// An arc element of an axis: its circle, and the arc on it from startPoint to endPoint,
    /// clockwise or not. arcId is the handle value of a circle drawn for it (0: none).
    /// </summary>
    [Serializable]
    public class CircleEntity : Entity
    {
        public CircleInfo circle;
        public bool isClockWise;
        public Point2d startPoint;
        public Point2d endPoint;
        public long arcId;

        public CircleEntity(CircularArc2d arc)
        {
            circle = new CircleInfo(Helper.ToPoint3d_Em(arc.Center), arc.Radius);
            entityType = EntityType.Circle;
        }

        public void SetStartPoint(Point2d point) => startPoint = point;

        public void SetEndPoint(Point2d point) => endPoint = point;

        /// <summary> True (clockwise) when the centre lies right of the line's direction. </summary>
        public bool GetOrientationFromLine(LineInfo line)
        {
            Vector2d toCentre = circle.CenterPoint2D - line.StartPoint2D;
            Vector2d direction = line.GetVector2d();
            return direction.X * toCentre.Y - direction.Y * toCentre.X < 0;
        }

        /// <summary> Angle swept from startPoint to endPoint in the arc's direction, in [0, 2π). </summary>
        public double GetSweep()
        {
            double sweep = (endPoint - circle.CenterPoint2D).Angle - (startPoint - circle.CenterPoint2D).Angle;
            if (isClockWise)
                sweep = -sweep;
            while (sweep < 0)
                sweep += 2 * Math.PI;
            return sweep;
        }

        /// <summary> The polyline bulge of the arc: tan(sweep/4), negative when clockwise. </summary>
        public double GetBulge() => Math.Tan(GetSweep() / 4) * (isClockWise ? -1 : 1);

        public double GetLength() => circle.Radius * GetSweep();

        /// <summary> Direction of travel at a point of the arc. </summary>
        public Vector2d GetTangent(Point2d point)
        {
            Vector2d tangent = (point - circle.CenterPoint2D).GetNormal().GetPerpendicularVector();
            return isClockWise ? tangent.Negate() : tangent;
        }
    }
}
