/*
 * Static geometry and drawing utilities for the plugin's commands: angle unit conversions, 2D/3D
 * point conversions, arc normalization, tangent lines between two coplanar circles, and helpers
 * that add lines, circles and arcs to model space on layer "123_Knoten_Inseln" or erase a curve.
 * The drawing and erase helpers work on the static database field, so a command must assign it
 * first, and the layer must exist beforehand, which CreateAndAssignALayer ensures. The polyline id
 * and flag fields carry state from the hatch event handler to the command-ended handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Alvolor
{
    public static class Helper
    {
        /// <summary>
        /// Set by each command before use; database is what the drawing and erase helpers read, not
        /// the active document.
        /// </summary>
        public static Autodesk.AutoCAD.EditorInput.Editor editor;
        public static Autodesk.AutoCAD.DatabaseServices.Database database;
        /// <summary>
        /// Id of a polyline to erase once BOUNDARY ends, meaningful only while DeletePolyline is
        /// true; the handler clears the flag before erasing.
        /// </summary>
        public static ObjectId polylineForDelId;
        public static bool DeletePolyline;

        /// <summary>
        /// A full turn is 400 gon, so 100 gon gives π/2.
        /// </summary>
        public static double GonToRad(double gon)
        {
            return gon / 200 * Math.PI;
        }

        public static double RadToGon(double rad)
        {
            return rad / Math.PI * 200;
        }

        public static double DegreeToRad(double degree)
        {
            return degree / 180 * Math.PI;
        }

        public static double RadToDegree(double rad)
        {
            return rad / Math.PI * 180;
        }

        public static Point3d Point2d_To_3d(Point2d p)
        {
            return new Point3d(p.X, p.Y, 0);
        }

        public static Point2d Point3d_To_2d(Point3d p)
        {
            return new Point2d(p.X, p.Y);
        }

        public static Point2d ToPoint2d_Em(this Point3d point)
        {
            return new Point2d(point.X, point.Y);
        }

        public static Point3d ToPoint3d_Em(this Point2d point)
        {
            return new Point3d(point.X, point.Y, 0);
        }

        /// <summary>
        /// Rebuilds the arc counterclockwise with the world X axis as reference, so its angles are
        /// measured from X. A clockwise arc has its angles mirrored about the reference angle and
        /// swapped: reference 0, start 0, end π/2 becomes start 3π/2, end 0, the same quarter below
        /// the X axis. Counterclockwise arcs just get the reference angle added and normalized.
        /// </summary>
        public static CircularArc2d GetNormalizedArc(this CircularArc2d thisArc)
        {
            CircularArc2d arc;
            if (thisArc.IsClockWise)
            {
                arc = new CircularArc2d(
                    thisArc.Center,
                    thisArc.Radius,
                    NormalizeAngleRad(thisArc.ReferenceVector.Angle - thisArc.EndAngle),
                    NormalizeAngleRad(thisArc.ReferenceVector.Angle - thisArc.StartAngle),
                    Vector2d.XAxis,
                    false);
            }
            else
            {
                arc = new CircularArc2d(
                    thisArc.Center,
                    thisArc.Radius,
                    NormalizeAngleRad(thisArc.StartAngle + thisArc.ReferenceVector.Angle),
                    NormalizeAngleRad(thisArc.EndAngle + thisArc.ReferenceVector.Angle),
                    Vector2d.XAxis,
                    false);
            }

            return arc;
        }

        /// <summary>
        /// Returns whichever of the first two points lies nearer the reference point, ties going to
        /// the first; a single point is returned as is and later points are never looked at.
        /// </summary>
        public static Point2d GetCloserPoint(Point2d[] points, Point2d referentPoint)
        {
            if (points.Length == 1)
                return points[0];
            Point2d currentPoint = points[0];
            if (referentPoint.GetDistanceTo(points[0]) > referentPoint.GetDistanceTo(points[1]))
                currentPoint = points[1];
            return currentPoint;
        }

        /// <summary>
        /// Returns null when the circles are not coplanar, an empty list when one lies inside the
        /// other or touches it from inside, and otherwise the two outer tangents as segments
        /// between their touch points.
        /// </summary>
        public static List<LineSegment3d> GetTangentsToCircle(this CircularArc3d circle, CircularArc3d other)
        {
            Vector3d cirlceNormal = circle.Normal;
            Plane curvePlane = new Plane(Autodesk.AutoCAD.Geometry.Point3d.Origin, cirlceNormal);
            Matrix3d mat = Matrix3d.WorldToPlane(curvePlane);
            // In plane coordinates Z is each center's offset along the normal, so equal Z means
            // both circles lie in one plane.
            double circleZ = circle.Center.TransformBy(mat).Z;
            double otherZ = other.Center.TransformBy(mat).Z;

            if (!cirlceNormal.IsParallelTo(other.Normal) || !(Math.Abs(circleZ - otherZ)<Tolerance.Global.EqualPoint))
                return null;

            var lineCollection = new List<LineSegment3d>();
            double distance = circle.Center.DistanceTo(other.Center);
            // Radii 5 and 2 with centers 3 apart give 3 <= 3, so the list comes back empty.
            if (distance <= Math.Abs(circle.Radius - other.Radius))
                return lineCollection;

            Point3d[] points;
            Vector3d vectorToCenter, pointVectorNormalized1, pointVectorNormalized2;
            if (circle.Radius == other.Radius)
            {
                Point3d circleCenter = circle.Center;
                cirlceNormal = circle.Normal;
                vectorToCenter = other.Center - circleCenter;
                // The line through the first center, perpendicular to the center line within the
                // plane, cuts the circle at two opposite points; shifting each by the
                // center-to-center vector reaches the matching point on the other circle, giving
                // two parallel tangents.
                Line3d midPerpendicular = new Line3d(circleCenter, vectorToCenter.CrossProduct(cirlceNormal));
                points = circle.IntersectWith(midPerpendicular);
                if (points != null)
                {
                    lineCollection.Add(new LineSegment3d(points[0], points[0] + vectorToCenter));
                    lineCollection.Add(new LineSegment3d(points[1], points[1] + vectorToCenter));
                }
            }
            else
            {
                if (circle.Radius < other.Radius) //Если большой круг не первый, меняет местами их. Иначе будут ошибки
                {
                    CircularArc3d temp = circle;
                    circle = other;
                    other = temp;
                }

                Point3d circleCenter = circle.Center;
                cirlceNormal = circle.Normal;
                vectorToCenter = other.Center - circleCenter;

                // A circle of radius R − r about the large center meets the circle on the center
                // line as diameter where the radius direction of each tangent point lies. For R =
                // 3 at (0,0), r = 1 at (4,0): they meet at (1, ±√3), direction (0.5, ±√3/2), so
                // one tangent runs from (1.5, 2.598) to (4.5, 0.866).
                CircularArc3d arc1 = new CircularArc3d(circle.Center, cirlceNormal, circle.Radius - other.Radius);
                CircularArc3d arc2 = new CircularArc3d(circleCenter + (vectorToCenter / 2), cirlceNormal, distance / 2);
                points = arc1.IntersectWith(arc2);
                // One unit direction serves both circles because the touch-point radii of an outer
                // tangent are parallel.
                if (points != null)
                {
                    pointVectorNormalized1 = (points[0] - circleCenter).GetNormal();
                    pointVectorNormalized2 = (points[1] - circleCenter).GetNormal();
                    lineCollection.Add(new LineSegment3d(circleCenter + pointVectorNormalized1 * circle.Radius, other.Center + pointVectorNormalized1 * other.Radius));
                    lineCollection.Add(new LineSegment3d(circleCenter + pointVectorNormalized2 * circle.Radius, other.Center + pointVectorNormalized2 * other.Radius));
                }
            }
            
            return lineCollection;
        }

        /// <summary>
        /// Each draw helper opens and commits its own transaction on Helper.database and appends to
        /// model space; the layer is assigned after the entity is added to the transaction.
        /// </summary>
        public static void DrawLine(Point3d startPoint, Point3d endPoint)
        {
            using (Transaction trans = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord space = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Line newLine = new Line(startPoint, endPoint);
                space.AppendEntity(newLine);
                trans.AddNewlyCreatedDBObject(newLine, true);
                newLine.Layer = "123_Knoten_Inseln";
                trans.Commit();
            }
        }

        public static void DrawCircle(Point3d centerPoint, double radius)
        {
            using (Transaction trans = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord space = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Circle crc = new Circle();
                crc.Center = centerPoint;
                crc.Radius = radius;
                space.AppendEntity(crc);
                trans.AddNewlyCreatedDBObject(crc, true);
                crc.Layer = "123_Knoten_Inseln";
                trans.Commit();
            }
        }

        /// <summary>
        /// Angles are in radians.
        /// </summary>
        public static void DrawArc(Point3d centerPoint, double radius, double startAngle, double endAngle)
        {
            using (Transaction trans = database.TransactionManager.StartTransaction())
            {
                BlockTable bt = trans.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord space = trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Arc newArc = new Arc(centerPoint, radius, startAngle, endAngle);
                space.AppendEntity(newArc);
                trans.AddNewlyCreatedDBObject(newArc, true);
                newArc.Layer = "123_Knoten_Inseln";
                trans.Commit();
            }
        }
        
        /// <summary>
        /// The id must refer to a curve entity, since the object is opened for write and cast to
        /// Curve before erasing.
        /// </summary>
        public static void EraseObject(ObjectId objectId)
        {
            using (Transaction tr = database.TransactionManager.StartTransaction())
            {
                var entity = tr.GetObject(objectId, OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Curve;
                entity.Erase(true);
                tr.Commit();
            }
        }

        /// <summary>
        /// C#'s % keeps the dividend's sign, so a negative remainder is moved up one turn: −π/2
        /// becomes 3π/2, and 5π becomes π.
        /// </summary>
        public static double NormalizeAngleRad(double angle)
        {
            angle %= (2 * Math.PI);
            if (angle < 0)
            {
                angle += 2 * Math.PI;
            }
            return angle;
        }

        /// <summary>
        /// Uses the active document, not Helper.database. A missing layer is added with the given
        /// color; an existing layer keeps its color and the transaction ends uncommitted.
        /// </summary>
        public static void CreateAndAssignALayer(string sLayerName, Autodesk.AutoCAD.Colors.Color color)
        {
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            #region //-----------------Here we create a new LayerTableRecord object if necessary--------
            Transaction tr = db.TransactionManager.StartTransaction();
            using (tr)
            {
                LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                if (!lt.Has(sLayerName))
                {
                    LayerTableRecord ltr = new LayerTableRecord();
                    ltr.Name = sLayerName;
                    ltr.Color = color;
                    // The table was opened for read, so it must be upgraded before Add.
                    lt.UpgradeOpen();
                    lt.Add(ltr);
                    tr.AddNewlyCreatedDBObject(ltr, true);
                    tr.Commit();
                }
            }
            #endregion
        }
    }
}
