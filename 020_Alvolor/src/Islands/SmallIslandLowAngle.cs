/*
 * Builds an island outline in the drawing from two reference lines, a main line and a secondary
 * line, by chaining constructions of touching circles and lines. CreateIsland runs the steps in a
 * fixed order: read the road width, place a radius-50 main circle, build a cross line, place two
 * turn circles and a small top circle, find a bottom tangent line and a small bottom circle, then
 * draw. Each step stores its result in a field that later steps read, so the steps cannot be
 * reordered or run alone. Drawing adds arcs and one line to model space on one fixed layer, each
 * group in its own committed transaction.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

namespace Alvolor.Islands
{
    /// <summary>
    /// Geometry is worked out in 2D and turned into 3D points with ToPoint3d_Em only when stored or
    /// drawn. mainLine, secondaryLine and database are not declared here and come from the base
    /// class.
    /// </summary>
    class SmallIslandLowAngle : SmallIslandAbstract
    {
        //Constants
        private const double AngleOfAxisRotationConst = 6.0;
        /// <summary>
        /// Added to the road width to get the offset of the bottom line from the main line; with a
        /// road width of 3.5, the bottom line's construction line sits 23.5 from the main line.
        /// </summary>
        private const double RoadOffsetConst = 20;
        /// <summary>
        /// Serves as the main circle's radius and as the secondary line's offset when its center is
        /// found, so the circle touches the secondary line.
        /// </summary>
        private const double MainCircleRadiusConst = 50.0;
        /// <summary>
        /// Shift along the main line's direction that step 2 applies to both ends of the cross
        /// line.
        /// </summary>
        private const double CircleLineOffsetConst = 3;
        /// <summary>
        /// Radius of both small rounding circles at the island's top and bottom; it is also
        /// subtracted from the larger radii to place their centers.
        /// </summary>
        private const double IslandTopRadiusConst = 0.75;

        //Parameters
        private double arcTurnRadius = 12;
        /// <summary>
        /// Set by GetRoadWidth; every later step depends on it, so that call must come first.
        /// </summary>
        private double roadWidth;
        private double roadWidthAndOffset;

        //Temporary Objects
        CircleInfo mainCircle;
        /// <summary>
        /// Built in step 2; it runs perpendicular to the main line. Its start and end points also
        /// decide which of two intersection points later steps keep.
        /// </summary>
        LineInfo lineCircleParOffset;
        CircleInfo leftTurnCircle;
        CircleInfo rightTurnCircle;
        CircleInfo topIslandCircle;
        /// <summary>
        /// Tangent segment found in step 5: its start is on the right turn circle and its end is on
        /// the main circle.
        /// </summary>
        LineInfo lineBottom;
        CircleInfo botIslandCircle;

        public SmallIslandLowAngle(Editor e, Database d, LineInfo ml, LineInfo sl) : base(e, d, ml, sl)
        {
        }

        public override void CreateIsland()
        {
            GetRoadWidth();
            CalculateMainCircle_1();
            CalculateCircleParallelLine_2();
            CalculateTurnCircles_3();
            CalculateLineLeftSide_5();
            CalculateBotIslandCircle_6();
            DrawIsland();

        }

        public void GetRoadWidth()
        {
            // Read from a static member of RoadWidthDialog at call time, so the width in effect
            // when CreateIsland runs is the one used.
            roadWidth = RoadWidthDialog.SmallRoadWidth;
            roadWidthAndOffset = roadWidth + RoadOffsetConst;
        }

        public void CalculateMainCircle_1()
        {            
            // The center must lie roadWidth from the main line and 50 from the secondary line, so
            // both lines are offset along their perpendiculars and crossed.
            Vector2d vector = mainLine.GetVector2d();
            vector = vector.GetNormal();
            vector = vector.GetPerpendicularVector();
            vector *= roadWidth;
            Line2d lineL1 = new Line2d(mainLine.StartPoint2D.Add(vector), mainLine.EndPoint2D.Add(vector));
           
            vector = secondaryLine.GetVector2d();
            vector = vector.GetNormal();
            vector = vector.GetPerpendicularVector();
            vector *= MainCircleRadiusConst;
            Line2d lineS1 = new Line2d(secondaryLine.StartPoint2D.Add(vector), secondaryLine.EndPoint2D.Add(vector));

            // Both offset lines are unbounded, so non-parallel reference lines give a single
            // crossing, which becomes the center.
            Point2d[] intersections = lineL1.IntersectWith(lineS1);
            mainCircle = new CircleInfo(intersections[0].ToPoint3d_Em(), MainCircleRadiusConst);
        }
        public void CalculateCircleParallelLine_2()
        {
            Vector2d vector = mainLine.GetVector2d();
            vector = vector.GetNormal();
            vector = vector.GetPerpendicularVector();
            vector *= roadWidth;
            Line2d lineL1 = new Line2d(mainLine.StartPoint2D.Add(vector), mainLine.EndPoint2D.Add(vector));

            // The main circle's center lies on this same offset line, so the two crossings are the
            // ends of a diameter parallel to the main line; the one nearer the secondary line's
            // start is kept.
            CircularArc2d arc = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius);
            
            Point2d[] intersections = arc.IntersectWith(lineL1);

            Point2d pnt1 = intersections[0];
            if (secondaryLine.StartPoint2D.GetDistanceTo(intersections[0]) > 
                secondaryLine.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                pnt1 = intersections[1];
            }

            // vector is still perpendicular with length roadWidth, so pnt2 lies five road widths
            // away; with a width of 3.5 the cross line is 17.5 long.
            vector = vector * 5;
            Point2d pnt2 = pnt1 + vector;

            vector = mainLine.GetVector2d();
            vector = vector.GetNormal();
            // Shifts both ends 3 units along the main line, so the cross line stands clear of the
            // diameter end it started from.
            vector = vector * CircleLineOffsetConst;

            pnt1 = pnt1 + vector;
            pnt2 = pnt2 + vector;

            lineCircleParOffset = new LineInfo(pnt1.ToPoint3d_Em(), pnt2.ToPoint3d_Em());
        }

        public void CalculateTurnCircles_3()
        {
            // Centers on this line are 12 from the main line, so radius-12 circles centered there
            // touch it.
            Vector2d vector = mainLine.GetVector2d().GetNormal().GetPerpendicularVector();
            vector *= arcTurnRadius;
            Line2d lineL1 = new Line2d(mainLine.StartPoint2D.Add(vector), mainLine.EndPoint2D.Add(vector));

            vector = lineCircleParOffset.GetVector2d().GetNormal().GetPerpendicularVector();
            double radiusOffset = arcTurnRadius;
            vector *= radiusOffset;
            // Offsets the cross line by 12 to the opposite side; crossing it with lineL1 gives a
            // center 12 from both lines, the right turn circle.
            vector *= -1;
            
            Line2d lineOffset = new Line2d(lineCircleParOffset.StartPoint2D.Add(vector), lineCircleParOffset.EndPoint2D.Add(vector));
            Point2d[] intersections = lineL1.IntersectWith(lineOffset);
            rightTurnCircle = new CircleInfo(intersections[0].ToPoint3d_Em(), arcTurnRadius);

            
            // Any center on a ring of radius 50 − 12 = 38 gives a radius-12 circle touching the
            // main circle from inside; crossing that ring with lineL1 also makes it touch the main
            // line.
            CircularArc2d arcRightTurnCircle = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius - arcTurnRadius);
            intersections = arcRightTurnCircle.IntersectWith(lineL1);
            Point2d pnt = intersections[0];
            if (lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[0]) >
                lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                pnt = intersections[1];
            }

            leftTurnCircle = new CircleInfo(pnt.ToPoint3d_Em(), arcTurnRadius);

            // A center 12 − 0.75 = 11.25 from both turn centers puts the 0.75 circle inside each
            // turn circle, touching it; of the two solutions, the one nearer the cross line's
            // start is kept.
            CircularArc2d arcTopIslandCircle = new CircularArc2d(leftTurnCircle.CenterPoint2D, leftTurnCircle.Radius - IslandTopRadiusConst);
            CircularArc2d arcTopIslandCircle2 = new CircularArc2d(rightTurnCircle.CenterPoint2D, rightTurnCircle.Radius - IslandTopRadiusConst);
            intersections = arcTopIslandCircle.IntersectWith(arcTopIslandCircle2);

            pnt = intersections[0];
            if (lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[0]) >
                lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                pnt = intersections[1];
            }

            topIslandCircle = new CircleInfo(pnt.ToPoint3d_Em(), IslandTopRadiusConst);
        }

        public void CalculateLineLeftSide_5()
        {
            Vector2d vector = mainLine.GetVector2d().GetNormal().GetPerpendicularVector();
            vector *= roadWidthAndOffset;
            Line2d lineL1 = new Line2d(mainLine.StartPoint2D.Add(vector), mainLine.EndPoint2D.Add(vector));
            CircularArc2d arcMainCircle = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius);
            // The bottom line's end is where the main circle crosses a line roadWidth + 20 from
            // the main line, taking the crossing nearer the cross line's end.
            Point2d[] intersections = arcMainCircle.IntersectWith(lineL1);
            Point2d startPoint = intersections[0];
            if (lineCircleParOffset.EndPoint2D.GetDistanceTo(intersections[0]) >
                lineCircleParOffset.EndPoint2D.GetDistanceTo(intersections[1]))
            {
                startPoint = intersections[1];
            }

            double distance = startPoint.GetDistanceTo(rightTurnCircle.CenterPoint2D);

            // Tangent length from an outside point: for a distance of 13 and a radius of 12,
            // sqrt(169 − 144) = 5.
            var tangentenLength = Math.Sqrt(Math.Pow(distance, 2) - Math.Pow(rightTurnCircle.Radius, 2));

            // Points on the turn circle that lie one tangent length from startPoint are the
            // tangent points, because the radius to a tangent point meets the tangent at a right
            // angle.
            CircularArc2d arcTangentPoints = new CircularArc2d(startPoint, tangentenLength);
            CircularArc2d arcRightTurnCircle = new CircularArc2d(rightTurnCircle.CenterPoint2D, rightTurnCircle.Radius);

            intersections = arcTangentPoints.IntersectWith(arcRightTurnCircle);
            Point2d endPoint = intersections[0];
            if (lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[0]) >
                lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                endPoint = intersections[1];
            }

            lineBottom = new LineInfo(endPoint.ToPoint3d_Em(), startPoint.ToPoint3d_Em());
        }

        public void CalculateBotIslandCircle_6()
        {
            // Offsetting the bottom line by 0.75 to its negative side and crossing it with a ring
            // of radius 49.25 gives a center 0.75 from that line and touching the main circle from
            // inside; the crossing nearer the line's end on the main circle is kept.
            Vector2d vector = lineBottom.GetVector2d().GetNormal().GetPerpendicularVector();
            vector *= IslandTopRadiusConst;
            vector *= -1;
            Line2d lineBottom2 = new Line2d(lineBottom.StartPoint2D.Add(vector), lineBottom.EndPoint2D.Add(vector));

            CircularArc2d arcMainCircle = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius - IslandTopRadiusConst);
            Point2d[] intersections = arcMainCircle.IntersectWith(lineBottom2);
            Point2d pnt = intersections[0];
            if (lineBottom.EndPoint2D.GetDistanceTo(intersections[0]) >
                lineBottom.EndPoint2D.GetDistanceTo(intersections[1]))
            {
                pnt = intersections[1];
            }
            botIslandCircle = new CircleInfo(pnt.ToPoint3d_Em(), IslandTopRadiusConst);
        }

        /// <summary>
        /// Angles come from Vector2d.Angle, in radians counterclockwise from the X axis, and Arc
        /// runs counterclockwise from start to end angle, so swapping a pair draws the other part
        /// of the circle.
        /// </summary>
        public void DrawIsland()
        {
            //Top Arc            
            LineInfo arcLine = new LineInfo(topIslandCircle.CenterPoint, leftTurnCircle.CenterPoint);
            Vector2d vectorLeftTop = arcLine.GetVector2d();
            double angleLeftTop = vectorLeftTop.Angle;
            arcLine = new LineInfo(topIslandCircle.CenterPoint, rightTurnCircle.CenterPoint);
            Vector2d vectorRightTop = arcLine.GetVector2d();
            double angleRightTop = vectorRightTop.Angle;
            // The top arc is bounded by the angles of the segments from the top circle's center to
            // each turn circle's center.
            DrawTopArc(angleLeftTop, angleRightTop);

            //Left and Right Arc            
            arcLine = new LineInfo(lineBottom.StartPoint, rightTurnCircle.CenterPoint);
            Vector2d vectorBot = arcLine.GetVector2d();
            double angleBot = vectorBot.Angle;

            arcLine = new LineInfo(leftTurnCircle.CenterPoint, mainCircle.CenterPoint);
            Vector2d vectorLeft = arcLine.GetVector2d();
            double angleLeft = vectorLeft.Angle;

            // The right turn circle's arc runs from angleRightTop to angleBot and the left one's
            // from angleLeft to angleLeftTop, reusing the angles computed for the top arc.
            DrawLeftAndRightArc(angleRightTop, angleBot, angleLeft, angleLeftTop);
            

            //bottom Line and right Arc

            vectorLeft = lineBottom.GetVector2d();
            vectorLeft = vectorLeft.GetNormal();
            vectorLeft = vectorLeft.GetPerpendicularVector();
            // This Line2d overload takes a point and a direction, giving the perpendicular to the
            // bottom line through the bottom circle's center; its crossing with the bottom line is
            // the foot point where the bottom circle touches that line.
            Line2d centerLine2d1 = new Line2d(botIslandCircle.CenterPoint2D, vectorLeft);
            Line2d centerLine2d2 = new Line2d(lineBottom.StartPoint2D, lineBottom.EndPoint2D);

            Point2d[] intersections = centerLine2d1.IntersectWith(centerLine2d2);
            Point2d pnt = intersections[0];

            arcLine = new LineInfo(botIslandCircle.CenterPoint, mainCircle.CenterPoint);
            vectorBot = arcLine.GetVector2d();
            double angle1 = vectorBot.Angle;
            // Draws the straight edge from the bottom line's start to the foot point, and the
            // main-circle arc from angle1 to angleLeft.
            DrawLineAndArc(lineBottom.StartPoint, pnt.ToPoint3d_Em(),angle1, angleLeft);

            //Bottom Arc
            arcLine = new LineInfo(pnt.ToPoint3d_Em(), botIslandCircle.CenterPoint);
            vectorBot = arcLine.GetVector2d();
            double angle2 = vectorBot.Angle;
            // The bottom rounding arc ends at angle1, the same angle that starts the main-circle
            // arc.
            DrawBotArc(angle2, angle1);
        }

        private void DrawTopArc(double startAngle, double endAngle)
        {            
            // Model space is opened for write so the arc can be appended, and the new object is
            // registered with the transaction; if Commit is not reached, disposing the transaction
            // discards the arc.
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Arc arc1 = new Arc(topIslandCircle.CenterPoint, topIslandCircle.Radius, startAngle, endAngle);
                blockTableRecord.AppendEntity(arc1);
                transaction.AddNewlyCreatedDBObject(arc1, true);
                arc1.Layer = "123_Knoten_Inseln";
                transaction.Commit();               
            }

        }

        /// <summary>
        /// The parameters named Left set the right turn circle's arc and those named Right set the
        /// left turn circle's arc.
        /// </summary>
        private void DrawLeftAndRightArc(double startAngleLeft, double endAngleLeft, double startAngleRight, double endAngleRight)
        {
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Arc arc1 = new Arc(rightTurnCircle.CenterPoint, rightTurnCircle.Radius, startAngleLeft, endAngleLeft);
                Arc arc2 = new Arc(leftTurnCircle.CenterPoint, leftTurnCircle.Radius, startAngleRight, endAngleRight);

                blockTableRecord.AppendEntity(arc1);
                transaction.AddNewlyCreatedDBObject(arc1, true);

                blockTableRecord.AppendEntity(arc2);
                transaction.AddNewlyCreatedDBObject(arc2, true);

                arc1.Layer = "123_Knoten_Inseln";
                arc2.Layer = "123_Knoten_Inseln";

                transaction.Commit();
            }
        }

        /// <summary>
        /// Draws the straight bottom edge and the main-circle arc in one transaction, so they are
        /// committed together.
        /// </summary>
        private void DrawLineAndArc(Point3d leftStart, Point3d leftEnd, double startAngleRight, double endAngleRight)
        {
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Line line1 = new Line(leftStart, leftEnd);
                Arc arc1 = new Arc(mainCircle.CenterPoint, mainCircle.Radius, startAngleRight, endAngleRight);

                blockTableRecord.AppendEntity(line1);
                transaction.AddNewlyCreatedDBObject(line1, true);

                blockTableRecord.AppendEntity(arc1);
                transaction.AddNewlyCreatedDBObject(arc1, true);

                line1.Layer = "123_Knoten_Inseln";
                arc1.Layer = "123_Knoten_Inseln";

                transaction.Commit();
            }
        }

        private void DrawBotArc(double startAngle, double endAngle)
        {
            using (Transaction transaction = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = transaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = transaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                
                // Uses the bottom rounding circle's center and 0.75 radius with the angles chosen
                // in DrawIsland.
                Arc arc1 = new Arc(botIslandCircle.CenterPoint, botIslandCircle.Radius, startAngle, endAngle);
                blockTableRecord.AppendEntity(arc1);
                transaction.AddNewlyCreatedDBObject(arc1, true);
                arc1.Layer = "123_Knoten_Inseln";
                transaction.Commit();
            }

        }
    }
}
