/*
 * Test command that adds a two-face polyface mesh to model space on a 3 by 2 grid of vertices with
 * one corner raised. It then turns the active viewport to a 3D direction and commits.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcadAp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace CadPlugin.Commands.Private
{
	class MeshPipeTest
    {
        public static void Invoke()
        {
			Document doc = AcadAp.DocumentManager.MdiActiveDocument;
			Database db = doc.Database;

			using (Transaction tr = db.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				using (PolyFaceMesh pfm = new PolyFaceMesh())
				{
					// Append the polyline to the DB
					btr.AppendEntity(pfm);
					tr.AddNewlyCreatedDBObject(pfm, true);

					// The top row runs x=4..6 at y=7 and the bottom row at y=6; only (6,6) is
					// lifted to z=1.
					Point3dCollection col = new Point3dCollection();
					col.Add(new Point3d(4, 7, 0));
					col.Add(new Point3d(5, 7, 0));
					col.Add(new Point3d(6, 7, 0));
					col.Add(new Point3d(4, 6, 0));
					col.Add(new Point3d(5, 6, 0));
					col.Add(new Point3d(6, 6, 1));

					// Add the vertices to create the simple shape
					foreach (Point3d pt in col)
					{
						PolyFaceMeshVertex pfmv =
							new PolyFaceMeshVertex(pt);
						pfm.AppendVertex(pfmv);
						tr.AddNewlyCreatedDBObject(pfmv, true);
					}
					// Indices are 1-based positions in the vertex list, so 1,2,5,4 is the square
					// with corners (4,7),(5,7),(5,6),(4,6).
					using (var rec = new FaceRecord(1, 2, 5, 4))
					{
						pfm.AppendFaceRecord(rec);
						tr.AddNewlyCreatedDBObject(rec, true);
					}

					using (var rec = new FaceRecord(2, 3, 6, 5))
					{
						pfm.AppendFaceRecord(rec);
						tr.AddNewlyCreatedDBObject(rec, true);
					}
				}

				ViewportTableRecord vptr =
					tr.GetObject(
						doc.Editor.ActiveViewportId,
						OpenMode.ForWrite
					) as ViewportTableRecord;
				vptr.ViewDirection = new Vector3d(-1, -1, 1);
				// Needed so that the changed viewport record shows on screen.
				doc.Editor.UpdateTiledViewportsFromDatabase();
				// Commit and dispose the transaction
				tr.Commit();
			}
		}
    }
}
