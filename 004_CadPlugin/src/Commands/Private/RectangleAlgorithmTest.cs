/*
 * Lets the user pick a lightweight polyline and copies its vertices. It passes them to
 * HoheBreiteCalculator.Calculate to test whether they form a rectangle. The yes/no result and the
 * two sizes are then written to the command line.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.HatchToolbars.Data;
using MyUtilities.Geometry;
using System.Collections.Generic;
using System.Linq;


namespace CadPlugin.Commands.Private
{
	class RectangleAlgorithmTest
	{
		public static void TestRectangle()
		{
			var doc = Application.DocumentManager.MdiActiveDocument;
			var cdDb = doc.Database;
			var ed = doc.Editor;


			var optEnt = new PromptEntityOptions("");
			optEnt.SetRejectMessage("not a polyline");
			// With exact matching, only Polyline itself is accepted, not derived classes.
			optEnt.AddAllowedClass(typeof(Polyline), true);
			var resEnt = ed.GetEntity(optEnt);
			if (resEnt.Status == PromptStatus.OK)
			{
				using (Transaction tr = cdDb.TransactionManager.StartTransaction())
				{
					var PL = tr.GetObject(resEnt.ObjectId, OpenMode.ForRead);

					Polyline plNew = PL as Polyline;
					Polyline3d plNew3D = PL as Polyline3d;

					List<Autodesk.AutoCAD.Geometry.Point3d> points = new List<Autodesk.AutoCAD.Geometry.Point3d>();

					if (plNew != null)
					{
						for (int i = 0; i < plNew.NumberOfVertices; i++)
						{
							points.Add(plNew.GetPoint3dAt(i));
						}
					}

					double hoehe = 0;
					double breite = 0;
					// Vertices are converted from AutoCAD points to the library's Point3d. Both
					// sizes are passed by ref so Calculate can fill them.
					var isRect = HoheBreiteCalculator.Calculate(ref breite, ref hoehe, points.Select(x => new Point3d(x.X, x.Y, x.Z)).ToArray());

					ed.WriteMessage("Rectangle: " + (isRect ? "YES" : "NO") + "\n");
					ed.WriteMessage("hoehe: " + breite.ToString("0.00") + " bre: " + hoehe.ToString("0.00") + "\n");
				}
			}
		}
	}
}
