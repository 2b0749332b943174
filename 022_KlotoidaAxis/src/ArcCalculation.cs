/*
 * Fits a circular arc between two lines and draws it as a two-vertex polyline in model space,
 * either for a given radius or for a radius chosen so the arc passes through a picked point. For a
 * picked point, the radius is found first by a stepping search and then bisection along the line
 * from a far center candidate to the lines' intersection, and the radius case then does the
 * drawing. The arc's center is the intersection of the two lines offset by the radius, and its
 * ends lie where the perpendiculars from the center meet the circle. Each draw first erases the
 * polyline whose handle is in arcId, so only the latest arc stays. DrawPolyline must create the
 * polyline before AddPolylinePoint reopens it by that handle.
 */
using System;

using static AxisCad.Helper;

using Line = Autodesk.AutoCAD.Geometry.Line2d;
using Vector = Autodesk.AutoCAD.Geometry.Vector2d;
using Circle = Autodesk.AutoCAD.Geometry.CircularArc2d;
using Point = Autodesk.AutoCAD.Geometry.Point2d;
using LineCAD = AxisCad.LineInfo;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace Klotoida.Axis
{
    public class ArcCalculation
    {
        public LineEntity line1;
        public LineEntity line2;
        /// <summary>
        /// Handle value of the polyline drawn last; 0 means nothing has been drawn yet, so there is
        /// nothing to erase.
        /// </summary>
        public long arcId = 0;

        public ArcCalculation(LineEntity line1, LineEntity line2)
        {
            this.line1 = line1;
            this.line2 = line2;
        }


        /// <summary>
        /// Solves the radius for the picked point, draws the arc with it, and returns the radius so
        /// the caller can show it.
        /// </summary>
        public double CalcAndDrawArc(Point point)
        {
            double r = CalculateRadiusOfCircleIteration(point, line1, line2);
            CalcAndDrawArc(r);
            return r;
        }
        public void CalcAndDrawArc(double radius)
        {


            if(arcId !=0)
            {
                AxisCad.Helper.EraseObject(arcId);
            }
            Line offsetLine1;
            Line offsetLine2;
            Vector directionToCenterLine1;
            Vector directionToCenterLine2;

            

            // The turn from line1 to line2 picks the side: offsets use +radius with negated
            // perpendiculars, or -radius with plain perpendiculars, so the center and the tangent
            // points fall on the same side of both lines.
            if (isAngleOnTop(line1, line2))
            {
                offsetLine1 = line1.line.GetOffsetLine2d(radius);
                offsetLine2 = line2.line.GetOffsetLine2d(radius);
                directionToCenterLine1 = line1.line.GetVector2d().GetPerpendicularVector().Negate().GetNormal();
                directionToCenterLine2 = line2.line.GetVector2d().GetPerpendicularVector().Negate().GetNormal();
            }
            else
            {
                offsetLine1 = line1.line.GetOffsetLine2d(-radius);
                offsetLine2 = line2.line.GetOffsetLine2d(-radius);

                directionToCenterLine1 = line1.line.GetVector2d().GetPerpendicularVector().GetNormal();
                directionToCenterLine2 = line2.line.GetVector2d().GetPerpendicularVector().GetNormal();
            }

            // The center is the first intersection of the two offset lines, i.e. a point whose
            // offset from each line equals the radius.
            CircleEntity circle = new CircleEntity(new CircularArc2d(offsetLine1.IntersectWith(offsetLine2)[0], radius));



            // get point that could be start Arc point
            Point[] pointsIntersection = circle.circle.GetCircularArc2d().IntersectWith(new Line(circle.circle.CenterPoint2D, directionToCenterLine1));
            // A point 10000 units from the center along the perpendicular is used to choose which
            // of the circle/line intersections becomes the start point.
            Point pointFarAway = circle.circle.CenterPoint2D + directionToCenterLine1 * 10000;
            Point pointStart = AxisCad.Helper.GetCloserPoint(pointsIntersection, pointFarAway);


            // get point that could be end Arc point
            pointsIntersection = circle.circle.GetCircularArc2d().IntersectWith(new Line(circle.circle.CenterPoint2D, directionToCenterLine2));
            pointFarAway = circle.circle.CenterPoint2D + directionToCenterLine2 * 10000;
            Point pointEnd = AxisCad.Helper.GetCloserPoint(pointsIntersection, pointFarAway);


            
            circle.SetStartPoint(pointStart);
            circle.SetEndPoint(pointEnd);
            // Start, end and orientation are all set before the bulge is read, and the orientation
            // is derived from line1.
            circle.isClockWise = circle.GetOrientationFromLine(line1.line);

            // The polyline starts with one vertex that carries the bulge; appending the end point
            // afterwards turns that bulge into the arc segment between the two vertices.
            DrawPolyline(circle.startPoint, circle.GetBulge());

            AddPolylinePoint(circle.endPoint);


        }
        /// <summary>
        /// Creates a new polyline in model space with a single vertex and its bulge, then stores
        /// its handle in arcId for the later calls that reopen it.
        /// </summary>
        private void DrawPolyline(Point point, double bulge)
        {
            var db = AxisCad.Helper.database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                var bt = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var btr = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;


                Polyline polyline = new Polyline();
                polyline.Color = Color.FromRgb(230, 184, 92);

                polyline.AddVertexAt(0, point, 0, 0, 0);
                polyline.SetBulgeAt(polyline.NumberOfVertices - 1, bulge);


                btr.AppendEntity(polyline);
                trans.AddNewlyCreatedDBObject(polyline, true);
                Autodesk.AutoCAD.DatabaseServices.ObjectId polylineID = polyline.ObjectId;
                arcId = polylineID.Handle.Value;

                trans.Commit();
            }
        }
        private void AddPolylinePointWithBulge(Point point2D, double bulge)
        {
            var db = AxisCad.Helper.database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = AxisCad.Helper.database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(this.arcId), 0);

                Polyline polyline = trans.GetObject(id, OpenMode.ForWrite) as Polyline;

                polyline.AddVertexAt(polyline.NumberOfVertices, point2D, 0, 0, 0);
                polyline.SetBulgeAt(polyline.NumberOfVertices - 1, bulge);

                trans.Commit();
            }
        }
        /// <summary>
        /// Reopens the polyline by the handle in arcId and appends a vertex with no bulge of its
        /// own, which ends the arc segment.
        /// </summary>
        private void AddPolylinePoint(Point point2D)
        {
            var db = AxisCad.Helper.database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectId id = AxisCad.Helper.database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(this.arcId), 0);

                Polyline polyline = trans.GetObject(id, OpenMode.ForWrite) as Polyline;

                polyline.AddVertexAt(polyline.NumberOfVertices, point2D, 0, 0, 0);

                trans.Commit();
            }
        }
        /// <summary>
        /// Returns the distance from line1 to a center C at which that distance equals C's distance
        /// to pointRef, so a circle around C with that radius passes through the point.
        /// </summary>
        private double CalculateRadiusOfCircleIteration(Point pointRef, LineEntity line1, LineEntity line2)
        {
            Line parallelLine;
            Line parallelLine2;

            Vector directionToCenter1;
            Vector directionToCenter2;

            if (isAngleOnTop(line1, line2))
            {
                // Offsetting both lines by 10000 gives a far center candidate; the search line
                // runs from there to the intersection of the original lines.
                parallelLine = line1.line.GetOffsetLine2d(10000);
                parallelLine2 = line2.line.GetOffsetLine2d(10000);

                directionToCenter1 = line1.line.GetVector2d().GetPerpendicularVector().Negate().GetNormal();
                directionToCenter2 = line2.line.GetVector2d().GetPerpendicularVector().Negate().GetNormal();
            }
            else
            {
                parallelLine = line1.line.GetOffsetLine2d(-10000);
                parallelLine2 = line2.line.GetOffsetLine2d(-10000);

                directionToCenter1 = line1.line.GetVector2d().GetPerpendicularVector().GetNormal();
                directionToCenter2 = line2.line.GetVector2d().GetPerpendicularVector().GetNormal();
            }

            LineCAD lineOfIteration = new LineCAD(ToPoint3d_Em(parallelLine.IntersectWith(parallelLine2)[0]), ToPoint3d_Em(line1.line.GetLine2d().IntersectWith(line2.line.GetLine2d())[0]));
            Line line = lineOfIteration.GetLine2d();

            Point A = lineOfIteration.StartPoint2D;
            // B is found by stepping from A until the difference function changes sign, so the
            // root lies between A and B.
            Point B = FindSecondPoint(pointRef, line1, line2, A, lineOfIteration.GetVector2d().GetNormal());



            Vector dirToPoint;
            Vector dirToCenter;
            Point C;
            while (true)
            {
                dirToCenter = new LineCAD(ToPoint3d_Em(B), ToPoint3d_Em(A)).GetVector2d();

                dirToPoint = dirToCenter.GetNormal();



                double midPointDistance = A.GetDistanceTo(B) / 2;
                // C is placed half the A–B distance from A, along the normalized direction of the
                // B–A segment.
                C = A + dirToPoint * midPointDistance;


                // The difference is line distance minus point distance; it is zero where the
                // circle centered at C with radius equal to its distance from line1 passes through
                // pointRef.
                double distanceMiddlePoint = line1.line.GetLine2d().GetDistanceTo(C) - pointRef.GetDistanceTo(C);

                double distancePointA = line1.line.GetLine2d().GetDistanceTo(A) - pointRef.GetDistanceTo(A);



                // If A and C have the same sign, the root is beyond C, so A moves to C; otherwise
                // B moves to C, halving the interval each pass.
                if (distancePointA * distanceMiddlePoint > 0)
                {
                    A = C;
                }
                else
                {
                    B = C;
                }



                // The loop ends only when the difference at C is below 1e-6 in magnitude.
                if (Math.Abs(distanceMiddlePoint) < 0.000001)
                {
                    break;
                }
            }

            return line1.line.GetLine2d().GetDistanceTo(C);
        }
        /// <summary>
        /// Returns true when the counter-clockwise angle from line1's direction to line2's is under
        /// 180 degrees. Example: line1 at 350° and line2 at 10° give -340°, shifted to 20°, so
        /// true; swapped they give 340°, so false.
        /// </summary>
        private bool isAngleOnTop(LineEntity l1, LineEntity l2)
        {
            double angle1 = l1.line.GetVector2d().Angle;
            double angle2 = l2.line.GetVector2d().Angle;

            double angle = angle2 - angle1;
            if (angle < 0)
            {
                angle += DegreeToRad(360);
            }
            if(angle<DegreeToRad(180))
            {
                return true;
            }
            return false;
        }
       
        /// <summary>
        /// Steps both ways from firstPoint in unit multiples of dir, up to 99999 steps, returning
        /// the first point where the difference function has the opposite sign to its value at
        /// firstPoint; throws if no sign change is found.
        /// </summary>
        private Point FindSecondPoint(Point pointRef, LineEntity line1, LineEntity line2, Point firstPoint, Vector dir)
        {
            double distanceFirstPoint = line1.line.GetLine2d().GetDistanceTo(firstPoint) - pointRef.GetDistanceTo(firstPoint);
            for (int i = 1; i < 100000; i++)
            {
                double distanceOnVectorPoint = line1.line.GetLine2d().GetDistanceTo(firstPoint + i * dir) - pointRef.GetDistanceTo(firstPoint + i * dir);
                double distanceOnVectorPoint2 = line1.line.GetLine2d().GetDistanceTo(firstPoint - i * dir) - pointRef.GetDistanceTo(firstPoint - i * dir);
                if (distanceFirstPoint * distanceOnVectorPoint < 0)
                {
                    return firstPoint + i * dir;
                }
                if (distanceFirstPoint * distanceOnVectorPoint2 < 0)
                {
                    return firstPoint - i * dir;
                }
            }
            throw new Exception("Point not found");
        }
    }
}
