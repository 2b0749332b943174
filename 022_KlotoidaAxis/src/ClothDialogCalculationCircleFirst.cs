using System;
using System.Collections.Generic;
using AxisCad;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    /// <summary>
    /// The calculation behind ClothoideDialogCircleFirst: the axis runs from the circle over the
    /// clothoid onto the line. The circle stays; the line keeps its end point and is turned to a
    /// direction (gon) or made to run through a picked point. The clothoid is worked out from the
    /// line run backwards towards the circle, so the axis runs it inversely. Like
    /// ClothoideDialogCalculation it keeps the handle value of its preview polyline.
    /// </summary>
    public class ClothDialogCalculationCircleFirst
    {
        public LineEntity line;
        public CircleEntity circle;
        public ClothoideEntity _cloth;

        /// <summary> Handle value of the preview polyline; 0 until one is drawn. </summary>
        public long arcId = 0L;

        public ClothDialogCalculationCircleFirst(LineEntity l, CircleEntity c)
        {
            line = l;
            circle = c;
        }

        /// <summary> The line now runs from the picked point to its end point. </summary>
        public void CalcAndDrawArc(Point2d point)
        {
            line.From = point;
            CalcAndDrawArc();
        }

        /// <summary> The line is turned about its end point to the direction in gon, keeping its length. </summary>
        public void CalcAndDrawArc(double gon)
        {
            double angle = Helper.GonToRad(gon);
            line.From = line.To - new Vector2d(Math.Cos(angle), Math.Sin(angle)) * line.Length;
            CalcAndDrawArc();
        }

        public void CalcAndDrawArc()
        {
            Helper.EraseObject(arcId);
            var backwards = LineEntity.Run(line.To, line.From);
            _cloth = ClothoideOperations.CalculateClothoide(backwards, circle);
            _cloth.inverseDirection = true;
            DrawPolyline(_cloth.GetClothoideDrawingPoints());
        }

        private void DrawPolyline(List<Point2d> points)
        {
            Database db = Helper.database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord blockTableRecord = trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline polyline = new Polyline();
                polyline.Color = Autodesk.AutoCAD.Colors.Color.FromRgb(230, 184, 92);
                foreach (var point in points)
                    polyline.AddVertexAt(polyline.NumberOfVertices, point, 0, 0, 0);
                blockTableRecord.AppendEntity(polyline);
                trans.AddNewlyCreatedDBObject(polyline, true);
                arcId = polyline.ObjectId.Handle.Value;
                trans.Commit();
            }
        }
    }
}
