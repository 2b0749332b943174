/*
 * Test command that sweeps a circle of radius 0.2 along a 3D polyline to make a bent pipe solid in
 * model space. The path and the circle also stay in the drawing as separate entities.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;
using AcadAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CadPlugin.Commands.Private
{
	class SolidPipeTransformTest
	{
		public static void Invoke()
		{
			Document doc = AcadAp.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				Solid3d solid = new Solid3d();
				btr.AppendEntity(solid);
				tr.AddNewlyCreatedDBObject(solid, true);

				Vector3d dir = new Vector3d(1.0, 0.8, -0.6);
				// Scaled to (5,4,-3), so the path runs from (2,3,1) up to (2,3,2) and then to
				// (7,6,-2).
				dir = dir.MultiplyBy(5);

				Polyline3d l = new Polyline3d();
				Point3d p = new Point3d(2, 3, 1.0);
				btr.AppendEntity(l);
				tr.AddNewlyCreatedDBObject(l, true);
				l.AppendPoint(p);
				l.AppendPoint(p.Add(Vector3d.ZAxis));
				l.AppendPoint(p.Add(dir));
				Circle c = new Circle();
				btr.AppendEntity(c);
				tr.AddNewlyCreatedDBObject(c, true);
				c.Center = l.StartPoint;
				c.Radius = 0.2;

				SweepOptionsBuilder sb = new SweepOptionsBuilder();
				// Turns the circle, which lies in the XY plane at the path start, perpendicular to
				// the path before sweeping.
				sb.Align = SweepOptionsAlignOption.AlignSweepEntityToPath;
				sb.BasePoint = l.StartPoint;
				solid.CreateSweptSolid(c, l, sb.ToSweepOptions());
				tr.Commit();
			}
		}

	}
}
