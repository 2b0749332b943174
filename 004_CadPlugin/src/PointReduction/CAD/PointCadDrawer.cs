/*
 * Writes point sets into the drawing's model space as DBPoint entities and passes test output text
 * to a document's command line. DrawReducedPoints draws the points held by a ReducedPoints object
 * and returns how many it added. DrawAllPoints draws a point sequence on a layer that it creates
 * when missing, making that layer current while drawing and then restoring the previous one. Both
 * methods open the block table and model space inside one transaction, advance a progress bar once
 * per point, and commit at the end, so no points are kept if an exception escapes before the
 * commit.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using CadPlugin.PointReduction.PerformanceTesting;


using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.PointReduction.CAD
{
	/// <summary>
	/// Implements ITestOutput by forwarding each string to the editor of the document given at
	/// construction; the editor is looked up once and reused for every write.
	/// </summary>
	class EditorOutput : ITestOutput
	{
		Autodesk.AutoCAD.EditorInput.Editor editor;
		public EditorOutput(Autodesk.AutoCAD.ApplicationServices.Document doc)
		{
			editor = doc.Editor;
		}
		public void Write(string s)
		{
			editor.WriteMessage(s);
		}
	}

	class PointCadDrawer
	{
		public static int DrawReducedPoints(Database db, ReducedPoints data)
		{
			int drawPointsCount = 0;
			using (Transaction acTrans = db.TransactionManager.StartTransaction())
			{
				// Open the Block table for read
				BlockTable acBlkTbl;
				acBlkTbl = acTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				// Open the Block table record Model space for write
				BlockTableRecord acBlkTblRec;
				acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
											   OpenMode.ForWrite) as BlockTableRecord;

				using (ProgressBar progress = new ProgressBar())
				{
					// allPoints is enumerated twice, once by Count for the progress total and once
					// by the loop; the returned count comes from the loop.
					var allPoints = data.GetAllTablePoints();

					progress.Start((uint)allPoints.Count(), "Drawing points");

					foreach (var pt in allPoints)
					{
						drawPointsCount++;
						// Each source point keeps its X, Y and Z and is copied into an AutoCAD
						// Point3d.
						DBPoint point = new DBPoint(new Point3d(pt.X, pt.Y, pt.Z));
						acBlkTblRec.AppendEntity(point);
						// Registering the entity with the transaction makes it commit or abort
						// together with the other points.
						acTrans.AddNewlyCreatedDBObject(point, true);

						progress.PerformIteration();
					}
					progress.SetToFull();
					acTrans.Commit();
				}
			}
			return drawPointsCount;
		}

		static public void DrawAllPoints(Database db, IEnumerable<MyUtilities.Geometry.Point3d> pts)
		{
			string dedicatedLayer = "AllPoints";
			using (Transaction acTrans = db.TransactionManager.StartTransaction())
			{
				// Open the Block table for read
				BlockTable acBlkTbl;
				acBlkTbl = acTrans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;

				// Open the Block table record Model space for write
				BlockTableRecord acBlkTblRec;
				acBlkTblRec = acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
											   OpenMode.ForWrite) as BlockTableRecord;

				// The layer table is opened for write up front because the dedicated layer may
				// have to be added to it.
				LayerTable lt = (LayerTable)acTrans.GetObject(db.LayerTableId, OpenMode.ForWrite);

				//Add new layer
				if (!lt.Has(dedicatedLayer))
				{
					LayerTableRecord ltr = new LayerTableRecord();
					ltr.Name = dedicatedLayer;

					lt.Add(ltr);
					acTrans.AddNewlyCreatedDBObject(ltr, true);
				}
				using (ProgressBar progress = new ProgressBar())
				{
					// Make the dedicated layer current while drawing
					var prevLayer = db.Clayer;
					// The indexer lookup works even right after Add, because the new record
					// already sits in the table within this transaction.
					db.Clayer = lt[dedicatedLayer];
					progress.Start((uint)pts.Count(), "Drawing points");
					foreach (var pt in pts)
					{
						DBPoint point = new DBPoint(new Point3d(pt.X, pt.Y, pt.Z));
						acBlkTblRec.AppendEntity(point);
						acTrans.AddNewlyCreatedDBObject(point, true);

						progress.PerformIteration();
					}
					progress.Stop();
					// The previous current layer is put back before the commit, so the user's
					// layer setting survives the drawing.
					db.Clayer = prevLayer;
					acTrans.Commit();
				}
			}
		}
	}
}
