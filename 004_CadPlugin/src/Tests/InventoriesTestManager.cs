/*
 * Exercises InterpolatedArc on fixed points and draws the result into new 3D polylines in model
 * space within one transaction. It can be run as the AutoCAD command 123_TEST_INV_1 or through
 * RunTests.
 */
namespace CadPlugin.Tests
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using CadPlugin.Common;
    using CadPlugin.Inventories;
    using CadPlugin.Inventories.Pipes.Segments;

    class InventoriesTestManager
    {
        internal static void RunTests()
        {
            GetPointAtDistance1();
        }

        [CommandMethod("123_TEST_INV_1")]
        public static void GetPointAtDistance1()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database database = document.Database;

            using (var tr = database.TransactionManager.StartTransaction())
            {
                BlockTable blockTable =
                    tr.GetObject(database.BlockTableId,
                                 OpenMode.ForRead) as BlockTable;

                BlockTableRecord modelSpace =
                    tr.GetObject(blockTable[BlockTableRecord.ModelSpace],
                                 OpenMode.ForWrite) as BlockTableRecord;

                Point3d start = new Point3d(-1, 0, 0);
                Point3d end = new Point3d(0, 1, 1);
                Point3d arcPoint = new Point3d(1, 0, 2);
                double arcRadius = 25;
                
                // The arc runs from start through arcPoint to end with radius 25; the first
                // argument is passed as null.
                InterpolatedArc arc = new InterpolatedArc(null, start, arcPoint, end, arcRadius);

                var point = arc.GetPointAtDistance(26);

                // Each polyline is appended to model space on the current layer and registered
                // with the transaction before Draw fills it, so both are saved on Commit.
                var polyline = new Polyline3d();
                modelSpace.AppendEntityCurrentLayer(polyline);
                tr.AddNewlyCreatedDBObject(polyline, true);
                var polyline1 = new Polyline3d();
                modelSpace.AppendEntityCurrentLayer(polyline1);
                tr.AddNewlyCreatedDBObject(polyline1, true);


                // The first call draws the whole arc; the second passes 26 and 27 and draws into
                // the other polyline.
                arc.Draw(polyline);
                arc.Draw(26, 27, polyline1);

                tr.Commit();
            }
        }

    }
}
