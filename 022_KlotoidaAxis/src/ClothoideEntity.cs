/*
 * Clothoid entity that turns its stored parameters into drawing points. Local coordinates come
 * from numerically integrating cos and sin of s²/(2A²) from 0 to the arc length s. These are
 * mapped into the drawing by a unit vector along the line and a perpendicular one turned toward
 * the circle centre. GetKlotCurrentPoint depends on GetClothoideDrawingPoints having set those two
 * vectors first.
 */
using System;
using System.Collections.Generic;
using AxisCad;
using FileConverter.Models.LandXML.Calculations;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    [Serializable]
    public class ClothoideEntity : Entity
    {
        public ClothoideInfo clothoide;
        public LineInfo line;
        public CircleInfo circle;
        Vector2d dirX;
        Vector2d dirY;

        public int numOfPoints;
        public bool inverseDirection = false;
        /// <summary>
        /// The line is rebuilt from its endpoints into a new LineInfo, while the clothoid and
        /// circle infos are kept as passed.
        /// </summary>
        public ClothoideEntity(ClothoideInfo clothoideInfo, LineInfo lineInfo, CircleInfo circleInfo)
        {
            clothoide = clothoideInfo;
            line = new LineInfo(lineInfo.StartPoint, lineInfo.EndPoint);
            circle = circleInfo;
            entityType = EntityType.Clothoide;
        }

        /// <summary>
        /// Samples at arc lengths 0, 1, 2, … and finally exactly L. For example, L = 3.4 gives
        /// lengths 0, 1, 2, 3, 3.4 and five points, while L = 0 gives only the start point.
        /// </summary>
        public List<Point2d> GetClothoideDrawingPoints()
        {
            dirX = line.GetVector2d().GetNormal();
            dirY = line.GetVector2d().GetNormal().GetPerpendicularVector() * RotationDirection();

            List<Point2d> pointList = new List<Point2d>();
            double length = 0;
            while (true)
            {
                var point2d = GetKlotCurrentPoint(length);
                pointList.Add(point2d);

                if (Math.Abs(length - clothoide.L) < 1e-10)
                {
                    break;
                }
                length = length + 1;
                // Clamping makes the last step land exactly on L, so the tolerance check above
                // ends the loop.
                if (length > clothoide.L)
                {
                    length = clothoide.L;
                }
            }

            return pointList;


        }

        Point2d GetKlotCurrentPoint(double length)
        {
            double X = CalculatePositionX(length);
            double Y = CalculatePositionY(length);

            return clothoide.startPoint + X * dirX + Y * dirY;
        }

        /// <summary>
        /// X in the clothoid's own frame: the integral of cos(s²/(2A²)) over 0..length, with 1e-8
        /// handed to the integrator.
        /// </summary>
        public double CalculatePositionX(double length)
        {
            double _epsilon = 1e-8;
            return SimpsonIntegrator.Integrate(
                                            a => Math.Cos((Math.Pow(a, 2) / (2 * clothoide.A * clothoide.A))),
                                            0,
                                            length,
                                            _epsilon);
        }

        public double CalculatePositionY(double length)
        {
            double _epsilon = 1e-8;

            return SimpsonIntegrator.Integrate(
                                            a => Math.Sin((Math.Pow(a, 2) / (2 * clothoide.A * clothoide.A))),
                                            0,
                                            length,
                                            _epsilon);
        }

        /// <summary>
        /// Projects the circle centre onto the line, then takes a unit step along
        /// GetPerpendicularVector. It returns +1 if that step moves closer to the centre, else -1.
        /// Example: for a line along +x with centre (5, 3), the foot is (5, 0) and the step to (5,
        /// 1) is 2 away versus 3, giving +1; centre (5, −3) gives −1.
        /// </summary>
        private int RotationDirection()
        {
            Line2d line2d = this.line.GetLine2d();
            Point2d centerPoint = this.circle.CenterPoint2D;
            Point2d candidateP1 = line2d.IntersectWith(new Line2d(centerPoint, this.line.GetVector2d().GetPerpendicularVector()))[0];

            Point2d candidateP2 = candidateP1 + (this.line.GetVector2d().GetPerpendicularVector().GetNormal());
            if (candidateP2.GetDistanceTo(this.circle.CenterPoint2D) < candidateP1.GetDistanceTo(this.circle.CenterPoint2D))
            {
                return 1;
            }
            else
                return -1;
        }

    }
}
