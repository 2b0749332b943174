/*
 * Fits a compound curve between two lines: a clothoid leaving line1, a circular arc of radius R
 * and a clothoid entering line2, drawn as one model-space polyline. The turning side is fixed once
 * in the constructor by isAngleOnTop. StartingValues or RecalculateByParameters derive Tau1 and
 * Tau2 from L and R. CalculateCurves then finds the arc centre by intersecting both lines offset
 * by the arc's shift plus R, builds each clothoid against that circle and appends the vertices.
 * The results stay in Cl1, Cl2, Cir and polylineId.
 */
using AxisCad;
using FileConverter.Models.LandXML.Calculations;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Klotoida.Axis;

namespace Klotoida.Axis
{
    public class VerbundClothoidCalculation
    {
        public LineInfo line1;
        public LineInfo line2;
        public double A1;
        public double A2;
        public double L1;
        public double L2;
        public double R;
        public double Tau1;
        public double Tau2;
        bool rotation;

        public long polylineId;
        public CircleEntity Cir;
        public ClothoideEntity Cl1;
        public ClothoideEntity Cl2;

        public VerbundClothoidCalculation(LineInfo line1, LineInfo line2)
        {
            this.line1 = line1;
            this.line2 = line2;
            rotation = isAngleOnTop(line1, line2);

        }
        /// <summary>
        /// The polyline from the previous run is erased before redrawing. Tau is the clothoid's end
        /// tangent angle L/(2R) in radians; for example, L1 = 10 and R = 40 give 0.125.
        /// </summary>
        public void RecalculateByParameters()
        {
            Helper.EraseObject(this.polylineId);
            Tau1 = L1/(2 * R);
            Tau2 = L2/(2 * R);
            CalculateCurves();
        }
        public void StartingValues()
        {
            // The defaults meet A² = L·R on both sides (20² = 10·40). Unlike
            // RecalculateByParameters, nothing is erased first.
            L1 = 10;
            L2 = 10;
            A1 = 20;
            A2 = 20;
            R = 40;
            Tau1 = L1 / (2 * R);
            Tau2 = L2/ (2 * R);
            CalculateCurves();
        }
        void CalculateCurves()
        {
            // Y(L) minus R(1 − cos τ) is the arc's shift from the tangent. With L = 10, A = 20 and
            // R = 40 it is about 0.416 − 0.312 ≈ 0.104, so the centre lies about 40.104 from each
            // line.
            double positionY01 = CalculatePositionY(L1, A1) + R * Math.Cos(Tau1) - R;
            double positionY02 = CalculatePositionY(L2, A2) + R * Math.Cos(Tau2) - R;
            Line2d offsetLine1;
            Line2d offsetLine2;
            Point2d[] intersectionPoint;
            // The offset sign puts the centre on the side the lines turn toward, as decided by
            // rotation.
            if (rotation)
            {
                 offsetLine1 = line1.GetOffsetLine2d(positionY01 + R);
                 offsetLine2 = line2.GetOffsetLine2d(positionY02 + R);
                 intersectionPoint = offsetLine1.IntersectWith(offsetLine2);
            }
            else
            {
                 offsetLine1 = line1.GetOffsetLine2d(-(positionY01 + R));
                 offsetLine2 = line2.GetOffsetLine2d(-(positionY02 + R));
                 intersectionPoint = offsetLine1.IntersectWith(offsetLine2);
            }
            // Parallel offsets give no intersection. The method then returns without drawing, and
            // Cl1, Cl2, Cir and polylineId keep their earlier values.
            if (intersectionPoint == null || intersectionPoint.Length == 0)
            {
                return;
            }
            CircleInfo circleInfo = new CircleInfo(Helper.ToPoint3d_Em(intersectionPoint[0]), R);
            CircleEntity circle = new CircleEntity(circleInfo.GetCircularArc2d());
            if (rotation)
            {
                circle.isClockWise = false;
            }
            else
            {
                circle.isClockWise = true;
            }
            ClothoideEntity cokoLeft = ClothoideOperations.CalculateClothoide(new LineEntity(line1), circle);
            LineEntity line2E = new LineEntity(line2);
            // line2 is reversed so its clothoid is built from its far end toward the arc, then
            // reversed back at once.
            line2E.line.SwapPoints();
            ClothoideEntity cokoRight = ClothoideOperations.CalculateClothoide(line2E, circle);
            line2E.line.SwapPoints();

            // Vertex order runs from line1 to line2: the left clothoid's start and points, the
            // left end carrying the arc's bulge, the arc end, then the right clothoid's points
            // reversed.
            circle.SetStartPoint(cokoLeft.clothoide.endPoint);
            circle.SetEndPoint(cokoRight.clothoide.endPoint);
            // polylineId must be set here, because each Add method opens its own transaction and
            // looks the polyline up by this handle.
            this.polylineId = DrawPolyline(cokoLeft.clothoide.startPoint).Value;
            AddPolylinePoints(cokoLeft.GetClothoideDrawingPoints());
            AddPolylinePointWithBulge(cokoLeft.clothoide.endPoint, circle.GetBulge());
            AddPolylinePoint(cokoRight.clothoide.endPoint);
            var cokoRightPoints = cokoRight.GetClothoideDrawingPoints();
            cokoRightPoints.Reverse();
            AddPolylinePoints(cokoRightPoints);
            this.Cl1 = cokoLeft;
            this.Cl2 = cokoRight;
            this.Cir = circle;

        }

        /// <summary>
        /// Wraps the direction-angle difference into 0 to 360 degrees, and anything below 180
        /// counts as a counterclockwise turn. For example, 0° and 90° give true, while 0° and 270°
        /// give false.
        /// </summary>
        bool isAngleOnTop(LineInfo l1, LineInfo l2)
        {
            double angle1 = l1.GetVector2d().Angle;
            double angle2 = l2.GetVector2d().Angle;
            double angleD = angle2 - angle1;
            if (angleD < 0)
            {
                angleD = angleD + Helper.DegreeToRad(360);
            }
            if (angleD < Helper.DegreeToRad(180))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// These are the x and y of a clothoid with parameter A at arc length L. They are integrals
        /// of cos and sin of s²/(2A²), evaluated by Simpson's rule to 1e-8.
        /// </summary>
        public double CalculatePositionX(double length, double A)
        {
            double accuracy = 1e-8; // Beliebige Genauigkeit bei der Integration
            return SimpsonIntegrator.Integrate(x => Math.Cos(x * x / (2 * A * A)), 0, length, accuracy);
        }
        public double CalculatePositionY(double length, double A)
        {
            double accuracy = 1e-8; // Beliebige Genauigkeit bei der Integration
            return SimpsonIntegrator.Integrate(x => Math.Sin(x * x / (2 * A * A)), 0, length, accuracy);
        }

        /// <summary>
        /// Creates the polyline with a single vertex and returns its Handle; the remaining vertices
        /// are appended by the Add methods.
        /// </summary>
        private Handle DrawPolyline(Point2d point)
        {
            var db = Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                BlockTable blkt = ts.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ts.GetObject(blkt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Polyline poly = new Polyline();
                poly.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(230, 184, 92);
                poly.AddVertexAt(0, point, 0.0, 0.0, 0.0);
                btr.AppendEntity(poly);
                ts.AddNewlyCreatedDBObject(poly, true);
                var objectId = poly.ObjectId;
                ts.Commit();
                return (objectId.Handle);
            }


        }
        private void AddPolylinePoint(Point2d point2D)
        {

            var db = AxisCad.Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                var polylin = AxisCad.Helper.database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(this.polylineId), 0);
                Polyline poly = ts.GetObject(polylin, OpenMode.ForWrite) as Polyline;
                poly.AddVertexAt(poly.NumberOfVertices, point2D, 0.0, 0.0, 0.0);
                ts.Commit();
            }

        }
        private void AddPolylinePointWithBulge(Point2d point2D, double bulge)
        {

            var db = AxisCad.Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                var polylin = AxisCad.Helper.database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(this.polylineId), 0);
                Polyline poly = ts.GetObject(polylin, OpenMode.ForWrite) as Polyline;
                poly.AddVertexAt(poly.NumberOfVertices, point2D, 0.0, 0.0, 0.0);
                // The bulge goes on the vertex just appended and shapes the segment from it to the
                // next vertex, which becomes the arc.
                poly.SetBulgeAt(poly.NumberOfVertices - 1, bulge);
                ts.Commit();
            }
           

        }
        private void AddPolylinePoints(List<Point2d> pointList)
        {

            var db = AxisCad.Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                var polylin = AxisCad.Helper.database.GetObjectId(false, new Autodesk.AutoCAD.DatabaseServices.Handle(this.polylineId), 0);
                Polyline poly = ts.GetObject(polylin, OpenMode.ForWrite) as Polyline;
                foreach (var point in pointList)
                {
                    poly.AddVertexAt(poly.NumberOfVertices, point, 0.0, 0.0, 0.0);
                }
                ts.Commit();
            }

        }


    }
}
