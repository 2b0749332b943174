using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Islands
{
    /// <summary>
    /// Kleiner Tropfen für einen nahezu rechtwinkligen Knoten (80 bis 120 gon). Keine Seite der
    /// Nebenachse ist spitzer als die andere, deshalb liegt die Insel symmetrisch auf der
    /// Nebenachse: eine runde Spitze zwischen zwei Kreisstücken an der Hauptstraße, zwei gerade
    /// Seiten und ein runder Abschluss RoadWidth + 20 von der Hauptachse.
    /// </summary>
    class SmallIslandMidAngle : SmallIslandAbstract
    {
        //Constants
        private const double RoadOffsetConst = 20;
        private const double CircleLineOffsetConst = 3;
        private const double IslandTopRadiusConst = 0.75;

        //Parameters
        private double arcTurnRadius = 12;
        private double roadWidth;
        private double roadWidthAndOffset;

        //Temporary Objects
        CircleInfo topIslandCircle;
        CircleInfo leftTurnCircle;
        CircleInfo rightTurnCircle;
        CircleInfo botIslandCircle;
        LineInfo lineLeft;
        LineInfo lineRight;

        public SmallIslandMidAngle(Editor e, Database d, LineInfo ml, LineInfo sl) : base(e, d, ml, sl)
        {
        }

        public override void CreateIsland()
        {
            // Each step reads the circles and lines of the steps before it.
            GetRoadWidth();
            CalculateTopIslandCircle_1();
            CalculateTurnCircles_2();
            CalculateBotIslandCircle_3();
            CalculateSideLines_4();
            DrawIsland();
        }

        public void GetRoadWidth()
        {
            roadWidth = RoadWidthDialog.SmallRoadWidth;
            // With a road width of 3.5 the rounded end of the island lies 23.5 off the main line.
            roadWidthAndOffset = roadWidth + RoadOffsetConst;
        }

        /// <summary>
        /// The tip lies on the secondary axis, 3 beyond the road edge of the main road.
        /// </summary>
        public void CalculateTopIslandCircle_1()
        {
            Line2d axis = secondaryLine.GetLine2d();
            Line2d roadLine = mainLine.GetOffsetLine2d(roadWidth + CircleLineOffsetConst);

            // Parallel lines give no intersection; the factory only builds this class for 80 to
            // 120 gon, so the axes always cross.
            Point2d[] intersections = axis.IntersectWith(roadLine);
            topIslandCircle = new CircleInfo(intersections[0].ToPoint3d_Em(), IslandTopRadiusConst);
        }

        /// <summary>
        /// Both turn circles touch the main line (centre arcTurnRadius off it) and hold the tip
        /// circle from the inside, so their centres lie 12 − 0.75 = 11.25 from the tip centre.
        /// The circle around the tip cuts the offset line twice: one centre on each side of the
        /// secondary axis.
        /// </summary>
        public void CalculateTurnCircles_2()
        {
            Line2d lineL1 = mainLine.GetOffsetLine2d(arcTurnRadius);
            CircularArc2d arcTop = new CircularArc2d(topIslandCircle.CenterPoint2D, arcTurnRadius - IslandTopRadiusConst);
            Point2d[] intersections = arcTop.IntersectWith(lineL1);

            // The left circle is the one on the side of the main line's start.
            Point2d pnt = Helper.GetCloserPoint(intersections, mainLine.StartPoint2D);
            Point2d other = intersections[0] == pnt ? intersections[1] : intersections[0];

            leftTurnCircle = new CircleInfo(pnt.ToPoint3d_Em(), arcTurnRadius);
            rightTurnCircle = new CircleInfo(other.ToPoint3d_Em(), arcTurnRadius);
        }

        public void CalculateBotIslandCircle_3()
        {
            Line2d axis = secondaryLine.GetLine2d();
            Line2d bottomLine = mainLine.GetOffsetLine2d(roadWidthAndOffset);
            Point2d[] intersections = axis.IntersectWith(bottomLine);

            // The end is rounded with the same radius as the tip.
            Point2d pnt = intersections[0] + (secondaryLine.GetVector2d().GetNormal() * IslandTopRadiusConst);
            botIslandCircle = new CircleInfo(pnt.ToPoint3d_Em(), IslandTopRadiusConst);
        }

        /// <summary>
        /// Each side is the outer tangent from a turn circle to the end circle. The island lies
        /// inside both turn circles near the tip, so the side that goes on from the left circle is
        /// the tangent on the right circle's side, and the other way round.
        /// </summary>
        public void CalculateSideLines_4()
        {
            CircularArc3d bot = new CircularArc3d(botIslandCircle.CenterPoint, Vector3d.ZAxis, botIslandCircle.Radius);
            CircularArc3d left = new CircularArc3d(leftTurnCircle.CenterPoint, Vector3d.ZAxis, leftTurnCircle.Radius);
            CircularArc3d right = new CircularArc3d(rightTurnCircle.CenterPoint, Vector3d.ZAxis, rightTurnCircle.Radius);

            lineLeft = BigIslandHighAngle.GetCloserTangent(Helper.GetTangentsToCircle(bot, left), leftTurnCircle.CenterPoint2D, rightTurnCircle.CenterPoint2D);
            lineRight = BigIslandHighAngle.GetCloserTangent(Helper.GetTangentsToCircle(bot, right), rightTurnCircle.CenterPoint2D, leftTurnCircle.CenterPoint2D);
        }

        public void DrawIsland()
        {
            // Directions from a circle centre to its touching points; for circles touching from
            // inside the touching point lies on the line through both centres.
            double angleLeftTop = new LineInfo(topIslandCircle.CenterPoint, leftTurnCircle.CenterPoint).GetVector2d().Angle;
            double angleRightTop = new LineInfo(topIslandCircle.CenterPoint, rightTurnCircle.CenterPoint).GetVector2d().Angle;
            double angleLeftLine = new LineInfo(lineLeft.StartPoint, leftTurnCircle.CenterPoint).GetVector2d().Angle;
            double angleRightLine = new LineInfo(lineRight.StartPoint, rightTurnCircle.CenterPoint).GetVector2d().Angle;
            double angleBotLeft = new LineInfo(lineLeft.EndPoint, botIslandCircle.CenterPoint).GetVector2d().Angle;
            double angleBotRight = new LineInfo(lineRight.EndPoint, botIslandCircle.CenterPoint).GetVector2d().Angle;

            // Every piece of this island is the short way round its circle.
            DrawArc(topIslandCircle, angleLeftTop, angleRightTop);
            DrawArc(leftTurnCircle, angleLeftLine, angleLeftTop);
            DrawArc(rightTurnCircle, angleRightTop, angleRightLine);
            DrawArc(botIslandCircle, angleBotLeft, angleBotRight);
            Helper.DrawLine(lineLeft.StartPoint, lineLeft.EndPoint);
            Helper.DrawLine(lineRight.StartPoint, lineRight.EndPoint);
        }

        /// <summary>
        /// Draws the arc from one angle to the other the short way: an Arc runs counter-clockwise,
        /// so for a sweep over half a turn the angles are swapped.
        /// </summary>
        private void DrawArc(CircleInfo circle, double startAngle, double endAngle)
        {
            if (Helper.NormalizeAngleRad(endAngle - startAngle) > Math.PI)
            {
                double temp = startAngle;
                startAngle = endAngle;
                endAngle = temp;
            }

            Helper.DrawArc(circle.CenterPoint, circle.Radius, startAngle, endAngle);
        }
    }
}
