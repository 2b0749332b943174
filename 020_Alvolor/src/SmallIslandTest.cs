using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

namespace Alvolor
{
    public class SmallIslandTest
    {
        //lagadiniy kut obertannya 6 gon
        const double AngleOfAxisRotation = 6;
        /// <summary>
        /// Editor and database come from the caller; every drawing step opens its own transaction
        /// on this database.
        /// </summary>
        public Editor editor;
        public Database database;
        public LineInfo lineMain;
        public LineInfo lineSeondary;
        //shyrunk
        public double roadWidth;
        /// <summary>
        /// Width plus the fixed 10-unit offset, set only by GetRoadWidth; until then it is zero and
        /// the main line is not shifted.
        /// </summary>
        public double roadWidthAndOffset;
        //10m na glavnomu
        public Point3d pointTenMeters;
        //povernena
        public LineInfo lineSecondRotated;
        //circles
        public CircleInfo circleTurnFirst;
        public CircleInfo circleTurnSecond;

        public SmallIslandTest(Editor e, Database db, LineInfo l1, LineInfo l2)
        {
            editor = e;
            database = db;
            lineMain = l1;
            lineSeondary = l2;
            
        }
        //shyrunk
        public void GetRoadWidth()
        {
            RoadWidthDialog roadWidthDialog = new RoadWidthDialog();
            roadWidthDialog.ShowDialog();

            // The width comes from a static field on the dialog, so it holds whatever value the
            // dialog left there, including after a cancel.
            roadWidth = RoadWidthDialog.SmallRoadWidth;
            // Adds a fixed 10 drawing units to the width; CalculatePoint_2 shifts the main line
            // down by this sum, e.g. width 6.5 gives a shift of 16.5.
            roadWidthAndOffset = roadWidth + 10;

        }
        //2 tochka 10 metriv 
        public void CalculatePoint_2()
        {
            //lineMain peredchvayu na shyrunu z opustom
            //Так мы исключаем ошибку возможную при пересечении, когда линия идет строго вдоль.
            var line1 = new Line3d(lineMain.StartPoint.Add(new Vector3d(0, -roadWidthAndOffset, 0))
                , lineMain.EndPoint.Add(new Vector3d(0, -roadWidthAndOffset, 0)));
            var line2 = new Line3d(lineSeondary.StartPoint, lineSeondary.EndPoint);
            Point3d[] intersections = line1.IntersectWith(line2);
            // Only the first intersection is used; if the shifted main line is parallel to the
            // side road the array is empty and this index throws.
            pointTenMeters = intersections[0];

            //creating a line to check it
            using (Transaction currentTransaction = database.TransactionManager.StartTransaction())
            {
                // БД - библиотека блоков
                var blockTable = currentTransaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                //запись и модель линии
                var modelSpaceRecord = currentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                //создать объект для отрисовки
                var drawnedLine = new Line(lineMain.StartPoint.Add(new Vector3d(0, -roadWidthAndOffset, 0))
                    , lineMain.EndPoint.Add(new Vector3d(0, -roadWidthAndOffset, 0)));
                //сменить цвет
                drawnedLine.Color = Color.FromRgb(255, 0, 0);

                //сменить тип линии
                var linetypeTable = currentTransaction.GetObject(database.LinetypeTableId, OpenMode.ForRead) as LinetypeTable;
                // Linetype name looked up in the drawing's table; if absent it is loaded from
                // default.lin before use.
                string LineTypeName = "Center";

                //if needed Load the line type from the default.lin file
                if (!linetypeTable.Has(LineTypeName)) { database.LoadLineTypeFile(LineTypeName, "default.lin"); }

                //добавить рисуемый объект в БД ЧЕРТЕЖА
                modelSpaceRecord.AppendEntity(drawnedLine);

                //транзакция и фиксация (переход АД в ПД)
                currentTransaction.AddNewlyCreatedDBObject(drawnedLine, true);
                // Without Commit the red check line is discarded when the transaction is disposed.
                currentTransaction.Commit();
            }
        }

        //lagadiniy kut
        public void CalculateRotateAxis_3()
        {
            // Needs pointTenMeters from CalculatePoint_2; if that method has not run, the
            // direction is measured from the default point.
            Vector2d axisOfRotation = new Vector2d(lineSeondary.StartPoint.X - pointTenMeters.X,
                                                   lineSeondary.StartPoint.Y - pointTenMeters.Y);
            // The side-road direction is turned clockwise by AngleOfAxisRotation gon, converted to
            // radians first because RotateBy takes radians.
            axisOfRotation = axisOfRotation.RotateBy(-Helper.GonToRad(AngleOfAxisRotation));
            Vector3d secondLineRotatedDirection = new Vector3d(axisOfRotation.X, axisOfRotation.Y, 0);
            var lineMainInfinite = new Line3d(lineMain.StartPoint, lineMain.EndPoint);

            // The rotated axis is an unbounded line through pointTenMeters, so it meets the
            // infinite main line even outside the drawn segment; intersections is empty only if
            // the rotated axis runs parallel to the main line.
            Point3d[] intersections = lineMainInfinite.IntersectWith(new Line3d(pointTenMeters, secondLineRotatedDirection));
            // lineSecondRotated starts at the shifted-line crossing and ends on the main line;
            // CalculateTurnCircles_5 reads both ends, so this method must run first.
            lineSecondRotated.StartPoint = new Point3d(pointTenMeters.X, pointTenMeters.Y, pointTenMeters.Z);
            lineSecondRotated.EndPoint = intersections[0];

            //creating a line to check it
            using (Transaction currentTransaction = database.TransactionManager.StartTransaction())
            {
                // БД - библиотека блоков
                var blockTable = currentTransaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                //запись и модель линии
                var modelSpaceRecord = currentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                //создать объект для отрисовки
                var drawnedLine = new Line(lineSecondRotated.StartPoint, lineSecondRotated.EndPoint);
                //сменить цвет
                drawnedLine.Color = Color.FromRgb(255, 0, 0);

                //добавить рисуемый объект в БД ЧЕРТЕЖА
                modelSpaceRecord.AppendEntity(drawnedLine);

                //транзакция и фиксация (переход АД в ПД)
                currentTransaction.AddNewlyCreatedDBObject(drawnedLine, true);
                currentTransaction.Commit();
            }
        }

        //OFFSET
        public void CalculateTurnCircles_5()
        {
            // lineMainArc is built but not used further in this method.
            var lineMainArc = new LineSegment3d(lineMain.StartPoint, lineMain.EndPoint);

            using (Transaction currentTransaction = database.TransactionManager.StartTransaction())
            {
                // БД - библиотека блоков
                var blockTable = currentTransaction.GetObject(database.BlockTableId, OpenMode.ForRead) as BlockTable;
                //запись и модель линии
                var modelSpaceRecord = currentTransaction.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                //создать объект для отрисовки
                var drawnedLine = new Line(lineSecondRotated.StartPoint, lineSecondRotated.EndPoint);

                // Offset distance is a fixed -10, the same 10 units added in roadWidthAndOffset;
                // the sign sets which side of the rotated line gets the offset.
                DBObjectCollection acDbObjColl = drawnedLine.GetOffsetCurves(-10);

                //в цикле ниже заменяется Object на Entity из-за того что при втором обьекте перестают строиться объекты
                foreach (Entity acEnt in acDbObjColl)
                {
                    //добавить рисуемый объект в БД ЧЕРТЕЖА
                    modelSpaceRecord.AppendEntity(acEnt);

                    //транзакция и фиксация (переход АД в ПД)
                    currentTransaction.AddNewlyCreatedDBObject(acEnt, true);
                    //сменить цвет
                    acEnt.Color = Color.FromRgb(255, 255, 0);
                }
                //добавить рисуемый объект в БД ЧЕРТЕЖА
                modelSpaceRecord.AppendEntity(drawnedLine);

                //транзакция и фиксация (переход АД в ПД)
                currentTransaction.AddNewlyCreatedDBObject(drawnedLine, true);
                currentTransaction.Commit();
            }
        }
    }
}
