/*
 * Marks one station on an axis. DrawFull turns the stored point and direction into a short tick
 * line and three text labels in model space, and Delete erases them again. Each drawing helper
 * runs its own transaction and puts one entity on a named layer. It returns that entity's handle
 * value as a long, kept in lineId, textId, textIdAfter and textIdBefore so Delete can find the
 * entities later. Until DrawFull runs, those fields hold 0. Running it again overwrites them with
 * the newest handles.
 */
using AxisCad;
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Klotoida.Axis
{
    [Serializable]
    public class Node
    {
        public Point2d _point;
        public Vector2d direction;
        public int number;
        private Vector2d drawDir;


        public long lineId;
        public long textId;
        public long textIdAfter;
        public long textIdBefore;
        public double lastLenght = 0;
        public bool inverseDirection = false;
        public double length;
        public double leftVal;
        public double rightVal;
        public string leftPar;
        public string rightPar;

        /// <summary>
        /// Construction puts nothing visible in the drawing. The labels come from DrawFull, which
        /// reads length, leftVal, rightVal, leftPar and rightPar, so those must be set before it is
        /// called.
        /// </summary>
        public Node(Point2d endPoint2D, Vector2d vector2d, int num)
        {
            this._point = endPoint2D;
            this.direction = vector2d;
            this.number = num;
            Draw();
        }


        public void Draw()
        {
        }

        public void DrawFull()
        {
            // direction itself is normalized in place, so after this call the field holds a unit
            // vector and all offsets below are in drawing units.
            drawDir = direction.GetPerpendicularVector();
            drawDir = drawDir.GetNormal();
            direction = direction.GetNormal();

            // Example with _point (0,0) and direction (2,0): direction becomes (1,0) and the tick
            // ends at (8,0). The length text starts 10.5 along from textPointLeft, and the two
            // parameter texts sit 3.5 along it, 3 units to either side across the tick.
            Point2d textPointLeft = _point - drawDir;
            Point2d textPointRigth = textPointLeft + direction * 10.5;
            Point2d endPoint = _point + direction *8;
            Point2d textPointLeftOther = textPointLeft + direction * 3.5 + drawDir * 3;
            Point2d textPointRightOther = textPointLeft + direction * 3.5 - drawDir * 3;
            // A value of exactly 0 is shown as ∞, otherwise with three decimals; rightPar "R" with
            // 250 gives "R = 250.000" once the comma replacement below has run.
            var textRadiusRight = this.rightPar + " = " + (this.rightVal == 0 ? "∞" : rightVal.ToString("0.000"));
            var textRadiusLeft = this.leftPar + " = " + (this.leftVal == 0 ? "∞" : leftVal.ToString("0.000"));
            // An empty parameter name leaves that label as an empty string, which is still drawn
            // as a DBText with its handle stored.
            if (leftPar == "")
            {
                textRadiusLeft = "";
            }
            if (rightPar == "")
            {
                textRadiusRight = "";
            }

            lineId = drawLine(_point.ToPoint3d_Em(), endPoint.ToPoint3d_Em());
            // Commas from the current culture are replaced so the numbers show a dot. The station
            // text is red on its own layer, and both parameter texts are blue on a shared layer.
            textId = drawText(this.length.ToString("0.000").Replace(",", "."), textPointRigth.ToPoint3d_Em(), this.direction, "123_AX_Stationierung_Text_2", Color.FromRgb(255, 0, 0));
            textIdAfter = drawText(textRadiusRight.Replace(",","."), textPointRightOther.ToPoint3d_Em(), this.direction, "123_AX_Radien_Text_2", Color.FromRgb(0, 0, 255));
            textIdBefore = drawText(textRadiusLeft.Replace(",", "."), textPointLeftOther.ToPoint3d_Em(), this.direction, "123_AX_Radien_Text_2", Color.FromRgb(0, 0, 255));
        }
        public void Delete()
        {
            Helper.EraseObject(this.lineId);
            Helper.EraseObject(this.textId);
            Helper.EraseObject(this.textIdAfter);
            Helper.EraseObject(this.textIdBefore);

        }

        /// <summary>
        /// Adds one DBText to model space and commits. The text is 2 units high and rotated to the
        /// vector's angle in radians, so it runs along the tick. The layer name goes through
        /// Helper.CreateAndAssignALayer before it is assigned to the text.
        /// </summary>
        private long drawText(string text, Point3d textPoint, Vector2d direVector2D, string layerName, Color color)
        {
            var db = Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                BlockTable blkt = ts.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ts.GetObject(blkt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                DBText text1 = new DBText();
                text1.Position = textPoint;
                text1.Height = 2d;
                text1.TextString = text;
                text1.Rotation = direVector2D.Angle;

                btr.AppendEntity(text1);
                ts.AddNewlyCreatedDBObject(text1, true);
                Helper.CreateAndAssignALayer(layerName, color);


                text1.Layer = layerName;
                // The handle value is read before Commit and returned as a long that can be stored
                // and later passed to Helper.EraseObject.
                var objectId = text1.ObjectId;
                ts.Commit();

                return objectId.Handle.Value;
            }
        }


        /// <summary>
        /// Same transaction pattern as drawText, for the tick line, always on layer 123_AX_Achse_2
        /// with RGB 0,0,0.
        /// </summary>
        private long drawLine(Point3d startPoint, Point3d endPoint)
        {
            var db = Helper.database;
            using (Transaction ts = db.TransactionManager.StartTransaction())
            {
                BlockTable blkt = ts.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = ts.GetObject(blkt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;


                Line line = new Line(startPoint, endPoint);
                btr.AppendEntity(line);
                ts.AddNewlyCreatedDBObject(line, true);

                Helper.CreateAndAssignALayer("123_AX_Achse_2", Color.FromRgb(0, 0, 0));
                line.Layer = "123_AX_Achse_2";
                var objectId = line.ObjectId;
                ts.Commit();

                return objectId.Handle.Value;
            }
        }



    }
}
