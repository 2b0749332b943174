using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Islands
{
    /// <summary>
    /// Fahrbahnteiler an der Zufahrt eines Kreisverkehrs. Die Insel liegt symmetrisch auf der
    /// Achse der Zufahrt: eine gerade Kante 1.5 vor dem Kreisrand mit gerundeten Ecken, zwei
    /// hohle Seiten (Kreisstücke R = 30) bis zum Ende der Querungsstelle, zwei gerade Seiten und
    /// ein runder Abschluss 25 vom Kreis. Die Flächen werden mit FillCircleIsland gefüllt: oben und
    /// unten grün, die Querungsstelle grau.
    /// </summary>
    public class CircleIsland : Island
    {
        //Constants
        private const double CircleLineOffsetConst = 1.5;
        private const double IslandTopWidthConst = 6.0;
        private const double IslandMidWidthConst = 3.0;
        private const double MidTopConst = 8.0;
        private const double MidBotConst = 12.0;
        private const double IslandLenghtConst = 25.0;
        private const double SideCircleRadiusConst = 30.0;
        private const double IslandTopRadiusConst = 0.75;

        private CircleInfo mainCircle;

        //Temporary Objects
        private Point2d topPoint;
        private Vector2d outward;
        private Vector2d across;
        private LineInfo topLine;
        private CircleInfo leftSideCircle;
        private CircleInfo rightSideCircle;
        private Point2d leftMidPoint;
        private Point2d rightMidPoint;
        private CircleInfo leftCornerCircle;
        private CircleInfo rightCornerCircle;
        private CircleInfo botIslandCircle;
        private LineInfo leftLine;
        private LineInfo rightLine;

        /// <summary>
        /// The factory passes the axis of the approach road as both lines; it starts near the
        /// centre of the circle.
        /// </summary>
        public CircleIsland(Editor e, Database d, LineInfo ml, LineInfo sl, CircleInfo circle) : base(e, d, ml, sl)
        {
            mainCircle = circle;
        }

        public override void CreateIsland()
        {
            // Each step reads the points and circles of the steps before it.
            CalculateTopLine_1();
            CalculateSideCircles_2();
            CalculateCornerCircles_3();
            CalculateBotLines_4();
            DrawIsland();
        }

        /// <summary>
        /// The top edge is square to the axis, CircleLineOffsetConst outside the circle where the
        /// approach axis meets it.
        /// </summary>
        public void CalculateTopLine_1()
        {
            // The line points towards its start, the circle centre; outward is the other way.
            outward = mainLine.GetVector2d().GetNormal() * -1;
            across = outward.GetPerpendicularVector();

            CircularArc2d circle = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius);
            Point2d[] intersections = circle.IntersectWith(mainLine.GetLine2d());
            Point2d edgePoint = Helper.GetCloserPoint(intersections, mainLine.EndPoint2D);

            topPoint = edgePoint + (outward * CircleLineOffsetConst);
            topLine = new LineInfo((topPoint + (across * IslandTopWidthConst)).ToPoint3d_Em(), (topPoint - (across * IslandTopWidthConst)).ToPoint3d_Em());
        }

        /// <summary>
        /// Each side circle runs through a top corner (half the top width off the axis) and the
        /// end of the crossing (half the middle width off the axis); of the two circles of radius 30
        /// through both points, the one whose centre lies outside the island makes the side hollow.
        /// Seen from the tail towards the circle, left is the side opposite to "across".
        /// </summary>
        public void CalculateSideCircles_2()
        {
            Point2d leftTop = topPoint - (across * (IslandTopWidthConst / 2));
            Point2d rightTop = topPoint + (across * (IslandTopWidthConst / 2));
            leftMidPoint = topPoint + (outward * MidBotConst) - (across * (IslandMidWidthConst / 2));
            rightMidPoint = topPoint + (outward * MidBotConst) + (across * (IslandMidWidthConst / 2));

            Point2d[] intersections = new CircularArc2d(leftTop, SideCircleRadiusConst).IntersectWith(new CircularArc2d(leftMidPoint, SideCircleRadiusConst));
            Point2d farPoint = topPoint - (across * SideCircleRadiusConst * 2);
            leftSideCircle = new CircleInfo(Helper.GetCloserPoint(intersections, farPoint).ToPoint3d_Em(), SideCircleRadiusConst);

            intersections = new CircularArc2d(rightTop, SideCircleRadiusConst).IntersectWith(new CircularArc2d(rightMidPoint, SideCircleRadiusConst));
            farPoint = topPoint + (across * SideCircleRadiusConst * 2);
            rightSideCircle = new CircleInfo(Helper.GetCloserPoint(intersections, farPoint).ToPoint3d_Em(), SideCircleRadiusConst);
        }

        /// <summary>
        /// A corner circle of radius 0.75 touches the top edge from inside the island (its centre
        /// on the edge moved 0.75 outward) and the side circle from outside (its centre 30 + 0.75
        /// from the side circle's centre).
        /// </summary>
        public void CalculateCornerCircles_3()
        {
            Line2d innerTopLine = topLine.GetLine2d();
            innerTopLine = new Line2d(innerTopLine.PointOnLine + (outward * IslandTopRadiusConst), innerTopLine.Direction);

            Point2d[] intersections = new CircularArc2d(leftSideCircle.CenterPoint2D, SideCircleRadiusConst + IslandTopRadiusConst).IntersectWith(innerTopLine);
            leftCornerCircle = new CircleInfo(Helper.GetCloserPoint(intersections, topPoint).ToPoint3d_Em(), IslandTopRadiusConst);

            intersections = new CircularArc2d(rightSideCircle.CenterPoint2D, SideCircleRadiusConst + IslandTopRadiusConst).IntersectWith(innerTopLine);
            rightCornerCircle = new CircleInfo(Helper.GetCloserPoint(intersections, topPoint).ToPoint3d_Em(), IslandTopRadiusConst);
        }

        /// <summary>
        /// From the end of each hollow side a straight line runs to the tangent point on the end
        /// circle (tangent length sqrt(d² − r²), as in SmallIslandLowAngle).
        /// </summary>
        public void CalculateBotLines_4()
        {
            Point2d botCenter = topPoint + (outward * (IslandLenghtConst - IslandTopRadiusConst));
            botIslandCircle = new CircleInfo(botCenter.ToPoint3d_Em(), IslandTopRadiusConst);

            leftLine = new LineInfo(leftMidPoint.ToPoint3d_Em(), GetTangentPoint(leftMidPoint, botCenter - (across * 10)).ToPoint3d_Em());
            rightLine = new LineInfo(rightMidPoint.ToPoint3d_Em(), GetTangentPoint(rightMidPoint, botCenter + (across * 10)).ToPoint3d_Em());
        }

        private Point2d GetTangentPoint(Point2d from, Point2d sidePoint)
        {
            double distance = from.GetDistanceTo(botIslandCircle.CenterPoint2D);
            double tangentLength = Math.Sqrt(Math.Pow(distance, 2) - Math.Pow(botIslandCircle.Radius, 2));

            Point2d[] intersections = new CircularArc2d(from, tangentLength).IntersectWith(new CircularArc2d(botIslandCircle.CenterPoint2D, botIslandCircle.Radius));
            return Helper.GetCloserPoint(intersections, sidePoint);
        }

        public void DrawIsland()
        {
            FillCircleIsland fill = new FillCircleIsland(database);

            // Touching points: on the top edge below the corner centre, on a side circle on the
            // line through both centres.
            Point2d leftTopEnd = leftCornerCircle.CenterPoint2D - (outward * IslandTopRadiusConst);
            Point2d rightTopEnd = rightCornerCircle.CenterPoint2D - (outward * IslandTopRadiusConst);
            fill.topLine = DrawLine(leftTopEnd.ToPoint3d_Em(), rightTopEnd.ToPoint3d_Em());

            double leftCornerToSide = new LineInfo(leftSideCircle.CenterPoint, leftCornerCircle.CenterPoint).GetVector2d().Angle;
            double rightCornerToSide = new LineInfo(rightSideCircle.CenterPoint, rightCornerCircle.CenterPoint).GetVector2d().Angle;
            fill.topLeftArc = DrawArc(leftCornerCircle, (outward * -1).Angle, leftCornerToSide);
            fill.topRightArc = DrawArc(rightCornerCircle, (outward * -1).Angle, rightCornerToSide);

            // Angle 1 at the corner, 3 at the end of the crossing. On the left circle the angles
            // grow from 3 to 1, on the right one from 1 to 3 (as FillCircleIsland draws them).
            fill.leftAngle1 = new LineInfo(leftCornerCircle.CenterPoint, leftSideCircle.CenterPoint).GetVector2d().Angle;
            fill.leftAngle3 = new LineInfo(leftMidPoint.ToPoint3d_Em(), leftSideCircle.CenterPoint).GetVector2d().Angle;
            fill.rightAngle1 = new LineInfo(rightCornerCircle.CenterPoint, rightSideCircle.CenterPoint).GetVector2d().Angle;
            fill.rightAngle3 = new LineInfo(rightMidPoint.ToPoint3d_Em(), rightSideCircle.CenterPoint).GetVector2d().Angle;
            DrawArc(leftSideCircle, fill.leftAngle3, fill.leftAngle1);
            DrawArc(rightSideCircle, fill.rightAngle1, fill.rightAngle3);

            fill.leftLine = DrawLine(leftLine.StartPoint, leftLine.EndPoint);
            fill.rightLine = DrawLine(rightLine.StartPoint, rightLine.EndPoint);

            double botLeft = new LineInfo(leftLine.EndPoint, botIslandCircle.CenterPoint).GetVector2d().Angle;
            double botRight = new LineInfo(rightLine.EndPoint, botIslandCircle.CenterPoint).GetVector2d().Angle;
            fill.botArc = DrawArc(botIslandCircle, botLeft, botRight);

            // The crossing: its upper edge runs across the island from the right to the left and
            // is cut at the side circles, the lower edge joins the ends of the hollow sides.
            Point2d midTop = topPoint + (outward * MidTopConst);
            LineInfo midTopLine = new LineInfo((midTop + (across * IslandTopWidthConst)).ToPoint3d_Em(), (midTop - (across * IslandTopWidthConst)).ToPoint3d_Em());
            LineInfo midBotLine = new LineInfo(rightMidPoint.ToPoint3d_Em(), leftMidPoint.ToPoint3d_Em());
            fill.AddMidLines(midTopLine, midBotLine, leftSideCircle, rightSideCircle);
            fill.Fill();
        }

        /// <summary>
        /// Draws the arc the short way from one angle to the other (an Arc runs counter-clockwise,
        /// so for a sweep over half a turn the angles are swapped) and returns its id.
        /// </summary>
        private ObjectId DrawArc(CircleInfo circle, double startAngle, double endAngle)
        {
            if (Helper.NormalizeAngleRad(endAngle - startAngle) > Math.PI)
            {
                double temp = startAngle;
                startAngle = endAngle;
                endAngle = temp;
            }

            ObjectId arcId;
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Arc arc = new Arc(circle.CenterPoint, circle.Radius, startAngle, endAngle);
                blockTableRecord.AppendEntity(arc);
                transaction.AddNewlyCreatedDBObject(arc, true);
                arc.Layer = "123_Knoten_Inseln";
                arcId = arc.ObjectId;

                transaction.Commit();
            }
            return arcId;
        }

        private ObjectId DrawLine(Point3d startPoint, Point3d endPoint)
        {
            ObjectId lineId;
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Line line = new Line(startPoint, endPoint);
                blockTableRecord.AppendEntity(line);
                transaction.AddNewlyCreatedDBObject(line, true);
                line.Layer = "123_Knoten_Inseln";
                lineId = line.ObjectId;

                transaction.Commit();
            }
            return lineId;
        }
    }
}
