/*
 * Builds a small traffic island in the corner between the base class's mainLine and secondaryLine,
 * then draws it into model space as arcs and one line. CreateIsland runs the calculation steps in
 * a fixed order. Each step stores a CircleInfo or LineInfo field that later steps read, so a step
 * cannot run before the ones that precede it. Every shape comes from perpendicular offsets of the
 * axes and from line/circle or circle/circle intersections. Where two intersection points result,
 * the code keeps the one nearer to a reference point. DrawIsland turns the stored circles and
 * points into entities on the layer "123_Knoten_Inseln", with one transaction per draw helper.
 */
using Alvolor.Islands;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor.Islands
{
    /// <summary>
    /// Bildet die Sehnen-Verflechtungs-Insel im Winkel ab.
    /// </summary>
    class SmallIslandHighAngle : SmallIslandAbstract
    {
        /// <summary>
        /// Radius of both corner circles from step 3. It sets the 12 offset from mainLine and the
        /// 50 - 12 = 38 ring that places the right corner circle inside the main circle.
        /// </summary>
        private double arcTurnRadius = 12;

        /// <summary>
        /// Filled by GetRoadWidth; distance of the right-lane line from mainLine in steps 1 and 2.
        /// </summary>
        private double roadWidth;
        /// <summary>
        /// roadWidth plus 20, so the line used in step 5 runs 20 units beyond the main circle's
        /// center line, e.g. 3.5 + 20 = 23.5.
        /// </summary>
        private double roadWidthAndOffset;

        private const double AngleOfAxisRotationConst = 6;
        private const double RoadOffsetConst = 20;
        /// <summary>
        /// The main circle's center is placed this far from secondaryLine, so the circle touches
        /// the secondary axis.
        /// </summary>
        private const double MainCircleRadiusConst = 50;
        private const double CircleLineOffsetConst = 3;
        /// <summary>
        /// Radius of both small end roundings; it is also subtracted from the larger radii to place
        /// their centers.
        /// </summary>
        private const double IslandTopRadiusConst = 0.75;

        /// <summary>
        /// These fields stay null until their step has run; DrawIsland reads all of them.
        /// </summary>
        private CircleInfo mainCircle;
        private LineInfo lineCircleParOffset;
        private CircleInfo leftTurnCircle;
        private CircleInfo rightTurnCircle;
        private CircleInfo topIslandCircle;
        private LineInfo lineBottom;
        private CircleInfo botIslandCircle;

        /// <summary>
        /// Konstruktor, Übergabe von Daten.
        /// </summary>
        /// <param name="e">Editor</param>
        /// <param name="d">Datenbank</param>
        /// <param name="ml">Hauptachse, linke Linie, Referenzlinie</param>
        /// <param name="sl">Nebenachse, rechte Linie</param>
        public SmallIslandHighAngle(Editor e, Database d, LineInfo ml, LineInfo sl) : base(e, d, ml, sl)
        {
        }

        /// <summary>
        /// Erzeugt/Zeichnet die kleine Insel der Sehnenvelchtung mit dem Winkel à 75° und ~ 90°.
        /// Es folgt nach teilweise Theoretische Methoden, aber mehr gegenstandsbasierte Methoden.
        /// 1. Hauptkreis
        /// 2. Linie parallel zur Nebenachse, beinhaltet der Hauptkreis
        /// 3. 2 Kreisstücke die beim rechte Ende der Linie 2 enden
        /// 5. Linie links
        /// 6. Unterer Kreis
        /// </summary>
        public override void CreateIsland()
        {
            // 0.
            GetRoadWidth();
            // 1.
            CalculateMainCircle_1();
            // 2.
            CalculateCircleParallelLine_2();
            // 3.
            CalculateTurnCircles_3();
            // 5.
            CalculateLineLeftSide_5();
            // 6.
            CalculateBotIslandCircle_6();
            // Draw island.
            DrawIsland();
        }

        /// <summary>
        /// Ruft den Wert fuer die rechte Fahrbahn ab.
        /// </summary>
        public void GetRoadWidth()
        {
            // Read from a static value when called, so the dialog value must be set before
            // CreateIsland.
            roadWidth = RoadWidthDialog.SmallRoadWidth;
            roadWidthAndOffset = roadWidth + RoadOffsetConst;
        }

        /// <summary>
        /// Berechnet den Hauptkreis.
        /// </summary>
        public void CalculateMainCircle_1()
        {
            // Unit perpendicular of mainLine scaled to roadWidth; the same direction is reused in
            // steps 2, 3 and 5, so all these offset lines lie on one side of mainLine.
            Vector2d distVector = mainLine.GetVector2d();

            distVector = distVector.GetNormal();

            distVector = distVector.GetPerpendicularVector();

            distVector *= roadWidth;

            // Linie der rechten Fahrbahn
            Line2d modMainLine = new Line2d(
                mainLine.StartPoint2D.Add(distVector),
                mainLine.EndPoint2D.Add(distVector));

            // The secondary offset uses secondaryLine's own perpendicular, and the sign flip moves
            // it to the opposite side of that perpendicular.
            distVector = secondaryLine.GetVector2d();

            distVector = distVector.GetNormal();

            distVector = distVector.GetPerpendicularVector();

            distVector *= MainCircleRadiusConst;

            distVector *= -1;

            // Linie parallel per Radius
            Line2d modOffsetMainLine = new Line2d(
                secondaryLine.StartPoint2D.Add(distVector),
                secondaryLine.EndPoint2D.Add(distVector));

            // Both are infinite Line2d objects, so the crossing may lie outside the drawn
            // segments; the axes must not be parallel or no intersection exists. The resulting
            // center lies roadWidth from mainLine and 50 from secondaryLine.
            Point2d[] intersections = modMainLine.IntersectWith(modOffsetMainLine);

            mainCircle = new CircleInfo(
                intersections[0].ToPoint3d_Em(),
                MainCircleRadiusConst);
        }

        /// <summary>
        /// Legt die Linie rechts Mittig mit 90° an der Nebenachse.
        /// </summary>
        public void CalculateCircleParallelLine_2()
        {
            // This rebuilds the same right-lane line as step 1, so the main circle's center lies
            // on it.
            Vector2d vectorN = mainLine.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();

            vectorN *= roadWidth;

            // Linie der rechten Fahrbahn
            Line2d modMainLine = new Line2d(
                mainLine.StartPoint2D.Add(vectorN),
                mainLine.EndPoint2D.Add(vectorN));

            CircularArc2d outerCircle = new CircularArc2d(
                mainCircle.CenterPoint2D,
                mainCircle.Radius);

            // Because the center lies on this line, there are always exactly two intersections, 50
            // units to either side along mainLine's direction.
            Point2d[] circleIntersections = outerCircle.IntersectWith(modMainLine);

            Point2d nearestPoint = circleIntersections[0];

            // The intersection nearer to the start of the secondary axis is kept.
            if (secondaryLine.StartPoint2D.GetDistanceTo(circleIntersections[0])
            > secondaryLine.StartPoint2D.GetDistanceTo(circleIntersections[1]))
            {
                nearestPoint = circleIntersections[1];
            }

            // vectorN is already roadWidth long, so the segment becomes 5 * roadWidth long, e.g.
            // 3.5 gives 17.5.
            vectorN *= 5;

            Point2d endNearestPoint = nearestPoint + vectorN;

            // Both ends are then shifted 3 units against mainLine's direction.
            Vector2d vectorNb = mainLine.GetVector2d();
            vectorNb = vectorNb.GetNormal();
            vectorNb *= 3;
            vectorNb *= -1;

            nearestPoint += vectorNb;
            endNearestPoint += vectorNb;

            // The resulting segment is perpendicular to mainLine. Its StartPoint serves as the
            // reference point for the choices in steps 3 and 5.
            lineCircleParOffset =
                new LineInfo(nearestPoint.ToPoint3d_Em(),
                endNearestPoint.ToPoint3d_Em());
        }

        /// <summary>
        /// Legt die Kreisstuecke fuer die Ecken.
        /// Radius nach belieben einstellbar.
        /// Da im Zeitrahmen uns kein Algrotithmus einfaellt um den Winkel zu berechnen,
        /// mruss hier manuell der R als verwendeter Rdius eingegeben werden.
        /// 
        /// Vorrausichtlicher Winkel
        /// 75° bei 12m.
        /// </summary>
        public void CalculateTurnCircles_3()
        {
            // This line lies 12 from mainLine, on the same side as the right-lane line.
            Vector2d vectorN = mainLine.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();

            vectorN *= arcTurnRadius;

            // Linie der umgebogenen rechten Fahrbahn
            Line2d modMainLine = new Line2d(
                mainLine.StartPoint2D.Add(vectorN),
                mainLine.EndPoint2D.Add(vectorN));

            // The perpendicular of a segment that is perpendicular to mainLine runs parallel to
            // mainLine. The mid line is therefore the segment's line moved 12 along the main axis.
            vectorN = lineCircleParOffset.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();

            double offsetLeftCircle = arcTurnRadius;

            vectorN *= offsetLeftCircle;

            // (Gedachte) Linie in der Mitte des Kreises fuer die Eckungspunkt-Berechnung.
            Line2d midLineLeftCircle = new Line2d(
                lineCircleParOffset.StartPoint2D.Add(vectorN),
                lineCircleParOffset.EndPoint2D.Add(vectorN));

            // The two lines are perpendicular, so they meet once. A circle of radius 12 there
            // touches both mainLine and the segment's line, which rounds that corner.
            Point2d[] intersections = modMainLine.IntersectWith(midLineLeftCircle);
            leftTurnCircle = new CircleInfo(
                intersections[0].ToPoint3d_Em(), arcTurnRadius);

            // Ring of radius 50 - 12 = 38 around the main center. Any 12-radius circle centered on
            // it touches the main circle from inside.
            CircularArc2d rightOuterCircle = new CircularArc2d(
                mainCircle.CenterPoint2D,
                mainCircle.Radius - arcTurnRadius);

            // Both offsets use the same unit perpendicular, so the main center lies |roadWidth -
            // 12| from this line, e.g. 8.5 for roadWidth 3.5. An intersection needs that distance
            // below 38.
            intersections = rightOuterCircle.IntersectWith(modMainLine);

            Point2d nearestPoint = intersections[0];

            if (lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[0])
            > lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                nearestPoint = intersections[1];
            }

            rightTurnCircle = new CircleInfo(
                nearestPoint.ToPoint3d_Em(), arcTurnRadius);

            // Circles of radius 12 - 0.75 = 11.25 around both corner centers. They intersect only
            // if the centers are at most 22.5 apart.
            CircularArc2d leftCircle = new CircularArc2d(
                leftTurnCircle.CenterPoint2D,
                leftTurnCircle.Radius - IslandTopRadiusConst);

            CircularArc2d rightCircle = new CircularArc2d(
                rightTurnCircle.CenterPoint2D,
                rightTurnCircle.Radius - IslandTopRadiusConst);

            intersections = leftCircle.IntersectWith(rightCircle);

            // Of the two crossing points, the one nearer to the segment start is kept.
            Point2d topPoint = intersections[0];

            if (lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[0])
                >
                lineCircleParOffset.StartPoint2D.GetDistanceTo(intersections[1]))
            {
                topPoint = intersections[1];
            }

            // A 0.75 circle whose center lies 11.25 from each corner center touches both corner
            // circles from inside, which forms the rounded tip.
            topIslandCircle = new CircleInfo(
                topPoint.ToPoint3d_Em(),
                IslandTopRadiusConst);
        }

        /// <summary>
        /// Legt die untere Linie der Insel, von der Schnittstelle mit dem Hauptkreis bis zum linken Kreisstueck.
        /// </summary>
        public void CalculateLineLeftSide_5()
        {
            Vector2d vectorN = mainLine.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();

            // This line lies roadWidth + 20 from mainLine, so it lies 20 from the main center. It
            // therefore always cuts the circle twice, at a half-chord of sqrt(2500 - 400) ≈ 45.83.
            vectorN *= roadWidthAndOffset;

            // (Gedachte) Linie links der Hauptachse
            Line2d leftMainLine = new Line2d(
                mainLine.StartPoint2D.Add(vectorN),
                mainLine.EndPoint2D.Add(vectorN));

            // Kreis fuer die Berechnung
            CircularArc2d circleQ = new CircularArc2d(
                mainCircle.CenterPoint2D,
                mainCircle.Radius);

            Point2d[] circleIntersections = circleQ.IntersectWith(leftMainLine);

            Point2d nearestPoint = circleIntersections[0];

            // The intersection nearer to the segment end becomes the outer end of the bottom edge.
            if (lineCircleParOffset.EndPoint2D.GetDistanceTo(circleIntersections[0])
            > lineCircleParOffset.EndPoint2D.GetDistanceTo(circleIntersections[1]))
            {
                nearestPoint = circleIntersections[1];
            }

            // Tangent construction: from an outer point at distance d, the tangent length to a
            // circle of radius r is sqrt(d² - r²), e.g. d 13 and r 12 give 5. If the point lies
            // inside the left corner circle, Math.Sqrt returns NaN.
            double nearestPointToTurnCircleCP =
                nearestPoint.GetDistanceTo(leftTurnCircle.CenterPoint2D);

            CircularArc2d tmpTempArc = new CircularArc2d(
                nearestPoint,
                Math.Sqrt(
                    Math.Pow(nearestPointToTurnCircleCP, 2) -
                    Math.Pow(leftTurnCircle.Radius, 2))
                );

            CircularArc2d tmpTempArc2 = new CircularArc2d(
                leftTurnCircle.CenterPoint2D,
                leftTurnCircle.Radius);

            // The circle of tangent-length radius meets the corner circle at the two tangent
            // points.
            circleIntersections = tmpTempArc.IntersectWith(tmpTempArc2);

            Point2d result = lineCircleParOffset.StartPoint2D;
            Point2d bottomPoint = circleIntersections[0];

            // The tangent point nearer to the segment start is kept.
            if (result.GetDistanceTo(circleIntersections[0])
                >
                result.GetDistanceTo(circleIntersections[1]))
            {
                bottomPoint = circleIntersections[1];
            }

            // StartPoint lies on the left corner circle and EndPoint on the main circle.
            lineBottom = new LineInfo(
                bottomPoint.ToPoint3d_Em(),
                nearestPoint.ToPoint3d_Em());
        }

        /// <summary>
        /// Berechnet den Mittelpunkt des unteren Inseleren Kreises.
        /// </summary>
        public void CalculateBotIslandCircle_6()
        {
            Vector2d vectorN = lineBottom.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();

            // The bottom line is shifted 0.75 along its own perpendicular to carry the bottom
            // rounding's center.
            vectorN *= IslandTopRadiusConst;

            Line2d modBottomLine = new Line2d(
                lineBottom.StartPoint2D.Add(vectorN),
                lineBottom.EndPoint2D.Add(vectorN));

            // Ring of radius 49.25. A center on it and on the shifted line is 0.75 from both the
            // main circle and the bottom line, so the 0.75 circle touches both.
            CircularArc2d modOuterCircle = new CircularArc2d(
                mainCircle.CenterPoint2D,
                (mainCircle.Radius - IslandTopRadiusConst));

            Point2d[] modOuterCircleIntersections =
                modOuterCircle.IntersectWith(modBottomLine);

            Point2d nearestPoint = modOuterCircleIntersections[0];

            // The choice is measured from the main-circle end of the bottom line.
            if (lineBottom.EndPoint2D.GetDistanceTo(modOuterCircleIntersections[0])
                >
                lineBottom.EndPoint2D.GetDistanceTo(modOuterCircleIntersections[1])
                )
            {
                nearestPoint = modOuterCircleIntersections[1];
            }

            botIslandCircle = new CircleInfo(
                nearestPoint.ToPoint3d_Em(),
                IslandTopRadiusConst);
        }

        /// <summary>
        /// Zeichnet alle gebrauchte Linien.
        /// Linien wurd einfach verbunden, dadurch ergibt sich die Form.
        /// </summary>
        public void DrawIsland()
        {
            // Vector2d.Angle gives radians. This is the direction from the tip center toward the
            // left corner center and serves as the tip arc's start.
            double startAngle =
                new LineInfo(topIslandCircle.CenterPoint, leftTurnCircle.CenterPoint).GetVector2d().Angle;

            double oppositeStartAngle =
                new LineInfo(topIslandCircle.CenterPoint, rightTurnCircle.CenterPoint).GetVector2d().Angle;

            DrawTopArc(startAngle, oppositeStartAngle);

            // Direction from the bottom line's tangent point toward the left corner center.
            double bottomStartAngle =
                new LineInfo(lineBottom.StartPoint, leftTurnCircle.CenterPoint).GetVector2d().Angle;

            // Direction from the right corner center toward the main center. It ends the right
            // corner arc and starts the main-circle arc.
            double innerAngle =
                new LineInfo(rightTurnCircle.CenterPoint, mainCircle.CenterPoint).GetVector2d().Angle;

            // The first pair of angles goes to the arc on rightTurnCircle and the second pair to
            // the arc on leftTurnCircle.
            DrawLeftAndRightArc(oppositeStartAngle,
                                innerAngle, //endAngle
                                bottomStartAngle, //startAngle
                                startAngle); //endAngle

            Vector2d vectorN = lineBottom.GetVector2d();

            vectorN = vectorN.GetNormal();

            vectorN = vectorN.GetPerpendicularVector();
            vectorN *= -1;

            // Line2d(point, direction) builds an infinite line through the bottom rounding's
            // center, perpendicular to the bottom line.
            Line2d mod2BottomLine = new Line2d(
                botIslandCircle.CenterPoint2D,
                vectorN);

            Line2d mod2ModBottomLine = new Line2d(
                lineBottom.StartPoint2D,
                lineBottom.EndPoint2D);

            // The two lines are perpendicular and always meet once, at the foot point where the
            // bottom rounding touches the bottom line.
            Point2d[] mod2Intersections = mod2BottomLine.IntersectWith(mod2ModBottomLine);
            Point2d midArcIslPoint = mod2Intersections[0];

            // startAngle is reused here as the direction from the bottom rounding's center toward
            // the main center.
            startAngle = new LineInfo(
                botIslandCircle.CenterPoint,
                mainCircle.CenterPoint).GetVector2d().Angle;

            // The straight edge stops at the foot point, not at lineBottom.EndPoint. The
            // main-circle arc runs from the corner-side angle to the bottom rounding's angle.
            DrawLineAndArc(
                lineBottom.StartPoint,
                midArcIslPoint.ToPoint3d_Em(),
                innerAngle,
                startAngle);

            // Direction from the foot point toward the bottom rounding's center, used as that
            // arc's end.
            oppositeStartAngle = new LineInfo(
                    midArcIslPoint.ToPoint3d_Em(),
                    botIslandCircle.CenterPoint).GetVector2d().Angle;

            DrawBotArc(startAngle, //start
                       oppositeStartAngle); //end
        }

        /// <summary>
        /// Zeichnet die Arc der oberen runden Insel.
        /// </summary>
        /// <param name="startAngle">Start-Winkel</param>
        /// <param name="endAngle">End-Winkel</param>
        private void DrawTopArc(double startAngle, double endAngle)
        {
            // Each draw helper commits its own transaction, so entities from helpers that already
            // ran stay in the drawing if a later one throws.
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // AutoCAD arcs take radians and run counterclockwise from the start angle to the
                // end angle.
                Autodesk.AutoCAD.DatabaseServices.Arc arc = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    topIslandCircle.CenterPoint,
                    topIslandCircle.Radius,
                    startAngle,
                    endAngle);

                btr.AppendEntity(arc);

                tr.AddNewlyCreatedDBObject(arc, true);

                arc.Layer = "123_Knoten_Inseln";

                tr.Commit();
            }
        }

        /// <summary>
        /// Zeichnet die linken und rechten kleinen Arcs.
        /// </summary>
        /// <param name="startAngleLeft">Startwinkel links</param>
        /// <param name="endAngleLeft">Endwinkel links</param>
        /// <param name="startAngleRight">Startwinkel rechts</param>
        /// <param name="endAngleRight">Endwinkel rechts</param>
        private void DrawLeftAndRightArc(
            double startAngleLeft, double endAngleLeft,
            double startAngleRight, double endAngleRight)
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // The arc named left is built on rightTurnCircle, and the arc named right on
                // leftTurnCircle.
                Autodesk.AutoCAD.DatabaseServices.Arc arcLeft = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    rightTurnCircle.CenterPoint,
                    rightTurnCircle.Radius,
                    startAngleLeft,
                    endAngleLeft);

                Autodesk.AutoCAD.DatabaseServices.Arc arcRight = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    leftTurnCircle.CenterPoint,
                    leftTurnCircle.Radius,
                    startAngleRight,
                    endAngleRight);

                btr.AppendEntity(arcLeft);
                tr.AddNewlyCreatedDBObject(arcLeft, true);

                btr.AppendEntity(arcRight);
                tr.AddNewlyCreatedDBObject(arcRight, true);

                arcLeft.Layer = "123_Knoten_Inseln";
                arcRight.Layer = "123_Knoten_Inseln";

                tr.Commit();
            }
        }

        /// <summary>
        /// Zeichnet die untere unrunde Insel.
        /// </summary>
        /// <param name="leftStart">Start der unqueren Inseln-Linie</param>
        /// <param name="leftEnd">Ende der queeren Inseln-Linie</param>
        /// <param name="startAngleRight">Start-Winkel des groessen Arcs</param>
        /// <param name="endAngleRight">End-Winkel des groessen Arcs</param>
        private void DrawLineAndArc(Point3d leftStart, Point3d leftEnd,
            double startAngleRight, double endAngleRight)
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // Straight edge of the island from the tangent point on the left corner circle to
                // the given end point.
                Autodesk.AutoCAD.DatabaseServices.Line line = new Autodesk.AutoCAD.DatabaseServices.Line(leftStart, leftEnd);

                // Section of the 50-radius main circle between the two angles computed in
                // DrawIsland.
                Autodesk.AutoCAD.DatabaseServices.Arc bigArcRight = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    mainCircle.CenterPoint,
                    mainCircle.Radius,
                    startAngleRight,
                    endAngleRight);

                btr.AppendEntity(line);
                tr.AddNewlyCreatedDBObject(line, true);

                btr.AppendEntity(bigArcRight);
                tr.AddNewlyCreatedDBObject(bigArcRight, true);

                line.Layer = "123_Knoten_Inseln";
                bigArcRight.Layer = "123_Knoten_Inseln";

                tr.Commit();
            }
        }

        /// <summary>
        /// Zeichnet den unterer unrunden Arc der unrunden Insel.
        /// </summary>
        /// <param name="startAngle">Start-Winkel</param>
        /// <param name="endAngle">End-Winkel</param>
        private void DrawBotArc(double startAngle, double endAngle)
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(
                    bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                // The small rounding that joins the straight edge to the main-circle arc.
                Autodesk.AutoCAD.DatabaseServices.Arc arc = new Autodesk.AutoCAD.DatabaseServices.Arc(
                    botIslandCircle.CenterPoint,
                    botIslandCircle.Radius,
                    startAngle,
                    endAngle);

                btr.AppendEntity(arc);
                tr.AddNewlyCreatedDBObject(arc, true);

                arc.Layer = "123_Knoten_Inseln";

                tr.Commit();
            }
        }
    }
}
