/*
 * Computes cut and fill volumes and surface areas between two triangulated terrain models, or
 * plain surface areas for a single model, and writes the results into the AutoCAD drawing and an
 * optional text report. In the two-model path, triangles present in both models are taken out
 * first. Each remaining first-model triangle is then compared with the second-model triangles that
 * overlap it in plan: it is split along their 3D intersection lines, and prism volumes above a
 * shared base height are compared piece by piece. Parallel tasks fill CutFillResults totals and an
 * entity buffer. The colored solids and the info panel are drawn afterwards, inside transactions
 * on the calling thread. The public entry points set the instance fields (_dtm2Boundary,
 * _zMinGlobal, _infoPosition and the model names) before any helper reads them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Utility;
using Autodesk.AutoCAD.Colors;
using TriangleNet.Geometry;
using ClipperLib;

namespace DTM
{
	/// <summary>
	/// Instance fields carry per-run state from the public entry points to the helpers. One
	/// instance therefore holds the boundary, base height and names of the calculation that last
	/// set them.
	/// </summary>
	public class MassCalculation
	{
		/// <summary>
		/// Target path for the text report; File.WriteAllText replaces any existing file there on
		/// each report.
		/// </summary>
		public static string FilePath;
		/// <summary>
		/// Returns the 3D segment where two triangles cross, for IntersectTwoTriangles; this one
		/// instance is shared by every parallel task that reaches that method.
		/// </summary>
		private MollerTriToTriIntersection _intersectionAlgorithm = new MollerTriToTriIntersection();
		/// <summary>
		/// Base height for every prism volume: area times (mean vertex Z minus this value).
		/// CreateIntersection sets it to the lowest vertex Z of both models; until then it is 0.
		/// </summary>
		private double _zMinGlobal = 0;
		/// <summary>
		/// Outer boundary loop of the second model as ordered vertices, built once per
		/// CreateIntersection and read by FindTriangleElevationDifferences to clip first-model
		/// triangles that stick out of it.
		/// </summary>
		private List<Point3d> _dtm2Boundary;
		/// <summary>
		/// Point picked by the user where the info panel's rectangles start; texts are placed 8
		/// units to its right.
		/// </summary>
		private Point2d _infoPosition;
		/// <summary>
		/// Model names that go into every layer name created for solids and info text, so results
		/// of different model pairs land on separate layers.
		/// </summary>
		private string _dtmName1;
		private string _dtmName2;
		/// <summary>
		/// Debug switch: when set, the splitting code breaks into the debugger and draws
		/// intermediate polygons and faces.
		/// </summary>
		private bool TestOn = false;
		/// <summary>
		/// When true, the report methods also write the text report to FilePath; the info panel is
		/// drawn either way.
		/// </summary>
		public static bool ReportFile;
		/// <summary>The mass dialog's choices for the delta horizons.</summary>
		public static DTM.CreateDTM.CreateDTMData DTMParams;

		/// <summary>
		/// Reports a single model: asks for the panel position first, then in one transaction sums
		/// plan and sloped areas over all triangles and draws each one as a solid on the model's
		/// area layer. After committing, it writes the optional text report and the info panel.
		/// Only CreateIntersection assigns _zMinGlobal, so the volumes computed here measure from
		/// whatever base that field holds.
		/// </summary>
		public void CreateSignleDtmReports(DtmObject firstDtm)
		{
			_infoPosition = ObjectSelector.SelectPoint();
			_dtmName1 = firstDtm.Name;

			double sumSurface2D = 0;
			double sumSurface3D = 0;
			double sumSurfaceVolume = 0;

			// All solids are added in one transaction and committed after the loop, so a failure
			// part way leaves none of them in the drawing.
			using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
				LayerTable acLyrTbl = tr.GetObject(Helper.database.LayerTableId, OpenMode.ForRead) as LayerTable;
				foreach (var triangle in firstDtm.Triangles)
				{
					double midHeight;
					double surface2D;
					double surface3D;
					double volume;
					// Gives mean height above _zMinGlobal, plan area, sloped 3D area and prism
					// volume for one triangle; only the two areas feed the panel here.
					CalculateTriangleMassReport(triangle.Value, out midHeight, out surface2D, out surface3D, out volume);
					sumSurface2D += surface2D;
					sumSurface3D += surface3D;
					sumSurfaceVolume += volume;
					DrawSolidFromTriangleSingleDtm(tr, modelSpace, acLyrTbl, triangle.Value);
				}
				tr.Commit();
			}

			// Runs after the commit because the info panel and report open their own transactions.
			CreateSingleDtmReports(firstDtm, sumSurface2D, sumSurface3D);
		}

		/// <summary>
		/// Main cut/fill calculation between two models. It picks the panel point, builds the
		/// second model's boundary, and finds the lowest Z of both models as the common base.
		/// Triangles shared by both models are counted as zero-change areas and removed. The
		/// remaining first-model triangles are compared in parallel chunks against overlapping
		/// second-model triangles. Buffered solids are drawn afterwards, and totals go to the
		/// command line, the optional report and the info panel.
		/// </summary>
		public void CreateIntersection(DtmObject firstDtm, DtmObject secondDtm)
		{
			_infoPosition = ObjectSelector.SelectPoint();
			_dtmName1 = firstDtm.Name;
			_dtmName2 = secondDtm.Name;

			// The dictionaries are copied into lists so triangles can be addressed by position in
			// the tasks and removed by index without changing the models.
			var firstDtmTriangleList = firstDtm.Triangles.ToList();
			var secondDtmTriangleList = secondDtm.Triangles.ToList();

			// The boundary is built from the full second model before shared triangles are
			// removed, so it still covers the whole surface.
			_dtm2Boundary = GetTrianglesBoundaryNew(secondDtmTriangleList.Select(t => t.Value).ToList());

			// Starts from a real vertex Z rather than 0, so an all-positive terrain gets its true
			// minimum. First() throws if the first model has no triangles. Example: if the lowest
			// vertex is at 98.5, a triangle with vertex heights 100, 101 and 102 and plan area 10
			// gets volume 10 × (101 − 98.5) = 25.
			_zMinGlobal = firstDtmTriangleList.First().Value.Point0.Z;

			foreach (var kv in firstDtmTriangleList)
			{
				if (kv.Value.Point0.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point0.Z;
				}
				if (kv.Value.Point1.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point1.Z;
				}
				if (kv.Value.Point2.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point2.Z;
				}
			}

			// Both models are scanned so they share one base. Identical surfaces then give
			// identical volumes, and their difference is the cut or fill.
			foreach (var kv in secondDtmTriangleList)
			{
				if (kv.Value.Point0.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point0.Z;
				}
				if (kv.Value.Point1.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point1.Z;
				}
				if (kv.Value.Point2.Z < _zMinGlobal)
				{
					_zMinGlobal = kv.Value.Point2.Z;
				}
			}

			// Positions in the two lists of triangle pairs that have the same three vertices;
			// common[k] pairs with common2[k].
			var common = new List<int>();
			var common2 = new List<int>();
			double sameSurface2D = 0, sameSurface3D = 0;
			var sameTriangles = new List<TriangleDtm>();

			// Each task checks a slice of 2000 first-model triangles against every second-model
			// triangle, so the work grows with the product of both counts. Example: 4500 triangles
			// give tasks for 0–1999, 2000–3999 and 4000–4499.
			var nrOfSameTrianglesForEachTask = 2000;
			var tasksNew = new List<Task<List<Tuple<int, int>>>>();
			for (var inc = 0; inc < firstDtmTriangleList.Count; inc += nrOfSameTrianglesForEachTask)
			{
				// The loop variable is copied so each lambda captures its own start index instead
				// of the value the loop ends with.
				var i = inc;
				var el = Task.Run(() =>
				{
					var limit = i + nrOfSameTrianglesForEachTask;
					if (limit > firstDtmTriangleList.Count)
						limit = firstDtmTriangleList.Count;
					var taskList = new List<Tuple<int, int>>();
					for (int a1 = i; a1 < limit; a1++)
					{
						for (int a2 = 0; a2 < secondDtmTriangleList.Count; a2++)
						{
							// A pair counts as identical only when all three vertices match by
							// Point3d equality. The break keeps at most one partner for each
							// first-model triangle.
							if (NumOfSharedPointsBetweenTriangles(firstDtmTriangleList[a1].Value, secondDtmTriangleList[a2].Value) == 3)
							{ //Triangles are same
								taskList.Add(new Tuple<int, int>(a1, a2));
								break;
							}
						}
					}
					return taskList;
				});
				tasksNew.Add(el);
			}
			var tasksNewArray = tasksNew.ToArray();
			// WaitAll blocks until every slice is done; an exception inside a task comes back here
			// wrapped in an AggregateException.
			Task.WaitAll(tasksNewArray);

			// Task results are concatenated in task order, and each task scans ascending indices,
			// so the index lists stay aligned pair by pair.
			common.AddRange(tasksNew.SelectMany(x => x.Result.Select(y => y.Item1)));
			common2.AddRange(tasksNew.SelectMany(x => x.Result.Select(y => y.Item2)));
			sameTriangles.AddRange(common.Select(x => firstDtmTriangleList[x].Value));

			// Identical triangles have no cut or fill, so their plan and 3D areas start the
			// zero-change totals. They are drawn with cut and fill 0, which puts them on the
			// Nullflächen layer.
			using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
				LayerTable acLyrTbl = tr.GetObject(Helper.database.LayerTableId, OpenMode.ForRead) as LayerTable;

				foreach (var triangle in sameTriangles)
				{
					double surface2D;
					double surface3D;
					CalculateTriangleMass(triangle, out surface2D, out surface3D);
					sameSurface2D += surface2D;
					sameSurface3D += surface3D;
					DrawSolidFromTriangle(tr, modelSpace, acLyrTbl, triangle, 0, 0);
				}

				tr.Commit();
			}
			// Descending order keeps each RemoveAt from shifting positions still to be removed.
			// Example: removing 5 and then 2 from ten items hits the intended items; ascending
			// would remove 2 and then what used to be 6. Distinct matters for common2, since two
			// first-model triangles can match the same second-model triangle.
			common = common.Distinct().OrderByDescending(e => e).ToList();
			common2 = common2.Distinct().OrderByDescending(e => e).ToList();

			foreach (var index in common)
			{
				firstDtmTriangleList.RemoveAt(index);
			}
			foreach (var index in common2)
			{
				secondDtmTriangleList.RemoveAt(index);
			}

			var mollerTriToTriIntersection = new MollerTriToTriIntersection();

			double fillMass = 0, cutMass = 0,fillSurface2D=0,fillSurface3D=0,cutSurface2D =0, cutSurface3D = 0;

			// Second parallel pass, same slicing: each task sums cut, fill and area totals for its
			// slice into its own CutFillResults, so tasks never add into a shared total.
			var nrOfTrianglesForEachTask = 2000;
			var entityBuffer = new DTM.MassCalculations.EntityDrawBuffer();
			var tasks = new List<Task<CutFillResults>>();
			for(var inc=0;inc< firstDtmTriangleList.Count; inc += nrOfTrianglesForEachTask)
			{
				var i = inc;
				var el = Task.Run(() =>
				{
					var limit = i + nrOfTrianglesForEachTask;
					if (limit > firstDtmTriangleList.Count)
						limit = firstDtmTriangleList.Count;
					CutFillResults cutFillResults = new CutFillResults();
					for (int a1 = i; a1 < limit; a1++)
					{
						var firstDtmTriangle = firstDtmTriangleList[a1];
						List<TriangleDtm> newList = new List<TriangleDtm>();
						// A plan-view overlap test narrows the second model down to the triangles
						// that can affect this one. Triangles with no overlap contribute nothing
						// to its volume comparison.
						foreach (var secondDtmTriangle in secondDtmTriangleList)
						{
							if (Helper.DoesTrianglesIntersect2d(firstDtmTriangle.Value.Point0_2d, firstDtmTriangle.Value.Point1_2d, firstDtmTriangle.Value.Point2_2d, secondDtmTriangle.Value.Point0_2d, secondDtmTriangle.Value.Point1_2d, secondDtmTriangle.Value.Point2_2d))
							{
								newList.Add(secondDtmTriangle.Value);
							}
						}

						double loopFillMass; double loopCutMass; double loopFillSurface2D; double loopFillSurface3D; double loopCutSurface2D; double loopCutSurface3D; double loopSameSurface2D; double loopSameSurface3D;
						// Solids are put into entityBuffer instead of the drawing because this
						// runs inside a task; the buffer is drawn on the calling thread after
						// WaitAll.
						FindTriangleElevationDifferences(firstDtmTriangle.Value, newList, out loopFillMass, out loopCutMass, out loopFillSurface2D, out loopFillSurface3D, out loopCutSurface2D, out loopCutSurface3D, out loopSameSurface2D, out loopSameSurface3D, entityBuffer);
				
						cutFillResults.FillMass += loopFillMass;
						cutFillResults.CutMass += loopCutMass;
						cutFillResults.FillSurface2DSum += loopFillSurface2D;
						cutFillResults.FillSurface3DSum += loopFillSurface3D;
						cutFillResults.CutSurface2DSum += loopCutSurface2D;
						cutFillResults.CutSurface3DSum += loopCutSurface3D;
						cutFillResults.SameSurface2DSum += loopSameSurface2D;
						cutFillResults.SameSurface3DSum += loopSameSurface3D;
					}
					return cutFillResults;
				});
				tasks.Add(el);
			}
			var tasksArray = tasks.ToArray();
			Task.WaitAll(tasksArray);

			// One transaction draws every buffered piece with the cut and fill values recorded for
			// it.
			using (var tr = Helper.document.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
				LayerTable acLyrTbl = tr.GetObject(Helper.database.LayerTableId, OpenMode.ForRead) as LayerTable;

				foreach (var entity in entityBuffer.SolidTriangleEntity)
				{
					DrawSolidFromTriangle(tr, modelSpace, acLyrTbl, entity.Triangle, entity.Cut, entity.Fill);
				}

				tr.Commit();
			}

			// Aggregate starts from zero totals, so no first-model triangle left after identical
			// ones are removed gives zero results.
			var cutFillResultsFull = tasks.Select(x => x.Result).ToList().Aggregate(new CutFillResults(), (prev, curr) => prev + curr);
			fillMass = cutFillResultsFull.FillMass;
			cutMass = cutFillResultsFull.CutMass;
			fillSurface2D = cutFillResultsFull.FillSurface2DSum;
			fillSurface3D = cutFillResultsFull.FillSurface3DSum;
			cutSurface2D = cutFillResultsFull.CutSurface2DSum;
			cutSurface3D = cutFillResultsFull.CutSurface3DSum;
			// The zero-change areas are added to the shared-triangle areas summed earlier, while
			// the other totals come only from the parallel pass.
			sameSurface2D += cutFillResultsFull.SameSurface2DSum;
			sameSurface3D += cutFillResultsFull.SameSurface3DSum;

			// German labels: fill volume (Auftragsvolumen) and cut volume (Abtragsvolumen),
			// printed unrounded on the command line.
			Helper.editor.WriteMessage("\nAuftragsvolumen: " + fillMass);
			Helper.editor.WriteMessage("\nAbtragsvolumen: " + cutMass);

			var first = firstDtm.Triangles.Select(t => t.Value).ToList();
			var second = secondDtm.Triangles.Select(t => t.Value).ToList();

			// Total prism volume of each full model above the same _zMinGlobal base, printed per
			// model name ("massen") beside the cut and fill figures.
			double dtmMass1 = CalculateTrianglesMass(first);
			double dtmMass2 = CalculateTrianglesMass(second);

			Helper.editor.WriteMessage("\n" + firstDtm.Name + " massen: " + dtmMass1);
			Helper.editor.WriteMessage("\n" + secondDtm.Name + " massen: " + dtmMass2);

			CreateReports(firstDtm, secondDtm, fillMass, cutMass, fillSurface2D, fillSurface3D, cutSurface2D, cutSurface3D, sameSurface2D, sameSurface3D);
		}

		/// <summary>
		/// Counts how many of triangle1's vertices equal some vertex of triangle2, giving 0 to 3.
		/// Two triangles sharing one edge give 2; only 3 marks a triangle present in both models.
		/// </summary>
		private int NumOfSharedPointsBetweenTriangles(TriangleDtm triangle1, TriangleDtm triangle2)
		{
			Func<Point3d,TriangleDtm,bool> func = (point, triangle) =>
			{
				if (point == triangle.Point0)
				{
					return true;
				}
				else if (point == triangle.Point1)
				{
					return true;
				}
				else if (point == triangle.Point2)
				{
					return true;
				}
				return false;
			};
			var counter = 0;
			if (func(triangle1.Point0, triangle2))
			{
				counter++;
			}
			if (func(triangle1.Point1, triangle2))
			{
				counter++;
			}
			if (func(triangle1.Point2, triangle2))
			{
				counter++;
			}
			return counter;
		}

		/// <summary>
		/// Tells whether a segment can extend the polyline: an end of the segment must equal the
		/// polyline's first or last point. newPoint is the segment's other end, and onEnd says
		/// whether it is appended (true) or inserted at the front. The start is checked first, so a
		/// segment touching both ends is added at the front. An empty polyline never connects.
		/// </summary>
		private bool DoesLinesConnect(List<Point3d> polyline, LineInfo3D line, out Point3d newPoint, out bool onEnd)
		{
			if (polyline.Count == 0)
			{
				newPoint = new Point3d();
				onEnd = false;
				return false;
			}
			else if (polyline.First() == line.StartPoint)
			{
				newPoint = line.EndPoint;
				onEnd = false;
				return true;
			}
			else if (polyline.First() == line.EndPoint)
			{
				newPoint = line.StartPoint;
				onEnd = false;
				return true;
			}
			else if (polyline.Last() == line.StartPoint)
			{
				newPoint = line.EndPoint;
				onEnd = true;
				return true;
			}
			else if (polyline.Last() == line.EndPoint)
			{
				newPoint = line.StartPoint;
				onEnd = true;
				return true;
			}
			newPoint = new Point3d();
			onEnd = false;
			return false;
		}

		/// <summary>
		/// Lifts a plan point onto the plane of the triangle. The normal (A, B, C) is the cross
		/// product of two edge vectors from Point0; the plane equation A(x−x0)+B(y−y0)+C(z−z0)=0 is
		/// then solved for z, and X and Y are kept. Both vectors share Point0, so the normal is the
		/// same whichever way GetVector3d points. Example: for (0,0,0), (1,0,1), (0,1,0) the normal
		/// is (−1,0,1) and the point (0.5, 0.2) gets z = 0.5. C is zero for a vertical triangle,
		/// and then the division has no finite result.
		/// </summary>
		private Point3d ProjectPointToTriangle(TriangleDtm triangle, Point3d point)
		{
			LineInfo3D v1 = new LineInfo3D(triangle.Point1, triangle.Point0);
			LineInfo3D v2 = new LineInfo3D(triangle.Point2, triangle.Point0);

			Vector3d crossProduct = v1.GetVector3d().CrossProduct(v2.GetVector3d());
			double A = crossProduct.X, B = crossProduct.Y, C = crossProduct.Z;

			double x0 = triangle.Point0.X, y0 = triangle.Point0.Y, z0 = triangle.Point0.Z;
			double x = point.X, y = point.Y;

			double ret = z0 - (((A * (x - x0)) + (B * (y - y0))) / C);

			return new Point3d(point.X, point.Y, ret);
		}

		/// <summary>
		/// Totals for one first-model triangle against its overlapping second-model triangles. A
		/// triangle wholly inside the second model's boundary is handled in one piece. Otherwise it
		/// is clipped to the boundary and each clipped polygon is handled separately. All eight
		/// outputs are zero when nothing overlaps.
		/// </summary>
		private void FindTriangleElevationDifferences(TriangleDtm triangle, List<TriangleDtm> secondDtmTriangleList,
			out double fillMass, out double cutMass, out double fillSurface2D, out double fillSurface3D,
			out double cutSurface2D, out double cutSurface3D, out double sameSurface2D, out double sameSurface3D, DTM.MassCalculations.EntityDrawBuffer entityDrawBuffer)
		{
			if (secondDtmTriangleList.Count == 0)
			{
				fillMass = 0;
				cutMass = 0;
				fillSurface2D = 0;
				fillSurface3D = 0;
				cutSurface2D = 0;
				cutSurface3D = 0;
				sameSurface2D = 0;
				sameSurface3D = 0;
				return;
			}
			double retFillMass = 0;
			double retCutMass = 0;
			double retFillSurface2D = 0;
			double retFillSurface3D = 0;
			double retCutSurface2D = 0;
			double retCutSurface3D = 0;
			double retSameSurface2D = 0;
			double retSameSurface3D = 0;

			List<List<Point3d>> intersectedPolygons = null;
			if (!IsTriangleInBoundary(triangle, _dtm2Boundary))
			{
				// A null result from the clipper, meaning no overlap with the boundary, leaves
				// intersectedPolygons null and takes the whole-triangle branch below.
				intersectedPolygons = PolygonToTriangleIntersection(_dtm2Boundary, triangle);
			}

			if (intersectedPolygons == null)
			{
				double singleFigureFillMass; double singleFigureCutMass; double singleFigureFillSurface2D; double singleFigureFillSurface3D; double singleFigureCutSurface2D; double singleFigureCutSurface3D; double singleFigureSameSurface2D; double singleFigureSameSurface3D;
				FindTriangleElevationDifferencesForSingleFigure(triangle, secondDtmTriangleList, null, out singleFigureFillMass, out singleFigureCutMass, out singleFigureFillSurface2D, out singleFigureFillSurface3D, out singleFigureCutSurface2D, out singleFigureCutSurface3D, out singleFigureSameSurface2D, out singleFigureSameSurface3D, entityDrawBuffer);
				
				retFillMass += singleFigureFillMass;
				retCutMass += singleFigureCutMass;
				retFillSurface2D += singleFigureFillSurface2D;
				retFillSurface3D += singleFigureFillSurface3D;
				retCutSurface2D += singleFigureCutSurface2D;
				retCutSurface3D += singleFigureCutSurface3D;
				retSameSurface2D += singleFigureSameSurface2D;
				retSameSurface3D += singleFigureSameSurface3D;
			}
			else
			{
				foreach (var polygon in intersectedPolygons)
				{
					// Clipper output has Z = 0, so each clipped vertex is lifted onto this
					// triangle's plane before it is used as a polygon with heights.
					var projectedPolygon = polygon.Select(p => ProjectPointToTriangle(triangle, p)).ToList();
					double singleFigureFillMass; double singleFigureCutMass; double singleFigureFillSurface2D; double singleFigureFillSurface3D; double singleFigureCutSurface2D; double singleFigureCutSurface3D; double singleFigureSameSurface2D; double singleFigureSameSurface3D;
					FindTriangleElevationDifferencesForSingleFigure(triangle, secondDtmTriangleList, projectedPolygon, out singleFigureFillMass, out singleFigureCutMass, out singleFigureFillSurface2D, out singleFigureFillSurface3D, out singleFigureCutSurface2D, out singleFigureCutSurface3D, out singleFigureSameSurface2D, out singleFigureSameSurface3D, entityDrawBuffer);
				
					retFillMass += singleFigureFillMass;
					retCutMass += singleFigureCutMass;
					retFillSurface2D += singleFigureFillSurface2D;
					retFillSurface3D += singleFigureFillSurface3D;
					retCutSurface2D += singleFigureCutSurface2D;
					retCutSurface3D += singleFigureCutSurface3D;
					retSameSurface2D += singleFigureSameSurface2D;
					retSameSurface3D += singleFigureSameSurface3D;
				}
			}

			fillMass = retFillMass;
			cutMass = retCutMass;
			fillSurface2D = retFillSurface2D;
			fillSurface3D = retFillSurface3D;
			cutSurface2D = retCutSurface2D;
			cutSurface3D = retCutSurface3D;
			sameSurface2D = retSameSurface2D;
			sameSurface3D = retSameSurface3D;
		}

        /// <summary>
        /// Cut/fill for one triangle, or for one clipped part of it when clipedTrianglePolygon is
        /// given. Segments where the triangle crosses second-model triangles are collected, chained
        /// into polylines and filtered. If none remain and there is no clip, the whole triangle is
        /// compared at once. Otherwise the figure is cut along the polylines, each part is
        /// triangulated and lifted onto the triangle's plane, and every small triangle is compared
        /// and classed as fill, cut or zero change. Closed loops are handled as islands inside the
        /// parts.
        /// </summary>
        private void FindTriangleElevationDifferencesForSingleFigure(TriangleDtm triangle, List<TriangleDtm> secondDtmTriangleList,List<Point3d> clipedTrianglePolygon,
            out double fillMass, out double cutMass, out double fillSurface2D, out double fillSurface3D, out double cutSurface2D, out double cutSurface3D, out double sameSurface2D, out double sameSurface3D, DTM.MassCalculations.EntityDrawBuffer entityBuffer)
        {
            var intersectionLineList = new List<LineInfo3D>();

            foreach (var secondDtmTriangle in secondDtmTriangleList)
            {
                LineInfo3D intersectionLine = IntersectTwoTriangles(triangle, secondDtmTriangle);

                if (intersectionLine != null)
                {
                    if (clipedTrianglePolygon != null)
                    {
                        // For a clipped figure, only segments with both ends inside the clipped
                        // polygon or within 1e-8 of its border are kept; the tolerance lets ends
                        // lying exactly on the border pass.
                        var clipedPolygon2D = clipedTrianglePolygon.Select(p => p.ToPoint2d_Em()).ToList();
                        double epsylon = 0.00000001;
                        if (Helper.IsPointInPolygon(clipedPolygon2D, intersectionLine.StartPoint.ToPoint2d_Em()) || Helper.MinDistanceFromPointToPolygonBorder(clipedPolygon2D, intersectionLine.StartPoint.ToPoint2d_Em()) < epsylon)
                        {
                            if (Helper.IsPointInPolygon(clipedPolygon2D, intersectionLine.EndPoint.ToPoint2d_Em()) || Helper.MinDistanceFromPointToPolygonBorder(clipedPolygon2D, intersectionLine.EndPoint.ToPoint2d_Em()) < epsylon)
                            {
                                intersectionLineList.Add(intersectionLine);
                            }
                        }
                    }
                    else
                    {
                        intersectionLineList.Add(intersectionLine);
                    }
                }
            }

            // The triangle as a three-point polygon: it is the outline used for the overlap, leave
            // and split tests below.
            List<Point3d> trianglePolygon = new List<Point3d>();
            trianglePolygon.Add(triangle.Point0);
            trianglePolygon.Add(triangle.Point1);
            trianglePolygon.Add(triangle.Point2);

            // Segments lying along the outline would not divide the figure, so they are dropped
            // before chaining. The clipped outline is used when there is one.
            RemoveOverlapingLines(trianglePolygon, intersectionLineList, clipedTrianglePolygon);

            //Sort and split intersection lines:
            List<List<Point3d>> intersectionPolylinesList = SortIntersectionList(intersectionLineList);
            // A polyline running through a triangle corner is cut there into two pieces, each
            // ending on that corner.
            intersectionPolylinesList = SplitIntersectionListOnTrianglePoints(intersectionPolylinesList, trianglePolygon);
            if (intersectionPolylinesList != null && intersectionPolylinesList.Count > 0)
            {
                // Keeps only polylines with plan length of at least 1e-6 that stay inside the
                // triangle. A point counts as outside when it is outside the polygon and more than
                // 1e-8 from its border.
                intersectionPolylinesList = intersectionPolylinesList.Where(l =>
                {
                    double length = 0;
                    for (var k = 0; k < l.Count - 1; k++)
                    {
                        length += l[k].ToPoint2d_Em().GetDistanceTo(l[k + 1].ToPoint2d_Em());
                    }
                    if (length < 0.000001)
                    {
                        //Delete all lines with lenght 0
                        return false;
                    }
                    else
                    {
                        //Delete all lines that leave triangle
                        bool retBool = false;
                        foreach (var p in l)
                        {
                            if (!Helper.IsPointInPolygon(trianglePolygon.Select(pol => pol.ToPoint2d_Em()).ToList(), p.ToPoint2d_Em()))
                            {
                                if (Helper.MinDistanceFromPointToPolygonBorder(trianglePolygon.Select(pol => pol.ToPoint2d_Em()).ToList(), p.ToPoint2d_Em()) > 0.00000001)
                                {
                                    retBool = true;
                                }
                            }
                        }

                        if (retBool)
                        {
                            return false;
                        }
                        return true;
                    }
                }).ToList();
            }

            // Whole-triangle case: one comparison decides the class, and the triangle's full plan
            // and 3D areas go into exactly one of fill, cut or zero change. Example: fill 3.2 and
            // cut 0 put both areas into the fill totals.
            if ((intersectionPolylinesList == null || intersectionPolylinesList.Count == 0) && clipedTrianglePolygon == null)
            {
                double fillMassSingleTriangleCompare;
                double cutMassSingleTriangleCompare;
                double fillSurface2DSingleTriangleCompare;
                double fillSurface3DSingleTriangleCompare;
                FindSingleTriangleElevationDifferences(triangle, secondDtmTriangleList, out fillMassSingleTriangleCompare, out cutMassSingleTriangleCompare, out fillSurface2DSingleTriangleCompare, out fillSurface3DSingleTriangleCompare);
                if (fillMassSingleTriangleCompare == 0 && cutMassSingleTriangleCompare == 0)
                {//Cut and fill are 0
                    fillSurface2D = 0;
                    fillSurface3D = 0;
                    cutSurface2D = 0;
                    cutSurface3D = 0;
                    sameSurface2D = fillSurface2DSingleTriangleCompare;
                    sameSurface3D = fillSurface3DSingleTriangleCompare;
                }
                else if (fillMassSingleTriangleCompare > cutMassSingleTriangleCompare)
                { //Fill
                    fillSurface2D = fillSurface2DSingleTriangleCompare;
                    fillSurface3D = fillSurface3DSingleTriangleCompare;
                    cutSurface2D = 0;
                    cutSurface3D = 0;
                    sameSurface2D = 0;
                    sameSurface3D = 0;
                }
                else
                {//Cut
                    fillSurface2D = 0;
                    fillSurface3D = 0;
                    cutSurface2D = fillSurface2DSingleTriangleCompare;
                    cutSurface3D = fillSurface3DSingleTriangleCompare;
                    sameSurface2D = 0;
                    sameSurface3D = 0;
                }
                fillMass = fillMassSingleTriangleCompare;
                cutMass = cutMassSingleTriangleCompare;

                // The buffer keeps both masses so DrawSolidFromTriangle can pick the layer when
                // drawing later.
                entityBuffer.AddSolidTriangle(triangle, cutMass, fillMass);
            }
            else
            {
                if (clipedTrianglePolygon != null)
                {
                    // When the triangle was clipped to the boundary, the clipped polygon is cut
                    // instead of the full triangle, so area outside the second model is never
                    // compared.
                    trianglePolygon = clipedTrianglePolygon;
                }

                // Each resulting part carries its outline and any closed intersection loops that
                // lie inside it.
                var splitedTriangles = SplitPyligonWithPolylines(trianglePolygon, intersectionPolylinesList);

                if (TestOn &&intersectionPolylinesList != null)
                {
                    Debugger.Break();
                    foreach (var polygon in splitedTriangles)
                    {
                        var newPolygon = polygon.Polygon.Select(p => p).ToList();
                        newPolygon.Add(newPolygon.First());
                        Helper.DrawPolyline(newPolygon);
                    }
                }

                double retFillMass = 0;
                double retCutMass = 0;
                double retFillSurface2D = 0;
                double retFillSurface3D = 0;
                double retCutSurface2D = 0;
                double retCutSurface3D = 0;
                double retSameSurface2D = 0;
                double retSameSurface3D = 0;

                // Records the class of the last small triangle compared in the current part (1
                // zero change, 2 fill, 3 cut); island areas are later taken off that class.
                int retValue = 0;

                foreach (var polyWithIslands in splitedTriangles)
                {
                    // The part's triangles are lifted onto the first-model triangle's plane, so
                    // every vertex carries that surface's height at its X, Y.
                    var triangleList = TriangulatePolygon(polyWithIslands.Polygon);
                    ProjectTrianglePointsToTriangle(triangleList, triangle);

                    foreach (var newTriangle in triangleList)
                    {
                        double fillMassSingleTriangleIn;
                        double cutMassSingleTriangleIn;
                        double fillSurface2DSingleTriangleIn;
                        double fillSurface3DSingleTriangleIn;
                        FindSingleTriangleElevationDifferences(newTriangle, secondDtmTriangleList,
                            out fillMassSingleTriangleIn, out cutMassSingleTriangleIn,
                            out fillSurface2DSingleTriangleIn, out fillSurface3DSingleTriangleIn);
                        retFillMass += fillMassSingleTriangleIn;
                        retCutMass += cutMassSingleTriangleIn;
                        // Each small triangle adds its own cut and fill volumes and puts its areas
                        // into one class: zero change when both volumes are 0, fill when fill is
                        // larger, otherwise cut.
                        if (fillMassSingleTriangleIn == 0 && cutMassSingleTriangleIn == 0)
                        {
                            retSameSurface2D += fillSurface2DSingleTriangleIn;
                            retSameSurface3D += fillSurface3DSingleTriangleIn;
                            retValue = 1;
                        }
                        else if (fillMassSingleTriangleIn > cutMassSingleTriangleIn)
                        {
                            retFillSurface2D += fillSurface2DSingleTriangleIn;
                            retFillSurface3D += fillSurface3DSingleTriangleIn;
                            retValue = 2;
                        }
                        else
                        {
                            retCutSurface2D += fillSurface2DSingleTriangleIn;
                            retCutSurface3D += fillSurface3DSingleTriangleIn;
                            retValue = 3;
                        }

                        entityBuffer.AddSolidTriangle(newTriangle, cutMassSingleTriangleIn, fillMassSingleTriangleIn);
                    }

                    // Island loops are triangulated and compared like parts.
                    if (polyWithIslands.Islands != null)
                    {
                        foreach (var island in polyWithIslands.Islands)
                        {
                            var islButtonList = TriangulatePolygon(island);
                            ProjectTrianglePointsToTriangle(islButtonList, triangle);
                            foreach (var buttonTriangle in islButtonList)
                            {
                                double fillMassSingleTriangleTop;
                                double cutMassSingleTriangleTop;
                                double fillSurface2DSingleTriangleTop;
                                double fillSurface3DSingleTriangleTop;
                                FindSingleTriangleElevationDifferences(buttonTriangle, secondDtmTriangleList,
                                    out fillMassSingleTriangleTop, out cutMassSingleTriangleTop,
                                    out fillSurface2DSingleTriangleTop, out fillSurface3DSingleTriangleTop);
                                retFillMass += fillMassSingleTriangleTop;
                                retFillMass += cutMassSingleTriangleTop;
                                retCutMass += fillMassSingleTriangleTop;
                                retCutMass += cutMassSingleTriangleTop;
                                if (fillMassSingleTriangleTop == 0 && cutMassSingleTriangleTop == 0)
                                {
                                    retSameSurface2D += fillSurface2DSingleTriangleTop;
                                    retSameSurface3D += fillSurface3DSingleTriangleTop;
                                }
                                else if (fillMassSingleTriangleTop > cutMassSingleTriangleTop)
                                {
                                    retFillSurface2D += fillSurface2DSingleTriangleTop;
                                    retFillSurface3D += fillSurface3DSingleTriangleTop;
                                }
                                else
                                {
                                    retCutSurface2D += fillSurface2DSingleTriangleTop;
                                    retCutSurface3D += fillSurface3DSingleTriangleTop;
                                }

                                // The enclosing part was triangulated without holes, so its
                                // triangles already covered the island. The island's area is
                                // therefore taken off the class recorded in retValue.
                                if (retValue == 1)
                                {
                                    retSameSurface2D -= fillSurface2DSingleTriangleTop;
                                    retSameSurface3D -= fillSurface3DSingleTriangleTop;
                                }
                                else if (retValue == 2)
                                {
                                    retFillSurface2D -= fillSurface2DSingleTriangleTop;
                                    retFillSurface3D -= fillSurface3DSingleTriangleTop;
                                }
                                else if (retValue == 3)
                                {
                                    retCutSurface2D -= fillSurface2DSingleTriangleTop;
                                    retCutSurface3D -= fillSurface3DSingleTriangleTop;
                                }
                            }
                        }
                    }

                    // Debug view: draws the triangles of the part and then turns the switch off.
                    if (TestOn)
                    {
                        Debugger.Break();
                        foreach (var triangleDtm in triangleList)
                        {
                            Helper.DrawFace(triangleDtm.Point0, triangleDtm.Point1, triangleDtm.Point2);
                        }
                        TestOn = false;
                    }
                }

                fillMass = retFillMass;
                cutMass = retCutMass;
                fillSurface2D = retFillSurface2D;
                fillSurface3D = retFillSurface3D;
                cutSurface2D = retCutSurface2D;
                cutSurface3D = retCutSurface3D;
                sameSurface2D = retSameSurface2D;
                sameSurface3D = retSameSurface3D;
            }
        }

        /// <summary>
        /// Intersects the boundary polygon with a triangle in plan using Clipper, which works on
        /// integer coordinates. X and Y are shifted by their integer means and scaled by
        /// 10^scalingFactor into Int64. Each resulting polygon is converted back with Z = 0 and
        /// then snapped onto exact input points, which removes the rounding from the integer grid.
        /// Returns null when nothing overlaps.
        /// </summary>
        private List<List<Point3d>> PolygonToTriangleIntersection(List<Point3d> polygon, TriangleDtm triangle2)
        {
            int transformValueX;
            int transformValueY;
            List<double> listXValues = new List<double>(polygon.Count + 3);
            List<double> listYValues = new List<double>(polygon.Count + 3);

            foreach (var point in polygon)
            {
                listXValues.Add(point.X);
                listYValues.Add(point.Y);
            }
            listXValues.Add(triangle2.Point0.X);
            listXValues.Add(triangle2.Point1.X);
            listXValues.Add(triangle2.Point2.X);
            listYValues.Add(triangle2.Point0.Y);
            listYValues.Add(triangle2.Point1.Y);
            listYValues.Add(triangle2.Point2.Y);

            // One scaling factor is used for X and Y, with separate offsets, so both axes use the
            // same grid spacing.
            int scalingFactor = OptimalScalingFactorToInt64WithTransform(listXValues, listYValues, out transformValueX, out transformValueY);

            List<List<IntPoint>> polygonList = new List<List<IntPoint>>(1);
            polygonList.Add(new List<IntPoint>(3));
            foreach (var p in polygon)
            {
                polygonList[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(p.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(p.Y, scalingFactor, transformValueY)));
            }

            List<List<IntPoint>> triangle = new List<List<IntPoint>>(1);
            triangle.Add(new List<IntPoint>(3));
            triangle[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point0.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point0.Y, scalingFactor, transformValueY)));
            triangle[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point1.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point1.Y, scalingFactor, transformValueY)));
            triangle[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point2.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point2.Y, scalingFactor, transformValueY)));

            var intersectedPolygons = new List<List<IntPoint>>();
            var clipper = new Clipper();
            clipper.AddPaths(polygonList, PolyType.ptSubject, true);
            clipper.AddPaths(triangle, PolyType.ptClip, true);
            // Even-odd fill on both inputs; for a simple polygon and a triangle the result is
            // their plain overlap.
            clipper.Execute(ClipType.ctIntersection, intersectedPolygons, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);
            if (intersectedPolygons.Count == 0)
            {
                return null;
            }

            var newPolygons = new List<List<Point3d>>();
            foreach (var p in intersectedPolygons)
            {
                List<Point3d> newPoints = p.Select(el => new Point3d(ScaleInt64ToDoubleWithTransform(el.X, scalingFactor, transformValueX), ScaleInt64ToDoubleWithTransform(el.Y, scalingFactor, transformValueY), 0)).ToList();

                // Crossings between boundary edges and triangle edges, computed in doubles, serve
                // as exact targets for the rounded Clipper vertices.
                var intersectionPoints = GetPolygonAndTriangleIntersectionPoints(polygon, triangle2);
                var filteredIntersectinPoints = new List<Point3d>();
                var epsilon = 0.00000005;
                foreach (var intsecPoint in intersectionPoints)
                {
                    var isNotInList = true;
                    foreach (var par in polygon)
                    {
                        if (Math.Abs(intsecPoint.X - par.X) <= epsilon && Math.Abs(intsecPoint.Y - par.Y) <= epsilon)
                        {
                            isNotInList = false;
                            break;
                        }
                    }
                    if (isNotInList)
                    {
                        filteredIntersectinPoints.Add(intsecPoint);
                    }
                }

                // Replaces each rounded vertex in newPoints with the nearest exact candidate.
                CorrectAllPointsInList(polygon, triangle2, filteredIntersectinPoints, newPoints);

                newPolygons.Add(newPoints);
            }
            return newPolygons;
        }

		/// <summary>
		/// Gathers exact candidate points for an overlap polygon: triangle vertices inside or
		/// within 1e-8 of the polygon, polygon vertices inside or within 1e-8 of the triangle, and
		/// the given crossing points. retPoints is then snapped onto them in place. Every vertex of
		/// a polygon–triangle overlap is one of these kinds, so each rounded vertex has a true
		/// counterpart among them.
		/// </summary>
		private void CorrectAllPointsInList(List<Point3d> polygon, TriangleDtm triangle, List<Point3d> intersectionPoints, List<Point3d> retPoints)
		{
			var trianglePoints = new List<Point3d>();
			trianglePoints.Add(triangle.Point0);
			trianglePoints.Add(triangle.Point1);
			trianglePoints.Add(triangle.Point2);

			var polygon2d = polygon.Select(p => p.ToPoint2d_Em()).ToList();
			var triangle2d = trianglePoints.Select(p => p.ToPoint2d_Em()).ToList();

            List<Point3d> allPointsMerged = new List<Point3d>();

            foreach (var p in trianglePoints)
            {
                var eps = 0.00000001;
                if (Helper.IsPointInPolygon(polygon2d, p.ToPoint2d_Em()) || Helper.MinDistanceFromPointToPolygonBorder(polygon2d, p.ToPoint2d_Em()) < eps)
				{
					allPointsMerged.Add(p);
				}
			}

			foreach (var p in polygon)
			{
                var eps = 0.00000001;
                if (Helper.IsPointInPolygon(triangle2d, p.ToPoint2d_Em()) || Helper.MinDistanceFromPointToPolygonBorder(triangle2d, p.ToPoint2d_Em()) < eps)
				{
					allPointsMerged.Add(p);
				}
			}

			allPointsMerged.AddRange(intersectionPoints);
			CorrectAllPointsInListFromPointsList2(allPointsMerged, retPoints);
		}

		/// <summary>
		/// For each polygon point in turn, the nearest entry of points not yet overwritten is
		/// replaced with that polygon point; an entry is used at most once. Points farther than 1e8
		/// in plan are never chosen.
		/// </summary>
		private void CorrectAllPointsInListFromPointsList(List<Point3d> polygon, List<Point3d> points)
        {
            List<int> correctedPoints = new List<int>();
            foreach (var p in polygon)
            {
                double mDist = 100000000d;
                int correctIndex = -1;
                for (int i = 0; i < points.Count; i++)
                {
                    if (correctedPoints.Contains(i))
                        continue;
                    if (points[i].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em()) < mDist)
                    {
                        mDist = points[i].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em());
                        correctIndex = i;
                    }
                }
                if (correctIndex == -1)
                {
                    continue;
                }
                points[correctIndex] = new Point3d(p.X, p.Y, p.Z);
                correctedPoints.Add(correctIndex);
            }
        }

		/// <summary>
		/// Greedy snap: each entry of points, in order, takes the nearest unused candidate from
		/// polygon, and a candidate is used only once. Two rounded points near the same exact point
		/// therefore end up on different candidates. When candidates run out, the remaining entries
		/// stay as they are. Example: rounded (0.75, 0) with candidates (0.756, 0) and (3, 0)
		/// becomes (0.756, 0), Z included.
		/// </summary>
		private void CorrectAllPointsInListFromPointsList2(List<Point3d> polygon, List<Point3d> points)
		{
			List<int> correctedPoints = new List<int>();
			for (int z = 0; z < points.Count; z++)
			{
				var p = points[z];
				double mDist = 100000000d;
				int correctIndex = -1;
				for (int i = 0; i < polygon.Count; i++)
				{
					if (correctedPoints.Contains(i))
						continue;
					if (points[z].ToPoint2d_Em().GetDistanceTo(polygon[i].ToPoint2d_Em()) < mDist)
					{
						mDist = points[z].ToPoint2d_Em().GetDistanceTo(polygon[i].ToPoint2d_Em());
						correctIndex = i;
					}
				}
				if (correctIndex == -1)
				{
					continue;
				}
				points[z] = new Point3d(polygon[correctIndex].X, polygon[correctIndex].Y, polygon[correctIndex].Z);
				correctedPoints.Add(correctIndex);
			}
		}

		/// <summary>
		/// Tests every polygon edge, including the closing edge from the last point to the first,
		/// against each of the three triangle edges and collects the plan crossings. A crossing at
		/// a shared corner can appear more than once.
		/// </summary>
		List<Point3d> GetPolygonAndTriangleIntersectionPoints(List<Point3d> polygon, TriangleDtm triangle)
        {
            List<Point3d> retPoints = new List<Point3d>();

            for (int i = 0; i < polygon.Count; i++)
            {
                LineSegment2d ls = new LineSegment2d(polygon[i].ToPoint2d_Em(),
                    polygon[(i + 1) % polygon.Count].ToPoint2d_Em());
                var point = LineSegmentsIntersection(ls, new LineSegment2d(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em()));
                if (point != null)
                {
                    retPoints.Add(point.Value);
                }
                point = LineSegmentsIntersection(ls, new LineSegment2d(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em()));
                if (point != null)
                {
                    retPoints.Add(point.Value);
                }
                point = LineSegmentsIntersection(ls, new LineSegment2d(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em()));
                if (point != null)
                {
                    retPoints.Add(point.Value);
                }

            }

            return retPoints;
        }

        /// <summary>
        /// Colinear segments give no single crossing and return null; otherwise the first point of
        /// IntersectWith is used, lifted to 3D by ToPoint3d_Em.
        /// </summary>
        Point3d? LineSegmentsIntersection(LineSegment2d ls1, LineSegment2d ls2)
        {
            if (ls1.IsColinearTo(ls2))
            {
                return null;
            }

            var res = ls1.IntersectWith(ls2);
            if (res == null || res.Length == 0)
            {
                return null;
            }
            return res[0].ToPoint3d_Em();
        }

        /// <summary>
        /// Plan crossings of triangle1's edges with triangle2's edges, without duplicates and
        /// without points equal to a vertex of either triangle. Vertices are already added as
        /// candidates by CorrectAllPointsInList.
        /// </summary>
        List<Point3d> GetTrianglesIntersectionPoints(TriangleDtm triangle1, TriangleDtm triangle2)
        {
            List<Point3d> retPoints = new List<Point3d>();

            var points = GetLineAndTriangleIntersectionPoints(new LineSegment2d(triangle1.Point0.ToPoint2d_Em(), triangle1.Point1.ToPoint2d_Em()), triangle2);
            if (points != null)
            {
                retPoints.AddRange(points);
            }

            points = GetLineAndTriangleIntersectionPoints(new LineSegment2d(triangle1.Point1.ToPoint2d_Em(), triangle1.Point2.ToPoint2d_Em()), triangle2);
            if (points != null)
            {
                retPoints.AddRange(points);
            }
            points = GetLineAndTriangleIntersectionPoints(new LineSegment2d(triangle1.Point2.ToPoint2d_Em(), triangle1.Point0.ToPoint2d_Em()), triangle2);
            if (points != null)
            {
                retPoints.AddRange(points);
            }


            retPoints = retPoints.Distinct().ToList();
            retPoints = retPoints.Where(p =>
            {
                if (p.ToPoint2d_Em() == triangle1.Point0.ToPoint2d_Em() || p.ToPoint2d_Em() == triangle1.Point1.ToPoint2d_Em() || p.ToPoint2d_Em() == triangle1.Point2.ToPoint2d_Em())
                {
                    return false;
                }
                if (p.ToPoint2d_Em() == triangle2.Point0.ToPoint2d_Em() || p.ToPoint2d_Em() == triangle2.Point1.ToPoint2d_Em() || p.ToPoint2d_Em() == triangle2.Point2.ToPoint2d_Em())
                {
                    return false;
                }
                return true;
            }).ToList();

            return retPoints;
        }

        /// <summary>
        /// Crossings of one segment with the three edges of a triangle, in edge order; colinear
        /// edges add nothing.
        /// </summary>
        List<Point3d> GetLineAndTriangleIntersectionPoints(LineSegment2d ls1, TriangleDtm triangle)
        {
            List<Point3d> retPoints = new List<Point3d>();

            var point = LineSegmentsIntersection(ls1, new LineSegment2d(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em()));
            if (point != null)
            {
                retPoints.Add(point.Value);
            }

            point = LineSegmentsIntersection(ls1, new LineSegment2d(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em()));
            if (point != null)
            {
                retPoints.Add(point.Value);
            }

            point = LineSegmentsIntersection(ls1, new LineSegment2d(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em()));
            if (point != null)
            {
                retPoints.Add(point.Value);
            }

            return retPoints;
        }

        /// <summary>
        /// Moves any point within 1e-7 in plan of a polygon vertex onto that vertex, Z included; if
        /// several vertices are that close, the last one in polygon order wins.
        /// </summary>
        private void CorrectPointsInListPolygon(List<Point3d> polygon, List<Point3d> points)
        {
            double d = 0.0000001;
            for (int i = 0; i < points.Count; i++)
            {
                foreach (var p in polygon)
                {
                    if (points[i].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em()) < d)
                    {
                        points[i] = new Point3d(p.X, p.Y, p.Z);
                    }
                }
            }
        }

        /// <summary>
        /// For each polygon vertex, overwrites the nearest entry of points with it. The search
        /// starts at index 0, so it needs at least one point, and one entry can be overwritten by
        /// several vertices.
        /// </summary>
        private void CorrectPointsInListPolygonIntersection(List<Point3d> polygon, List<Point3d> points)
        {
            foreach (var p in polygon)
            {
                double mDist = points[0].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em());
                int correctIndex = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    if (points[i].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em()) < mDist)
                    {
                        mDist = points[i].ToPoint2d_Em().GetDistanceTo(p.ToPoint2d_Em());
                        correctIndex = i;
                    }
                }
                points[correctIndex] = new Point3d(p.X, p.Y, p.Z);
            }
        }

        /// <summary>
        /// True when the triangle lies inside the boundary in plan, within a 1e-6 tolerance. All
        /// three vertices and all three edge midpoints must be inside or on the boundary, and no
        /// boundary vertex may sit strictly inside the triangle. Any failing test returns false at
        /// once.
        /// </summary>
        private bool IsTriangleInBoundary(TriangleDtm triangle, List<Point3d> boundary)
        {
            List<Point2d> boundary2d = boundary.Select(p => p.ToPoint2d_Em()).ToList();
            double d = 0.000001;
            if (!Helper.IsPointInPolygon(boundary2d, triangle.Point0.ToPoint2d_Em()))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, triangle.Point0.ToPoint2d_Em()) > d)
                {
                    return false;
                }
            }
            if (!Helper.IsPointInPolygon(boundary2d, triangle.Point1.ToPoint2d_Em()))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, triangle.Point1.ToPoint2d_Em()) > d)
                {
                    return false;
                }
            }
            if (!Helper.IsPointInPolygon(boundary2d, triangle.Point2.ToPoint2d_Em()))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, triangle.Point2.ToPoint2d_Em()) > d)
                {
                    return false;
                }
            }
            if (!Helper.IsPointInPolygon(boundary2d, Helper.GetMidDistancePoint(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em())))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, Helper.GetMidDistancePoint(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em())) > d)
                {
                    return false;
                }
            }
            if (!Helper.IsPointInPolygon(boundary2d, Helper.GetMidDistancePoint(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em())))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, Helper.GetMidDistancePoint(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em())) > d)
                {
                    return false;
                }
            }
            if (!Helper.IsPointInPolygon(boundary2d, Helper.GetMidDistancePoint(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em())))
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary2d, Helper.GetMidDistancePoint(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em())) > d)
                {
                    return false;
                }
            }

            var triangle2p = new List<Point2d>();
            triangle2p.Add(triangle.Point0.ToPoint2d_Em());
            triangle2p.Add(triangle.Point1.ToPoint2d_Em());
            triangle2p.Add(triangle.Point2.ToPoint2d_Em());

            // A boundary vertex more than 1e-6 inside the triangle means the boundary bends into
            // it, so the triangle is only partly inside even when its vertices and midpoints pass.
            foreach (var point in boundary)
            {
                if (Helper.IsPointInPolygon(triangle2p, point.ToPoint2d_Em()))
                {
                    if (Helper.MinDistanceFromPointToPolygonBorder(triangle2p, point.ToPoint2d_Em()) > d)
                    {
                        return false;
                    }
                }
            }

            if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(triangle2p, new LineInfo3D(triangle.Point0, triangle.Point1)))
            {
                return false;
            }
            else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(triangle2p, new LineInfo3D(triangle.Point1, triangle.Point2)))
            {
                return false;
            }
            else if (DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(triangle2p, new LineInfo3D(triangle.Point2, triangle.Point0)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Counts how many edges of the closed loop the segment crosses. Returns true only for two
        /// or more crossings with both segment ends more than 1e-6 from the loop.
        /// </summary>
        private bool DoesBoundaryIntersectsTriangleEdgeAndIsNotOnPoint(List<Point2d> boundary, LineInfo3D lineInfo)
        {
            var epsilon = 0.000001;
            var counter = 0;
            for (int i = 0; i < boundary.Count; i++)
            {
                Point2d p1 = boundary[i];
                Point2d p2 = boundary[(i + 1) % boundary.Count];
                if (Helper.DoLineSegmentsIntersect(p1, p2, lineInfo.StartPoint2D, lineInfo.EndPoint2D))
                {
                    counter++;
                }
            }
            if (counter > 1)
            {
                if (Helper.MinDistanceFromPointToPolygonBorder(boundary, lineInfo.StartPoint2D) > epsilon)
                {
                    if (Helper.MinDistanceFromPointToPolygonBorder(boundary, lineInfo.EndPoint2D) > epsilon)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Outer boundary of a triangle set: an edge used by exactly one triangle lies on the
        /// outside, and those edges are chained into one ordered loop of vertex ids, mapped back to
        /// points. GetEdgeCount scans all triangles for every edge, so cost grows with the square
        /// of the triangle count.
        /// </summary>
        private List<Point3d> GetTrianglesBoundary(List<TriangleDtm> triangles)
        {
            List<EdgeDtm> lineList = new List<EdgeDtm>();
            var pointsIdDictionary = new Dictionary<int, Point3d>();

            foreach (var triangle in triangles)
            {
                if (!pointsIdDictionary.ContainsKey(triangle.P0))
                {
                    pointsIdDictionary.Add(triangle.P0, triangle.Point0);
                }
                if (!pointsIdDictionary.ContainsKey(triangle.P1))
                {
                    pointsIdDictionary.Add(triangle.P1, triangle.Point1);
                }
                if (!pointsIdDictionary.ContainsKey(triangle.P2))
                {
                    pointsIdDictionary.Add(triangle.P2, triangle.Point2);
                }
                if (GetEdgeCount(triangles, triangle.P0, triangle.P1) == 1)
                {
                    lineList.Add(new EdgeDtm(triangle.Point0, triangle.Point1, triangle.P0, triangle.P1));
                }
                if (GetEdgeCount(triangles, triangle.P1, triangle.P2) == 1)
                {
                    lineList.Add(new EdgeDtm(triangle.Point1, triangle.Point2, triangle.P1, triangle.P2));
                }
                if (GetEdgeCount(triangles, triangle.P2, triangle.P0) == 1)
                {
                    lineList.Add(new EdgeDtm(triangle.Point2, triangle.Point0, triangle.P2, triangle.P0));
                }
            }

            var sortedLineList = SortBoundaryEdges(lineList);
            var retList = sortedLineList.Select(b => pointsIdDictionary[b]).ToList();

            return retList;
        }

		/// <summary>
		/// Same outer-edge rule as GetTrianglesBoundary, with the three edges of every triangle
		/// checked on two tasks and the calling thread. The edges are chained into loops, and the
		/// loop with the largest perimeter is returned as points, so inner hole loops are left out.
		/// </summary>
		private List<Point3d> GetTrianglesBoundaryNew(List<TriangleDtm> triangles)
		{
			var pointsIdDictionary = new Dictionary<int, Point3d>();

			for (int i = 0; i < triangles.Count; i++)
			{
				var triangle = triangles[i];
				if (!pointsIdDictionary.ContainsKey(triangle.P0))
				{
					pointsIdDictionary.Add(triangle.P0, triangle.Point0);
				}
				if (!pointsIdDictionary.ContainsKey(triangle.P1))
				{
					pointsIdDictionary.Add(triangle.P1, triangle.Point1);
				}
				if (!pointsIdDictionary.ContainsKey(triangle.P2))
				{
					pointsIdDictionary.Add(triangle.P2, triangle.Point2);
				}
			}

			// Task 0 checks every P0–P1 edge, task 1 every P1–P2 edge, and the calling thread
			// every P2–P0 edge; GetEdgeCount starts its own tasks inside each of these.
			var task = new Task<List<EdgeDtm>>[2];
			task[0] = Task.Run(() =>
			 {
				 var list = new List<EdgeDtm>();

				 for (int i = 0; i < triangles.Count; i++)
				 {
					 var triangle = triangles[i];
					 if (GetEdgeCount(triangles, triangle.P0, triangle.P1) == 1)
					 {
						 list.Add(new EdgeDtm(triangle.Point0, triangle.Point1, triangle.P0, triangle.P1));
					 }
				 }

				 return list;
			 });

			task[1] = Task.Run(() =>
			 {
				 var list = new List<EdgeDtm>();
				 for (int i = 0; i < triangles.Count; i++)
				 {
					 var triangle = triangles[i];

					 if (GetEdgeCount(triangles, triangle.P1, triangle.P2) == 1)
					 {
						 list.Add(new EdgeDtm(triangle.Point1, triangle.Point2, triangle.P1, triangle.P2));
					 }
				 }
				 return list;
			 });

			var lineList = new List<EdgeDtm>();
            for (int i = 0; i < triangles.Count; i++)
			{
				var triangle = triangles[i];
				if (GetEdgeCount(triangles, triangle.P2, triangle.P0) == 1)
				{
					lineList.Add(new EdgeDtm(triangle.Point2, triangle.Point0, triangle.P2, triangle.P0));
				}
			}
            Task.WaitAll(task);
            lineList.AddRange(task[0].Result);
            lineList.AddRange(task[1].Result);


			var sortedLineList = SortBoundaryEdgesNew(lineList,pointsIdDictionary);
			var retList = sortedLineList.Select(b => pointsIdDictionary[b]).ToList();

			return retList;
		}

		/// <summary>
		/// Chains edges into closed loops of vertex ids and returns the one with the largest 3D
		/// perimeter, measured including its closing edge. Throws when there are no edges. Example:
		/// edges (1,2), (3,4), (2,3), (4,1) give [1,2], then [1,2,3], then [1,2,3,4], then
		/// [4,1,2,3,4], which Distinct turns into [4,1,2,3].
		/// </summary>
		private List<int> SortBoundaryEdgesNew(List<EdgeDtm> edgeList,Dictionary<int,Point3d> pointDict)
		{
			if (edgeList.Count == 0)
			{
				throw new Exception("No boundary!");
			}

			var polyList = new List<List<int>>();
			var polyIncrement = 0;
			polyList.Add(new List<int>());
			var firstLine = edgeList.First();
			edgeList.RemoveAt(0);

			polyList[0].Add(firstLine.P1);
			polyList[0].Add(firstLine.P2);
			while (true)
			{
				// An edge that touches neither end of the current chain starts a new chain, so
				// disconnected loops become separate entries instead of an error.
				if (edgeList.Count == 0)
				{
					break;
				}
				bool lineFound = false;
				int lineFoundIndex = 0;
				for (int i = 0; i < edgeList.Count; i++)
				{
					int newPoint;
					bool onEnd;
					if (DoesEdgeLinesConnect(polyList[polyIncrement], edgeList[i], out newPoint, out onEnd))
					{
						lineFound = true;
						lineFoundIndex = i;
						if (onEnd)
						{
							polyList[polyIncrement].Add(newPoint);
						}
						else
						{
							polyList[polyIncrement].Insert(0, newPoint);
						}
						break;
					}
				}
				if (lineFound)
				{
					edgeList.RemoveAt(lineFoundIndex);
				}
				else
				{
					var newLine = edgeList.First();
					edgeList.RemoveAt(0);
					polyIncrement++;
					polyList.Add(new List<int>());
					polyList[polyIncrement].Add(newLine.P1);
					polyList[polyIncrement].Add(newLine.P2);
				}
			}

			double maxLength = 0;
			int maxLengthIndex = -1;
			for (int i = 0; i < polyList.Count; i++)
			{
				double length = 0;
				for (int j = 0; j < polyList[i].Count; j++)
				{
					length += Helper.DistanceBetween3dPoints(pointDict[polyList[i][j]], pointDict[polyList[i][(j + 1) % polyList[i].Count]]);
				}
				if (length > maxLength)
				{
					maxLength = length;
					maxLengthIndex = i;
				}
			}
			if (maxLengthIndex == -1)
			{
				throw new Exception("Cant find boundary line!");
			}
			return polyList[maxLengthIndex].Distinct().ToList();
		}

		/// <summary>
		/// Id version of DoesLinesConnect: same front-first order and same meaning of newPoint and
		/// onEnd.
		/// </summary>
		private bool DoesEdgeLinesConnect(List<int> polyline, EdgeDtm line, out int newPoint, out bool onEnd)
		{
			if (polyline.Count == 0)
			{
				newPoint = 0;
				onEnd = false;
				return false;
			}
			else if (polyline.First() == line.P1)
			{
				newPoint = line.P2;
				onEnd = false;
				return true;
			}
			else if (polyline.First() == line.P2)
			{
				newPoint = line.P1;
				onEnd = false;
				return true;
			}
			else if (polyline.Last() == line.P1)
			{
				newPoint = line.P2;
				onEnd = true;
				return true;
			}
			else if (polyline.Last() == line.P2)
			{
				newPoint = line.P1;
				onEnd = true;
				return true;
			}
			newPoint = 0;
			onEnd = false;
			return false;
		}

		/// <summary>
		/// Counts triangles that contain both vertex ids: 2 for an inner edge shared by two
		/// triangles, 1 for an outer edge. Work is split into tasks of 10000 triangles. Example:
		/// triangles (1,2,3) and (2,3,4) give 2 for edge 2–3 and 1 for edge 1–2.
		/// </summary>
		private int GetEdgeCount(List<TriangleDtm> triangles, int p1, int p2)
        {
			var task=new List<Task<int>>();
			var nrOfTrianglesForEachTask = 10000;

			for(var starting = 0;starting< triangles.Count;starting += nrOfTrianglesForEachTask)
			{
				var startIndex = starting;
				var el = Task.Run(() =>
				{
					var counter = 0;
					var nr = nrOfTrianglesForEachTask;

					// The last slice can be shorter than 10000; nr is cut to the triangles left so
					// the loop stays inside the list.
					var isEnough = (triangles.Count - startIndex) < nrOfTrianglesForEachTask;
					if (isEnough)
					{
						nr = (triangles.Count - startIndex);
					}
					var iter = startIndex + nr;
					for (int i = startIndex; i < iter; i++)
					{
						TriangleDtm triangle = triangles[i];
						if (triangle.P0 == p1 || triangle.P1 == p1 || triangle.P2 == p1)
						{
							if (triangle.P0 == p2 || triangle.P1 == p2 || triangle.P2 == p2)
							{
								counter++;
							}
						}
					}
					return counter;
				});
				task.Add(el);
			}

			var tasksArray = task.ToArray();
			Task.WaitAll(tasksArray);

			return task.Sum(x => x.Result);
		}

		/// <summary>
		/// Chains edges into one open or closed sequence of ids by attaching to either end. It
		/// throws when an edge cannot be attached, so the input must form a single connected chain.
		/// The closing vertex is removed by Distinct.
		/// </summary>
		private List<int> SortBoundaryEdges(List<EdgeDtm> edgeList)
        {
			if (edgeList.Count == 0)
			{
				throw new Exception("No boundary!");
			}
			var retList = new List<int>();
			var firstLine = edgeList.First();
            edgeList.RemoveAt(0);

			retList.Add(firstLine.P1);
			retList.Add(firstLine.P2);
			while (true)
			{
				if(edgeList.Count == 0)
				{
					break;
				}
				bool lineFound = false;
				int lineFoundIndex = -1;
				for (int i=0;i<edgeList.Count;i++)
				{
					if(edgeList[i].P1 == retList.Last())
					{
						retList.Add(edgeList[i].P2);
						lineFound = true;
						lineFoundIndex = i;
						break;
					}
					else if(edgeList[i].P2 == retList.Last())
					{
						retList.Add(edgeList[i].P1);
						lineFound = true;
						lineFoundIndex = i;
						break;
					}
					else if (edgeList[i].P1 == retList.First())
					{
						retList.Insert(0,edgeList[i].P2);
						lineFound = true;
						lineFoundIndex = i;
						break;
					}
					else if (edgeList[i].P2 == retList.First())
					{
						retList.Insert(0,edgeList[i].P1);
						lineFound = true;
						lineFoundIndex = i;
						break;
					}
				}
				if(lineFound)
				{
					edgeList.RemoveAt(lineFoundIndex);
				}
				else
				{
					throw new Exception("Boundary edge problem");
				}
			}
            return retList.Distinct().ToList();
        }

        /// <summary>
        /// Replaces all three points of each triangle in place with their heights on the given
        /// triangle's plane; X and Y are kept.
        /// </summary>
        private void ProjectTrianglePointsToTriangle(List<TriangleDtm> splitTrianglesList, TriangleDtm triangle)
        {
            foreach (var item in splitTrianglesList)
            {
                item.Point0 = ProjectPointToTriangle(triangle, item.Point0);
                item.Point1 = ProjectPointToTriangle(triangle, item.Point1);
                item.Point2 = ProjectPointToTriangle(triangle, item.Point2);
            }
        }

        /// <summary>
        /// Splits a polygon into triangles. Fewer than 3 points throws, and exactly 3 are returned
        /// as one triangle. Otherwise TriangleNet triangulates the points with the polygon's edges
        /// as segments, using the sweep-line algorithm. For a non-concave polygon this gives
        /// triangles inside it; the filter below removes triangles that fall outside a concave one.
        /// </summary>
        private List<TriangleDtm> TriangulatePolygon(List<Point3d> polygon)
        {
			if (polygon.Count < 3)
			{
				throw new Exception("Polygos has less than 3 points");
			}

            List<TriangleDtm> retListVertical;
            if (polygon.Count == 3)
            {
                retListVertical = new List<TriangleDtm>();
                TriangleDtm triangle = new TriangleDtm(0, 1, 2);
                triangle.Point0 = polygon[0];
                triangle.Point1 = polygon[1];
                triangle.Point2 = polygon[2];
                retListVertical.Add(triangle);
                return retListVertical;
            }
            else
            {
                InputGeometry geometry = new InputGeometry(polygon.Count);

                foreach (var p in polygon)
                {
                    geometry.AddPoint(p.X, p.Y, p.Z);
                }
                for (int i = 0; i < polygon.Count; i++)
                {
                    // The modulo adds the closing segment from the last point back to the first.
                    geometry.AddSegment(i, (i + 1) % polygon.Count);
                }

                var mesh = new TriangleNet.Mesh();
                mesh.Behavior.Algorithm = TriangleNet.TriangulationAlgorithm.SweepLine;
                mesh.Triangulate(geometry);

                retListVertical = mesh.TrianglesDictonary.Select(t => t.Value.ToTriangleDtm_Em()).ToList();

                foreach (var item in retListVertical)
                {
                    item.Point0 = mesh.VerticesDictionary[item.P0].ToPoint3d_Em();
                    item.Point1 = mesh.VerticesDictionary[item.P1].ToPoint3d_Em();
                    item.Point2 = mesh.VerticesDictionary[item.P2].ToPoint3d_Em();
                }


                //Remove redundant triangles
                var indexList = new List<int>();
                // A triangle with any edge midpoint outside the polygon by more than 1e-6 lies
                // partly outside and is removed.
                var polygon2d = polygon.Select(p => p.ToPoint2d_Em()).ToList();
                var increment = 0;
                foreach (var triangle in retListVertical)
                {
                    var epsilon = 0.000001;
                    if (Helper.IsPointInPolygon(polygon2d, Helper.GetMidDistancePoint(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em())) == false)
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(polygon2d, Helper.GetMidDistancePoint(triangle.Point0.ToPoint2d_Em(), triangle.Point1.ToPoint2d_Em())) > epsilon)
                        {
                            indexList.Add(increment);
                        }
                    }
                    if (Helper.IsPointInPolygon(polygon2d, Helper.GetMidDistancePoint(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em())) == false)
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(polygon2d, Helper.GetMidDistancePoint(triangle.Point1.ToPoint2d_Em(), triangle.Point2.ToPoint2d_Em())) > epsilon)
                        {
                            indexList.Add(increment);
                        }
                    }
                    if (Helper.IsPointInPolygon(polygon2d, Helper.GetMidDistancePoint(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em())) == false)
                    {
                        if (Helper.MinDistanceFromPointToPolygonBorder(polygon2d, Helper.GetMidDistancePoint(triangle.Point2.ToPoint2d_Em(), triangle.Point0.ToPoint2d_Em())) > epsilon)
                        {
                            indexList.Add(increment);
                        }
                    }
                    increment++;
                }
                // Distinct because one triangle can fail on several edges; descending order keeps
                // earlier removals from shifting later indices.
                indexList = indexList.Distinct().OrderByDescending(n => n).ToList();
                foreach (var index in indexList)
                {
                    retListVertical.RemoveAt(index);
                }
            }

            return retListVertical;
        }

        /// <summary>
        /// Removes segments that lie on the outline: both ends within 1e-8 of the infinite line
        /// through one of its edges. A segment on the extension of an edge therefore counts as
        /// well. The clipped outline is used when given.
        /// </summary>
        private void RemoveOverlapingLines(List<Point3d> trianglePolygon, List<LineInfo3D> lineList,List<Point3d>clipedTrianglePolygon)
        {
            if (lineList == null || lineList.Count == 0)
            {
                return;
            }
            var polygonTemp = trianglePolygon;
            if (clipedTrianglePolygon != null)
            {
                polygonTemp = clipedTrianglePolygon;
            }

            var indexList = new List<int>();
            for (int i = 0; i < lineList.Count; i++)
            {
                for (int j = 0; j < polygonTemp.Count; j++)
                {
                    if (AreLinesOverlaping(lineList[i], new LineInfo3D(polygonTemp[j], polygonTemp[(j + 1) % polygonTemp.Count])))
                    {
                        indexList.Add(i);
                        break;
                    }
                }
            }
            if (indexList.Count > 0)
            {
                indexList = indexList.OrderByDescending(n => n).ToList();
            }

            foreach (var index in indexList)
            {
                lineList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Cuts the polygon with open polylines one after another and attaches closed ones as
        /// islands. Each open polyline splits the current part that contains the midpoint of its
        /// first segment into two parts. Each closed loop with more than three points becomes an
        /// island of every part containing a point inside it. With no polylines, the polygon is
        /// returned as the only part.
        /// </summary>
        private List<PolygonWithIslands> SplitPyligonWithPolylines(List<Point3d> polygon, List<List<Point3d>> polylines)
		{
			var retPolygons = new List<List<Point3d>>();
			//Polylines:
			var lines = polylines;

			retPolygons.Add(polygon);
			if (lines == null || lines.Count == 0)
			{
				return retPolygons.Select(r => new PolygonWithIslands() { Polygon = r, Islands = null }).ToList();
			}

			// First point equal to last marks a closed loop; loops of three points or fewer are in
			// neither list and are ignored.
			var singleLines = lines.Where(p => p.First() != p.Last()).ToList();
			var polygonLines = lines.Where(p => p.First() == p.Last() && p.Count > 3).ToList();
			foreach (var polyline in singleLines)
			{
                int polygonIndex = -1;
                List<List<Point3d>> polygonListResult = null;
				for (int i = 0; i < retPolygons.Count; i++)
				{
					if (Helper.IsPointInPolygon(retPolygons[i].Select(p => p.ToPoint2d_Em()).ToList(), Helper.GetMidDistancePoint(polyline[0].ToPoint2d_Em(), polyline[1].ToPoint2d_Em())))
					{
                        polygonIndex = i;
                        polygonListResult = SplitPyligonWithPolyline(retPolygons[i], polyline);
						break;
					}
				}
                if (polygonIndex == -1)
                {
					// Before throwing, the polygon and the polyline are drawn so the situation can
					// be seen in the drawing.
					Helper.DrawPolyline(polygon);
					Helper.DrawPolyline(polyline);
					throw new Exception("Polyline not intersecting polygons!");
				}
				retPolygons.RemoveAt(polygonIndex);
				retPolygons.AddRange(polygonListResult);
			}

			var retPolygonsWithIslands = retPolygons.Select(r => new PolygonWithIslands() { Polygon = r,Islands= null }).ToList();
			if(polygonLines.Count>0)
			{
				//Polygon loop Islands
				foreach (var polygonIsl in polygonLines)
				{
					// Drops the repeated closing point, which changes the caller's list.
					polygonIsl.RemoveAt(polygonIsl.Count - 1);
					// The midpoint of the first edge is averaged with the third point, which gives
					// a point strictly inside triangle p0 p1 p2. Example: (0,0), (2,0), (0,2) give
					// (1,0) and then (0.5, 1).
					var midPoint = Helper.GetMidDistancePoint(Helper.GetMidDistancePoint(polygonIsl[0].ToPoint2d_Em(), polygonIsl[1].ToPoint2d_Em()), polygonIsl[2].ToPoint2d_Em());
					foreach (var ret in retPolygonsWithIslands)
					{
						if (Helper.IsPointInPolygon(ret.Polygon.Select(p => p.ToPoint2d_Em()).ToList(), midPoint))
						{
							if (ret.Islands == null)
							{
								ret.Islands = new List<List<Point3d>>();
							}
							ret.Islands.Add(polygonIsl);
						}
					}
				}
			}

			return retPolygonsWithIslands;
		}

        /// <summary>
        /// Repeats the edge search of SplitPyligonWithPolyline with the looser tolerance 5e-7. It
        /// starts again from a fresh copy of the original polyline and resets both indices.
        /// </summary>
        private void TryToFindIndexWithLessAccuracy(List<Point3d> polygon, List<Point3d> polylineOrig, ref int firstIndex, ref int secondIndex, ref List<Point3d> polyline)
        {
            var epsilon = 0.0000005;
            firstIndex = -1;
            secondIndex = -1;
            polyline = polylineOrig.Select(p => p).ToList();
            for (var k = 0; k < polygon.Count; k++)
            {
                var distanceFromStart = Helper.DistanceFromPointToLineSegment(polygon[k].ToPoint2d_Em(),
                    polygon[(k + 1) % polygon.Count].ToPoint2d_Em(), polyline.First().ToPoint2d_Em());
                var distanceFromEnd = Helper.DistanceFromPointToLineSegment(polygon[k].ToPoint2d_Em(),
                    polygon[(k + 1) % polygon.Count].ToPoint2d_Em(), polyline.Last().ToPoint2d_Em());
                if (distanceFromStart < epsilon)
                {
                    firstIndex = k;
                    if (polygon[k].ToPoint2d_Em().GetDistanceTo(polyline.First().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(0);
                        polyline.Insert(0, polygon[k]);
                    }
                    if (polygon[(k + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.First().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(0);
                        polyline.Insert(0, polygon[(k + 1) % polygon.Count]);
                    }
                }
                if (distanceFromEnd < epsilon)
                {
                    secondIndex = k;
                    if (polygon[k].ToPoint2d_Em().GetDistanceTo(polyline.Last().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(polyline.Count - 1);
                        polyline.Add(polygon[k]);
                    }
                    if (polygon[(k + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.Last().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(polyline.Count - 1);
                        polyline.Add(polygon[(k + 1) % polygon.Count]);
                    }
                }
            }
        }

        /// <summary>
        /// Splits a polygon into two along a polyline whose ends lie on its edges. firstIndex and
        /// secondIndex are the edges holding the start and the end, and ends within 1e-8 of a
        /// vertex are snapped onto it. Part 1 is the polyline followed by the vertices from
        /// secondIndex back to firstIndex+1. Part 2 is the polyline followed by the vertices from
        /// secondIndex+1 forward to firstIndex. Example: square (0,0), (1,0), (1,1), (0,1) cut from
        /// (0.5,0) to (0.5,1) gives the right half and the left half.
        /// </summary>
        private List<List<Point3d>> SplitPyligonWithPolyline(List<Point3d> polygon, List<Point3d> polylineOrig)
        {
			double epsilon = 0.00000001;

            int firstIndex = -1;
            int secondIndex = -1;
            var polyline = polylineOrig.Select(p => p).ToList();
            for (var i = 0; i < polygon.Count; i++)
            {
                var distanceFromStart = Helper.DistanceFromPointToLineSegment(polygon[i].ToPoint2d_Em(),
                    polygon[(i + 1) % polygon.Count].ToPoint2d_Em(), polyline.First().ToPoint2d_Em());
                var distanceFromEnd = Helper.DistanceFromPointToLineSegment(polygon[i].ToPoint2d_Em(),
                    polygon[(i + 1) % polygon.Count].ToPoint2d_Em(), polyline.Last().ToPoint2d_Em());
                if (distanceFromStart < epsilon)
                {
                    firstIndex = i;
                    if (polygon[i].ToPoint2d_Em().GetDistanceTo(polyline.First().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(0);
                        polyline.Insert(0, polygon[i]);
                    }
                    if (polygon[(i + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.First().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(0);
                        polyline.Insert(0, polygon[(i + 1) % polygon.Count]);
                    }
                }
                if (distanceFromEnd < epsilon)
                {
                    secondIndex = i;
                    if (polygon[i].ToPoint2d_Em().GetDistanceTo(polyline.Last().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(polyline.Count - 1);
                        polyline.Add(polygon[i]);
                    }
                    if (polygon[(i + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.Last().ToPoint2d_Em()) < epsilon)
                    {
                        polyline.RemoveAt(polyline.Count - 1);
                        polyline.Add(polygon[(i + 1) % polygon.Count]);
                    }
                }
            }
            if (firstIndex == -1 || secondIndex == -1)
            {
                // Only when the strict tolerance misses an end is the looser search tried; if that
                // misses too, the method throws.
                TryToFindIndexWithLessAccuracy(polygon, polylineOrig, ref firstIndex, ref secondIndex, ref polyline);
            }
            if (firstIndex == -1 || secondIndex == -1)
            {
                throw new Exception("Intersection line is not close to triangle!");
            }

            var pol1 = polyline.Select(p => p).ToList();
            var pol2 = polyline.Select(p => p).ToList();
            var newPoints = new List<Point3d>();
            int indexPol = firstIndex;
            while (true)
            {
                if (firstIndex == secondIndex)
                {//Polyline has oposite direction to line
                    break;
                }
                newPoints.Add(polygon[(indexPol + 1) % polygon.Count]);
                if (indexPol == secondIndex)
                {
                    break;
                }
                indexPol = (indexPol + 1) % polygon.Count;
            }
            if (firstIndex != secondIndex)
            {
                newPoints.RemoveAt(newPoints.Count - 1);
            }
            newPoints.Reverse();
            pol1.AddRange(newPoints);
            pol1 = pol1.Distinct().ToList();

            var pol2LastPoints = new List<Point3d>();
            indexPol = secondIndex;
            while (true)
            {
                pol2LastPoints.Add(polygon[(indexPol + 1) % polygon.Count]);
                if (indexPol == firstIndex && firstIndex != secondIndex)
                {
                    break;
                }
                else if (indexPol == firstIndex && firstIndex == secondIndex && pol2LastPoints.Count > 1)
                {
                    break;
                }
                indexPol = (indexPol + 1) % polygon.Count;
            }
            pol2LastPoints.RemoveAt(pol2LastPoints.Count - 1);


            // When both ends are on one edge, the walk around the polygon is reversed if the
            // vertex after that edge is nearer to the polyline's start, so part 2 does not cross
            // itself.
            if (firstIndex == secondIndex)
            {//Polyline has opposite direction to line
                if (polygon[(secondIndex + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.First().ToPoint2d_Em()) <
                    polygon[(secondIndex + 1) % polygon.Count].ToPoint2d_Em().GetDistanceTo(polyline.Last().ToPoint2d_Em()))
                {
                    pol2LastPoints.Reverse();
                }
            }
            pol2.AddRange(pol2LastPoints);

            pol2 = pol2.Distinct().ToList();
            var retPolygons = new List<List<Point3d>>();
            retPolygons.Add(pol1);
            retPolygons.Add(pol2);

            // A part with only two points has no area, so the polygon is returned unsplit.
            if(retPolygons[0].Count == 2||retPolygons[1].Count == 2)
            {
                return new List<List<Point3d>>() { polygon };
            }

            return retPolygons;
        }

        /// <summary>
        /// Compares one small first-model triangle with the second model over the same plan area.
        /// triangle1Mass is its prism volume. triangle2Mass adds up the prism volumes of the
        /// overlap with each second-model triangle, lifted to that triangle's plane. A difference
        /// under 1e-8 counts as no change. Example: area 4 with mean height 2.5 above the base
        /// gives 10; against 8 from the second model, fill is 2 and cut is 0. The area outputs are
        /// the small triangle's own plan and 3D areas.
        /// </summary>
        private void FindSingleTriangleElevationDifferences(TriangleDtm triangle,
            List<TriangleDtm> secondDtmTriangleList, out double fillMass, out double cutMass, out double surface2D,
            out double surface3D)
        {
            var triangle1Mass = CalculateTriangleMass(triangle, out surface2D, out surface3D);
            var triangle2Mass = 0d;
            foreach (var triangle2 in secondDtmTriangleList)
            {
                var commonTriangles = GetIntersectedFigureTriangles(triangle, triangle2);

                if (commonTriangles == null)
                {
                    continue;
                }

                var commonFigureMass = CalculateTrianglesMass(commonTriangles);
                triangle2Mass += commonFigureMass;

				if (TestOn)
				{
					Debugger.Break();
					foreach (var trr in commonTriangles)
					{
						Helper.DrawFace(trr.Point0,trr.Point1,trr.Point2);
					}
				}
            }

            if (triangle1Mass == triangle2Mass || Math.Abs(triangle1Mass - triangle2Mass) < 0.00000001)
            {
                fillMass = 0;
                cutMass = 0;
            }
            else if (triangle1Mass > triangle2Mass)
            {
                fillMass = Math.Abs(triangle1Mass - triangle2Mass);
                cutMass = 0;
            }
            else if (triangle1Mass < triangle2Mass)
            {
                fillMass = 0;
                cutMass = Math.Abs(triangle2Mass - triangle1Mass);
            }
            else
            {//Stays the same
                fillMass = 0;
                cutMass = 0;
            }
        }

        /// <summary>
        /// Overlap of two triangles as triangles carrying triangle2's heights. Fewer than three
        /// points means no area, and exactly three form one triangle. The overlap of two triangles
        /// is always convex, so a convex triangulation of its points covers it exactly.
        /// </summary>
        private List<TriangleDtm> GetIntersectedFigureTriangles(TriangleDtm triangle1, TriangleDtm triangle2)
        {
            var figure = GetIntersectedFigure(triangle1, triangle2);

            if (figure == null)
            {
                return null;
            }

            List<Point3d> projectedPoints = figure.Select(p => ProjectPointToTriangle(triangle2, p)).ToList();


            if (projectedPoints.Count < 3)
            {//Triangle with no surface
                return null;
            }
            else if (projectedPoints.Count == 3)
            {
                List<TriangleDtm> retList = new List<TriangleDtm>();
                TriangleDtm retTriangle = new TriangleDtm(0, 1, 2);
                retTriangle.Point0 = projectedPoints[0];
                retTriangle.Point1 = projectedPoints[1];
                retTriangle.Point2 = projectedPoints[2];
                retList.Add(retTriangle);
                return retList;
            }

            InputGeometry geometry = new InputGeometry(projectedPoints.Count);

            foreach (var p in projectedPoints)
            {
                geometry.AddPoint(p.X, p.Y, p.Z);
            }

            var mesh = new TriangleNet.Mesh();
            mesh.Behavior.Convex = true;
            mesh.Triangulate(geometry);

            var newList = mesh.TrianglesDictonary.Select(t => t.Value.ToTriangleDtm_Em()).ToList();

            foreach (var item in newList)
            {
                item.Point0 = mesh.VerticesDictionary[item.P0].ToPoint3d_Em();
                item.Point1 = mesh.VerticesDictionary[item.P1].ToPoint3d_Em();
                item.Point2 = mesh.VerticesDictionary[item.P2].ToPoint3d_Em();
            }
            return newList;
        }

        /// <summary>
        /// Plan overlap of two triangles by Clipper on scaled integers. Only the first output
        /// polygon is read, since two convex shapes overlap in at most one piece. Near-duplicate
        /// points are removed, and the rest are snapped onto the exact vertices and edge crossings
        /// of the two triangles. Returned points have Z = 0.
        /// </summary>
        private List<Point3d> GetIntersectedFigure(TriangleDtm triangle1, TriangleDtm triangle2)
        {
            //Scale doubles to Int64
            int transformValueX, transformValueY;
            List<double> values = new List<double>(6);
            List<double> valuesY = new List<double>(6);
            values.Add(triangle1.Point0.X);
            values.Add(triangle1.Point1.X);
            values.Add(triangle1.Point2.X);
            valuesY.Add(triangle1.Point0.Y);
            valuesY.Add(triangle1.Point1.Y);
            valuesY.Add(triangle1.Point2.Y);
            values.Add(triangle2.Point0.X);
            values.Add(triangle2.Point1.X);
            values.Add(triangle2.Point2.X);
            valuesY.Add(triangle2.Point0.Y);
            valuesY.Add(triangle2.Point1.Y);
            valuesY.Add(triangle2.Point2.Y);
            int scalingFactor = OptimalScalingFactorToInt64WithTransform(values, valuesY, out transformValueX, out transformValueY);

            List<List<IntPoint>> triangle1Int = new List<List<IntPoint>>(1);
            triangle1Int.Add(new List<IntPoint>(3));
            triangle1Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle1.Point0.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle1.Point0.Y, scalingFactor, transformValueY)));
            triangle1Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle1.Point1.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle1.Point1.Y, scalingFactor, transformValueY)));
            triangle1Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle1.Point2.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle1.Point2.Y, scalingFactor, transformValueY)));

            List<List<IntPoint>> triangle2Int = new List<List<IntPoint>>(1);
            triangle2Int.Add(new List<IntPoint>(3));
            triangle2Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point0.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point0.Y, scalingFactor, transformValueY)));
            triangle2Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point1.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point1.Y, scalingFactor, transformValueY)));
            triangle2Int[0].Add(new IntPoint(ScaleDoubleToInt64WithTransform(triangle2.Point2.X, scalingFactor, transformValueX), ScaleDoubleToInt64WithTransform(triangle2.Point2.Y, scalingFactor, transformValueY)));

            var intersectedPolygons = new List<List<IntPoint>>();
            var clipper = new Clipper();
            clipper.AddPaths(triangle1Int, PolyType.ptSubject, true);
            clipper.AddPaths(triangle2Int, PolyType.ptClip, true);
            clipper.Execute(ClipType.ctIntersection, intersectedPolygons, PolyFillType.pftEvenOdd, PolyFillType.pftEvenOdd);

            if (intersectedPolygons.Count == 0)
            {
                return null;
            }

            var intersectedPoints = intersectedPolygons[0].Select(el => new Point3d(ScaleInt64ToDoubleWithTransform(el.X, scalingFactor, transformValueX), ScaleInt64ToDoubleWithTransform(el.Y, scalingFactor, transformValueY), 0)).ToList();
            intersectedPoints = RemoveSimilarPoints(intersectedPoints);
            var correctPoints = GetTrianglesIntersectionPoints(triangle1, triangle2);
            var trianglePolygon = new List<Point3d>();
            trianglePolygon.Add(triangle1.Point0);
            trianglePolygon.Add(triangle1.Point1);
            trianglePolygon.Add(triangle1.Point2);
            CorrectAllPointsInList(trianglePolygon, triangle2, correctPoints, intersectedPoints);
            return intersectedPoints;
        }

        /// <summary>
        /// Keeps the first of any points closer than 1e-8 in 3D, preserving order; each point is
        /// checked against all kept ones.
        /// </summary>
        private List<Point3d> RemoveSimilarPoints(List<Point3d> points)
        {
            List<Point3d> retPoints = new List<Point3d>();
            foreach (var p in points)
            {
                bool similarPoint = false;
                foreach (var r in retPoints)
                {
                    if (Helper.DistanceBetween3dPoints(p, r) < 0.00000001)
                    {
                        similarPoint = true;
                        break;
                    }
                }
                if (!similarPoint)
                {
                    retPoints.Add(p);
                }
            }
            return retPoints;
        }

        /// <summary>
        /// Snaps points within 1e-7 in plan of a triangle vertex onto that vertex, Z included; a
        /// later vertex can overwrite an earlier snap.
        /// </summary>
        private void CorrectPointsInList(TriangleDtm triangle, List<Point3d> points)
        {
            double eps = 0.0000001;
            for (int i = 0; i < points.Count; i++)
            {
                if (points[i].ToPoint2d_Em().GetDistanceTo(triangle.Point0.ToPoint2d_Em()) < eps)
                {
                    points[i] = new Point3d(triangle.Point0.X, triangle.Point0.Y, triangle.Point0.Z);
                }
                if (points[i].ToPoint2d_Em().GetDistanceTo(triangle.Point1.ToPoint2d_Em()) < eps)
                {
                    points[i] = new Point3d(triangle.Point1.X, triangle.Point1.Y, triangle.Point1.Z);
                }
                if (points[i].ToPoint2d_Em().GetDistanceTo(triangle.Point2.ToPoint2d_Em()) < eps)
                {
                    points[i] = new Point3d(triangle.Point2.X, triangle.Point2.Y, triangle.Point2.Z);
                }
            }
        }

        /// <summary>
        /// Picks the power of ten used to turn doubles into integers. The starting value is the
        /// largest count of decimals in the invariant string form, capped at 12. It is then lowered
        /// until the largest scaled value has at most 12 integer digits, and never below 0.
        /// Example: 1234.5678 has 4 decimals and scales to 12345678 with 8 digits, so the factor is
        /// 4.
        /// </summary>
        private int OptimalScalingFactorToInt64(List<double> numbers)
        {
            Int32 maxLength = 0;
            foreach (Double item in numbers)
            {
                Double abs = Math.Abs(item);
                int lenOnLeftSide = ((Double)abs).ToStringInvariant().Length;
                int lenOnRightSide = 0;
                string str = ((Double)abs).ToStringInvariant();
                if (str.Contains("."))
                {
                    lenOnLeftSide -= 1;
                    lenOnRightSide = lenOnLeftSide - str.IndexOf('.');
                }
                if (lenOnRightSide > maxLength)
                {
                    maxLength = lenOnRightSide;
                }
            }

            Int32 maxLengthAllowed = 12;
            Int32 result = maxLength;
            if (maxLength > maxLengthAllowed)
            {
                result = maxLengthAllowed;
            }

            Int32 maxLengthOnLeft = 0;
            foreach (Double item in numbers)
            {
                Double abs = Math.Abs(item) * Math.Pow(10, result);
                int lenOnLeftSide = abs.ToStringInvariant().Length;
                string str = abs.ToStringInvariant();
                if (str.Contains("."))
                {
                    lenOnLeftSide -= 1;
                }
                if (lenOnLeftSide > maxLengthOnLeft)
                {
                    maxLengthOnLeft = lenOnLeftSide;
                }
            }

            if (maxLengthOnLeft > maxLengthAllowed)
            {
                result -= maxLengthOnLeft - maxLengthAllowed;
                if (result < 0)
                {
                    result = 0;
                }
            }

            return result;
        }

        private long ScaleDoubleToInt64(double num, int factor)
        {
            // The cast truncates toward zero, so any digits beyond the factor are lost.
            return (long)(num * Math.Pow(10, factor));
        }

        private double ScaleInt64ToDouble(long num, int factor)
        {
            return num / Math.Pow(10, factor);
        }

        /// <summary>
        /// Same digit rule as OptimalScalingFactorToInt64, applied to offsets from the integer mean
        /// of X and of Y. Large map coordinates then leave more of the 12 digits for decimals. The
        /// factor covers both axes. Example: X values 500000.25 and 500001.75 have mean 500001,
        /// offsets −0.75 and 0.75, factor 2 and scaled values −75 and 75.
        /// </summary>
        private int OptimalScalingFactorToInt64WithTransform(List<double> numbersX, List<double> numbersY, out int TransformValueX, out int TransformValueY)
        {
            int TransformValueXTemp = (int)(numbersX.Sum() / numbersX.Count);
            int TransformValueYTemp = (int)(numbersY.Sum() / numbersY.Count);
            TransformValueX = TransformValueXTemp;
            TransformValueY = TransformValueYTemp;
            var numbers = numbersX.Select(n => n - TransformValueXTemp).ToList();
            numbers.AddRange(numbersY.Select(n=>n- TransformValueYTemp).ToList());

            Int32 maxLength = 0;
            foreach (Double item in numbers)
            {
                Double abs = Math.Abs(item);
                int lenOnLeftSide = ((Double)abs).ToStringInvariant().Length;
                int lenOnRightSide = 0;
                string str = ((Double)abs).ToStringInvariant();
                if (str.Contains("."))
                {
                    lenOnLeftSide -= 1;
                    lenOnRightSide = lenOnLeftSide - str.IndexOf('.');
                }
                if (lenOnRightSide > maxLength)
                {
                    maxLength = lenOnRightSide;
                }
            }

            Int32 maxLengthAllowed = 12;
            Int32 result = maxLength;
            if (maxLength > maxLengthAllowed)
            {
                result = maxLengthAllowed;
            }

            Int32 maxLengthOnLeft = 0;
            foreach (Double item in numbers)
            {
                Double abs = Math.Abs(item) * Math.Pow(10, result);
                int lenOnLeftSide = abs.ToStringInvariant().Length;
                string str = abs.ToStringInvariant();
                if (str.Contains("."))
                {
                    lenOnLeftSide -= 1;
                }
                if (lenOnLeftSide > maxLengthOnLeft)
                {
                    maxLengthOnLeft = lenOnLeftSide;
                }
            }

            if (maxLengthOnLeft > maxLengthAllowed)
            {
                result -= maxLengthOnLeft - maxLengthAllowed;
                if (result < 0)
                {
                    result = 0;
                }
            }

            return result;
        }

        private long ScaleDoubleToInt64WithTransform(double num, int factor, int transformValue)
        {
            // Subtracts the offset before scaling and truncates toward zero. Example: 0.756 with
            // offset 0 and factor 2 becomes 75 and comes back as 0.75, which is why results are
            // snapped to exact points afterwards.
            return (long)((num - transformValue) * Math.Pow(10, factor));
        }

        private double ScaleInt64ToDoubleWithTransform(long num, int factor, int transformValue)
        {
            // Reverses ScaleDoubleToInt64WithTransform up to the truncated digits.
            return num / Math.Pow(10, factor) + transformValue;
        }

        /// <summary>
        /// Sum of prism volumes of all given triangles above _zMinGlobal; 0 for an empty list.
        /// </summary>
        private double CalculateTrianglesMass(List<TriangleDtm> triangles)
        {
            double surface = 0;
            foreach (var triangle in triangles)
            {
                var surface2 = CalculateTriangleMass(triangle);
                surface += surface2;
            }
            return surface;
        }

        /// <summary>
        /// Prism volume: plan area times the mean of the three vertex heights minus _zMinGlobal.
        /// Example: plan area 6 with heights 3, 4 and 5 over base 1 gives 6 × 3 = 18.
        /// </summary>
        private double CalculateTriangleMass(TriangleDtm triangle)
        {
            double minZ = triangle.Point0.Z;
            double maxZ = triangle.Point0.Z;
            if (triangle.Point1.Z < minZ)
            {
                minZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z < minZ)
            {
                minZ = triangle.Point2.Z;
            }
            if (triangle.Point1.Z > maxZ)
            {
                maxZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z > maxZ)
            {
                maxZ = triangle.Point2.Z;
            }

            var surface = TriangleAreaByPoints(triangle.Point0, triangle.Point1, triangle.Point2);

            var mid = ((triangle.Point0.Z + triangle.Point1.Z + triangle.Point2.Z) - 3 * _zMinGlobal) / 3;

            return surface * mid;
        }

        /// <summary>
        /// Same volume as the overload above, also returning plan area and sloped 3D area.
        /// </summary>
        private double CalculateTriangleMass(TriangleDtm triangle, out double surface2D, out double surface3D)
        {
            double minZ = triangle.Point0.Z;
            double maxZ = triangle.Point0.Z;
            if (triangle.Point1.Z < minZ)
            {
                minZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z < minZ)
            {
                minZ = triangle.Point2.Z;
            }
            if (triangle.Point1.Z > maxZ)
            {
                maxZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z > maxZ)
            {
                maxZ = triangle.Point2.Z;
            }

            var surface = TriangleAreaByPoints(triangle.Point0, triangle.Point1, triangle.Point2);

            var mid = ((triangle.Point0.Z + triangle.Point1.Z + triangle.Point2.Z) - 3 * _zMinGlobal) / 3;

            surface2D = surface;
            surface3D = TriangleAreaByPoints3D(triangle.Point0, triangle.Point1, triangle.Point2);

            return surface * mid;
        }

        /// <summary>
        /// 3D segment where two triangles cross, from the Möller triangle–triangle test. Null when
        /// they do not cross or when the segment shrinks to a point or is shorter than 1e-7. The
        /// ends are then snapped to where triangle1's edges pierce triangle2.
        /// </summary>
        private LineInfo3D IntersectTwoTriangles(TriangleDtm triangle1, TriangleDtm triangle2)
        {
            double[] S1P1 = new double[3] { triangle1.Point0.X, triangle1.Point0.Y, triangle1.Point0.Z };
            double[] S1P2 = new double[3] { triangle1.Point1.X, triangle1.Point1.Y, triangle1.Point1.Z };
            double[] S1P3 = new double[3] { triangle1.Point2.X, triangle1.Point2.Y, triangle1.Point2.Z };
            double[] S2P1 = new double[3] { triangle2.Point0.X, triangle2.Point0.Y, triangle2.Point0.Z };
            double[] S2P2 = new double[3] { triangle2.Point1.X, triangle2.Point1.Y, triangle2.Point1.Z };
            double[] S2P3 = new double[3] { triangle2.Point2.X, triangle2.Point2.Y, triangle2.Point2.Z };
            int coplanar = 0;
            double[] intersectionP1 = new double[3];
            double[] intersectionP2 = new double[3];
            bool intersectionExists = false;
            int result = _intersectionAlgorithm.tri_tri_intersect_with_isectline(S1P1, S1P2, S1P3, S2P1, S2P2, S2P3, ref coplanar, intersectionP1, intersectionP2, ref intersectionExists);
            if (intersectionExists)
            {
                if (intersectionP1[0] == intersectionP2[0] && intersectionP1[1] == intersectionP2[1] && intersectionP1[2] == intersectionP2[2])
                {
                    return null;
                }
                else if (Helper.DistanceBetween3dPoints(new Point3d(intersectionP1[0], intersectionP1[1], intersectionP1[2]), new Point3d(intersectionP2[0], intersectionP2[1], intersectionP2[2])) < 0.0000001)
                {
                    //Lines with length to small
                    return null;
                }

                LineInfo3D ret = new LineInfo3D(new Point3d(intersectionP1[0], intersectionP1[1], intersectionP1[2]), new Point3d(intersectionP2[0], intersectionP2[1], intersectionP2[2]));
                SnapLinePointsTriangleIntersection(triangle1, triangle2, ret);
                return ret;
            }
            return null;
        }

        /// <summary>
        /// For each edge of triangle1 that pierces triangle2, the piercing point replaces whichever
        /// end of the line is nearer to it. Segment ends on triangle1's border are thus recomputed
        /// from that edge, which keeps them within the 1e-8 tolerance of the splitting code.
        /// </summary>
        private void SnapLinePointsTriangleIntersection(TriangleDtm triangle1, TriangleDtm triangle2, LineInfo3D line)
        {
            Point3d newPoint;
            if (LineSegmentAndTriangleIntersection(triangle2, new LineInfo3D(triangle1.Point0, triangle1.Point1), out newPoint))
            {
                if (Helper.DistanceBetween3dPoints(line.StartPoint, newPoint) < Helper.DistanceBetween3dPoints(line.EndPoint, newPoint))
                {
                    line.StartPoint = newPoint;
                }
                else
                {
                    line.EndPoint = newPoint;
                }
            }
            if (LineSegmentAndTriangleIntersection(triangle2, new LineInfo3D(triangle1.Point1, triangle1.Point2), out newPoint))
            {
                if (Helper.DistanceBetween3dPoints(line.StartPoint, newPoint) < Helper.DistanceBetween3dPoints(line.EndPoint, newPoint))
                {
                    line.StartPoint = newPoint;
                }
                else
                {
                    line.EndPoint = newPoint;
                }
            }
            if (LineSegmentAndTriangleIntersection(triangle2, new LineInfo3D(triangle1.Point2, triangle1.Point0), out newPoint))
            {
                if (Helper.DistanceBetween3dPoints(line.StartPoint, newPoint) < Helper.DistanceBetween3dPoints(line.EndPoint, newPoint))
                {
                    line.StartPoint = newPoint;
                }
                else
                {
                    line.EndPoint = newPoint;
                }
            }
        }

        /// <summary>
        /// Casts a ray from the segment's end point along its normalized vector and accepts the hit
        /// when the distance t is no longer than the segment. The point is origin + direction × t;
        /// a null t from the helper means no hit.
        /// </summary>
        private bool LineSegmentAndTriangleIntersection(TriangleDtm triangle, LineInfo3D lineSegment, out Point3d intersectionPoint)
        {
            var direction = lineSegment.GetVector3d().GetNormal();
            var origin = lineSegment.EndPoint;
            var P0 = triangle.Point0;
            var P1 = triangle.Point1;
            var P2 = triangle.Point2;

            double? t;
            Helper.RayIntersectsTriangle(direction, origin, P0, P1, P2, out t);
            if (t == null)
            {
                intersectionPoint = new Point3d();
                return false;
            }
            double dist = (double)t;
            if (dist > Helper.DistanceBetween3dPoints(lineSegment.StartPoint, lineSegment.EndPoint))
            {
                intersectionPoint = new Point3d();
                return false;
            }
            var intersPoint = origin + direction * dist;
            intersectionPoint = intersPoint;
            return true;
        }

        /// <summary>
        /// Splits each open polyline at its first interior point that equals a triangle vertex in
        /// plan; both pieces keep that point. Closed loops and polylines of fewer than three points
        /// pass unchanged. Example: [a, P1, b] becomes [a, P1] and [P1, b].
        /// </summary>
        private List<List<Point3d>> SplitIntersectionListOnTrianglePoints(List<List<Point3d>> intersectionLineList, List<Point3d> triangle)
        {
            if (intersectionLineList == null || intersectionLineList.Count == 0)
            {
                return intersectionLineList;
            }
            List<List<Point3d>> retLineList = new List<List<Point3d>>();
            foreach (var line in intersectionLineList)
            {
                if (line.Count < 3)
                {
                    retLineList.Add(line);
                    continue;
                }
                if (line.First() == line.Last())
                {
                    retLineList.Add(line);
                    continue;
                }
                bool splitFlag = false;
                int splitIndex = -1;
                for (int i = 1; i < line.Count - 1; i++)
                {
                    if (line[i].ToPoint2d_Em() == triangle[0].ToPoint2d_Em() ||
                        line[i].ToPoint2d_Em() == triangle[1].ToPoint2d_Em() ||
                        line[i].ToPoint2d_Em() == triangle[2].ToPoint2d_Em())
                    {
                        splitFlag = true;
                        splitIndex = i;
                        break;
                    }
                }
                if (!splitFlag)
                {
                    retLineList.Add(line);
                    continue;
                }
                retLineList.Add(line.GetRange(0, splitIndex + 1));
                retLineList.Add(line.GetRange(splitIndex, line.Count - splitIndex));
            }
            return retLineList;
        }

        /// <summary>
        /// Chains segments into polylines by exact end-point equality, attaching each to the
        /// current chain or starting a new one when none fits. It empties the list it is given and
        /// returns null for an empty list. A chain that comes back to its start ends with first =
        /// last and is later treated as a closed island loop.
        /// </summary>
        private List<List<Point3d>> SortIntersectionList(List<LineInfo3D> intersectionLineList)
        {
            if (intersectionLineList.Count == 0)
            {
                return null;
            }

            List<List<Point3d>> polylineList = new List<List<Point3d>>();
            int polyIncrement = 0;
            polylineList.Add(new List<Point3d>());

            var firstLine = intersectionLineList.First();
            intersectionLineList.RemoveAt(0);
            polylineList[0].Add(firstLine.StartPoint);
            polylineList[0].Add(firstLine.EndPoint);

            while (true)
            {
                if (intersectionLineList.Count == 0)
                {
                    break;
                }
                bool lineFound = false;
                int lineFoundIndex = 0;
                for (int i = 0; i < intersectionLineList.Count; i++)
                {
                    Point3d newPoint;
                    bool onEnd;
                    if (DoesLinesConnect(polylineList[polyIncrement], intersectionLineList[i], out newPoint, out onEnd))
                    {
                        lineFound = true;
                        lineFoundIndex = i;
                        if (onEnd)
                        {
                            polylineList[polyIncrement].Add(newPoint);
                        }
                        else
                        {
                            polylineList[polyIncrement].Insert(0, newPoint);
                        }
                        break;
                    }
                }
                if (lineFound)
                {
                    intersectionLineList.RemoveAt(lineFoundIndex);
                }
                else
                {
                    var newLine = intersectionLineList.First();
                    intersectionLineList.RemoveAt(0);
                    polyIncrement++;
                    polylineList.Add(new List<Point3d>());
                    polylineList[polyIncrement].Add(newLine.StartPoint);
                    polylineList[polyIncrement].Add(newLine.EndPoint);
                }
            }
            return polylineList;
        }

		/// <summary>
		/// Overlap test: true when the ends match within 1e-7 in either order, otherwise when the
		/// infinite lines through both are colinear by Line2d's default tolerance.
		/// </summary>
		public bool AreLinesOverlaping2(LineInfo3D line1, LineInfo3D line2)
		{
			var lengthEps = 0.0000001;
			if(line1.StartPoint2D.GetDistanceTo(line2.StartPoint2D)<lengthEps&&
				line1.EndPoint2D.GetDistanceTo(line2.EndPoint2D)<lengthEps)
			{
				return true;
			}
			else if(line1.StartPoint2D.GetDistanceTo(line2.EndPoint2D)<lengthEps&&
				line1.EndPoint2D.GetDistanceTo(line2.StartPoint2D)<lengthEps)
			{
				return true;
			}
			Line2d infiniteLine1 = new Line2d(line1.StartPoint2D, line1.EndPoint2D);
			Line2d infiniteLine2 = new Line2d(line2.StartPoint2D, line2.EndPoint2D);
			return infiniteLine1.IsColinearTo(infiniteLine2);
		}

		/// <summary>
		/// Overlap test by area: each end of line1 forms a triangle with line2's ends, and the
		/// lines overlap when the two areas add up to less than 5e-8. A coincident point leaves
		/// fewer than three distinct points and counts as area 0.
		/// </summary>
		public bool AreLinesOverlaping3(LineInfo3D line1, LineInfo3D line2)
		{
			var epsilon = 0.00000005;
			var lineList = new List<Point2d>();
			lineList.Add(line1.StartPoint2D);
			lineList.Add(line2.StartPoint2D);
			lineList.Add(line2.EndPoint2D);
			lineList = lineList.Distinct().ToList();
			double area1 = 0;
			if(lineList.Count==3)
			{
				area1 = TriangleAreaByPoints(lineList);
			}
			lineList.Clear();
			lineList.Add(line1.EndPoint2D);
			lineList.Add(line2.StartPoint2D);
			lineList.Add(line2.EndPoint2D);
			lineList = lineList.Distinct().ToList();
			double area2 = 0;
			if(lineList.Count ==3)
			{
				area2 = TriangleAreaByPoints(lineList);
			}
			if(area1+area2<epsilon)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when both ends of line1 are within 1e-8 of the infinite line through line2, so
		/// collinear segments count even if they do not touch.
		/// </summary>
		public bool AreLinesOverlaping(LineInfo3D line1, LineInfo3D line2)
		{
			var eps = 0.00000001;
			Line2d line = new Line2d(line2.StartPoint2D, line2.EndPoint2D);
			var distance1 = line.GetDistanceTo(line1.StartPoint2D);
			var distance2 = line.GetDistanceTo(line1.EndPoint2D);
			if (distance1 < eps && distance2 < eps)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shoelace formula for the plan area of the first three points; the absolute value makes
		/// vertex order irrelevant.
		/// </summary>
		public double TriangleAreaByPoints(List<Point2d> points)
		{
            var p1 = points[0];
            var p2 = points[1];
            var p3 = points[2];
            return Math.Abs((p1.X * (p2.Y - p3.Y) + p2.X * (p3.Y - p1.Y) + p3.X * (p1.Y - p2.Y)) / 2.0);
        }

        /// <summary>
        /// Plan area, with Z ignored. Example: (0,0), (4,0), (0,3) give 6.
        /// </summary>
        public double TriangleAreaByPoints(Point3d p1, Point3d p2, Point3d p3)
        {
            var point1 = p1.ToPoint2d_Em();
            var point2 = p2.ToPoint2d_Em();
            var point3 = p3.ToPoint2d_Em();
            return Math.Abs((point1.X * (point2.Y - point3.Y) + point2.X * (point3.Y - point1.Y) + point3.X * (point1.Y - point2.Y)) / 2.0);
        }

        /// <summary>
        /// Sloped area as half the length of the cross product of two edge vectors. Example:
        /// (0,0,0), (4,0,0), (0,3,3) give cross product (0,−12,12), whose length is about 16.97, so
        /// the area is about 8.49 against a plan area of 6.
        /// </summary>
        public double TriangleAreaByPoints3D(Point3d p1, Point3d p2, Point3d p3)
        {
            var a = p1;
            var b = p2;
            var c = p3;

            Vector3d v = a - b;
            v = v.CrossProduct(a - c);

            return v.Length / 2.0;
        }

        /// <summary>
        /// Draws one triangle in its own transaction, opening model space and the layer table
        /// itself.
        /// </summary>
        private void DrawSolidFromTriangle(TriangleDtm triangle, double cut, double fill)
        {
            using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
            {
                BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
                    as BlockTableRecord;
                LayerTable acLyrTbl = tr.GetObject(Helper.database.LayerTableId, OpenMode.ForRead) as LayerTable;

                DrawSolidFromTriangle(tr, modelSpace, acLyrTbl, triangle, cut, fill);

                tr.Commit();
            }
        }

        /// <summary>
        /// Classes the triangle as fill when fill is larger, cut when cut is larger, and otherwise
        /// zero change, which includes equal non-zero values. It draws a four-point solid on the
        /// matching layer, named from both models with suffix Auftrag, Abtrag or Nullflächen and
        /// colored green, red or yellow. The caller's transaction must commit for it to appear.
        /// </summary>
        private void DrawSolidFromTriangle(Transaction tr,BlockTableRecord modelSpace, LayerTable lt, TriangleDtm triangle, double cut, double fill)
        {
            var cutFillSurface = 0;
            if (cut == 0 && fill == 0)
            {//Surface is the same as previous
                cutFillSurface = 0;
            }

            if (fill > cut)
            {//Creates fill surface
                cutFillSurface = 1;
            }

            if (cut > fill)
            {//Cut surface
                cutFillSurface = 2;
            }

            Solid face = new Solid();
            face.SetPointAt(0, triangle.Point0);
            face.SetPointAt(1, triangle.Point1);
            face.SetPointAt(2, triangle.Point2);
            face.SetPointAt(3, triangle.Point2); //To create triangle

            if (cutFillSurface == 0)
            {
                var layerName = "123_DGM_Layout_" + _dtmName1 + "_" + _dtmName2 + "_Nullflächen";
                Helper.CreateAndAssignALayer(tr, lt, layerName, Color.FromRgb(255, 241, 198));
                face.Layer = layerName;
            }
            else if (cutFillSurface == 1)
            {
                var layerName = "123_DGM_Layout_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag";
                Helper.CreateAndAssignALayer(tr, lt, layerName, Color.FromRgb(228, 253, 213));
                face.Layer = layerName;
            }
            else if (cutFillSurface == 2)
            {
                var layerName = "123_DGM_Layout_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag";
                Helper.CreateAndAssignALayer(tr, lt, layerName, Color.FromRgb(253, 209, 208));
                face.Layer = layerName;
            }

            modelSpace.AppendEntity(face);

            tr.AddNewlyCreatedDBObject(face, true);
        }

		/// <summary>
		/// Draws one triangle in its own transaction using the single-model layer.
		/// </summary>
		private void DrawSolidFromTriangleSingleDtm(TriangleDtm triangle)
		{
			using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
					as BlockTableRecord;
				LayerTable acLyrTbl = tr.GetObject(Helper.database.LayerTableId, OpenMode.ForRead) as LayerTable;

				DrawSolidFromTriangleSingleDtm(tr, modelSpace, acLyrTbl, triangle);

				tr.Commit();
			}
		}

		/// <summary>
		/// Every triangle of a single-model run goes to one area layer named from the first model,
		/// colored like the cut layer.
		/// </summary>
		private void DrawSolidFromTriangleSingleDtm(Transaction tr,BlockTableRecord modelSpace,LayerTable acLyrTbl,TriangleDtm triangle)
		{
			Solid face = new Solid();
			face.SetPointAt(0, triangle.Point0);
			face.SetPointAt(1, triangle.Point1);
			face.SetPointAt(2, triangle.Point2);
			face.SetPointAt(3, triangle.Point2); //To create triangle

			var layerName = "123_DGM_Layout_" + _dtmName1 + "_Flächen";
			Helper.CreateAndAssignALayer(tr, acLyrTbl, layerName, Color.FromRgb(253, 209, 208));
			face.Layer = "123_DGM_Layout_" + _dtmName1 + "_Flächen";

			modelSpace.AppendEntity(face);

			tr.AddNewlyCreatedDBObject(face, true);
		}

		private void CreateSingleDtmReports(DtmObject firstDtm,double surface2D,double surface3D)
		{
			// The text report is optional; the info panel is always drawn.
			if(ReportFile)
			{
				CreateSignleTextReport(firstDtm);
			}
			CreateInfoPanelSingleDtm(surface2D,surface3D);
		}

		/// <summary>
		/// Single-model report: header, point list, triangle list and per-triangle results under
		/// the label "Horizont 10", with point numbers based at 1,000,000. It has no cut/fill
		/// results section.
		/// </summary>
		private void CreateSignleTextReport(DtmObject firstDtm)
		{
			StringBuilder text = new StringBuilder();

			TextReportHeaderSingleDtm(text);

			TextReportDtmPoints(firstDtm, "Horizont 10", text, 1000000);

			TextReportTrianglesHeader(text);

			TextReportDtmTriangles(firstDtm, "10", text, 1000000);

			TextReportTrianglesMassHeader(text);

			TextReportDtmTrianglesMass(firstDtm, "10", text, 1000000);

			var path = FilePath;
			System.IO.File.WriteAllText(path, text.ToString());
		}

		private void CreateReports(DtmObject firstDtm,DtmObject secondDtm,double fillMass, double cutMass, double fillSurface2D, double fillSurface3D, double cutSurface2D, double cutSurface3D, double sameSurface2D, double sameSurface3D)
		{
			if (ReportFile)
			{
				CreateTextReports(firstDtm, secondDtm, fillMass, cutMass, fillSurface2D, fillSurface3D, cutSurface2D, cutSurface3D, sameSurface2D, sameSurface3D);
			}
			CreateInfoPanel(fillMass, cutMass, fillSurface2D, fillSurface3D, cutSurface2D, cutSurface3D, sameSurface2D, sameSurface3D);
		}

		/// <summary>
		/// Two-model report: the first model is horizon 10 with point numbers from 1,000,001 and
		/// the second is horizon 20 from 2,000,001, so numbers from the two models never collide.
		/// Sections come in order: points, triangles, per-triangle results, and totals.
		/// </summary>
		private void CreateTextReports(DtmObject firstDtm, DtmObject secondDtm, double fillMass, double cutMass, double fillSurface2D, double fillSurface3D, double cutSurface2D, double cutSurface3D, double sameSurface2D, double sameSurface3D)
        {
            StringBuilder text = new StringBuilder();

            TextReportHeader(text);

            TextReportDtmPoints(firstDtm, "Horizont 10", text, 1000000);
            TextReportDtmPoints(secondDtm, "Horizont 20", text, 2000000);

            TextReportTrianglesHeader(text);

            TextReportDtmTriangles(firstDtm, "10", text, 1000000);
            TextReportDtmTriangles(secondDtm, "20", text, 2000000);

            TextReportTrianglesMassHeader(text);

            TextReportDtmTrianglesMass(firstDtm, "10", text, 1000000);
            TextReportDtmTrianglesMass(secondDtm, "20", text, 2000000);

            TextReportResults(text, fillMass, cutMass, fillSurface2D, fillSurface3D, cutSurface2D, cutSurface3D, sameSurface2D, sameSurface3D);

            var path = FilePath;
            System.IO.File.WriteAllText(path, text.ToString());
        }

        private void TextReportHeader(StringBuilder text)
        {
            text.Append("\tMassen und Oberflächen aus Prismen    * REB-VB 22.013 *\r\n\r\n");
            text.Append("\tKoordinatenverzeichnis");
        }

		private void TextReportHeaderSingleDtm(StringBuilder text)
		{
			text.Append("\tOberflächen aus Prismen    * REB-VB 22.013 *\r\n\r\n");
			text.Append($"\tKoordinatenverzeichnis");
		}

        /// <summary>
        /// Lists every vertex rounded to 3 decimals, Y before X, two points per row. Point numbers
        /// are the base plus a running count from 1, which matches the triangle table's base + id +
        /// 1 when Vertices enumerates ids 0, 1, 2 and so on in order.
        /// </summary>
        private void TextReportDtmPoints(DtmObject dtm, string name, StringBuilder text, int baseValue)
        {
            text.Append("\r\n\r\n\t" + name + "\r\n\r\n");
            text.Append("Punkt Nr.");
            text.Append("Y".PadLeft(14));
            text.Append("X".PadLeft(14));
            text.Append("Z".PadLeft(14));
            text.Append("Punkt Nr.".PadLeft(14));
            text.Append("Y".PadLeft(14));
            text.Append("X".PadLeft(14));
            text.Append("Z".PadLeft(14) + "\r\n\r\n");
            int i = 1;
            foreach (var p in dtm.Vertices)
            {
                text.Append((baseValue + i).ToString().PadLeft(9));
                text.Append((Math.Round(p.Value.Y, 3, MidpointRounding.AwayFromZero)).ToString("0.000").PadLeft(14));
                text.Append((Math.Round(p.Value.X, 3, MidpointRounding.AwayFromZero)).ToString("0.000").PadLeft(14));
                text.Append((Math.Round(p.Value.Z, 3, MidpointRounding.AwayFromZero)).ToString("0.000").PadLeft(14));
                text.Append("     ");
                if (i % 2 == 0)
                {
                    text.Append("\r\n");
                }
                i++;
            }
        }

        private void TextReportTrianglesHeader(StringBuilder text)
        {
            text.Append("\r\n\r\n\r\n");
            text.Append("\tDreiecksmaschen der Horizonte");
            text.Append("\r\n\r\n");

            text.Append("KZ".PadLeft(4));
            text.Append("Lfd.Nr.".PadLeft(8));
            text.Append("Punkt 1".PadLeft(11));
            text.Append("Punkt 2".PadLeft(11));
            text.Append("Punkt 3".PadLeft(11) + "\r\n\r\n");
        }

        /// <summary>
        /// One row per triangle: horizon code, running number and the three vertex numbers as base
        /// + id + 1.
        /// </summary>
        private void TextReportDtmTriangles(DtmObject dtm, string name, StringBuilder text, int baseValue)
        {
            int i = 1;
            foreach (var triangle in dtm.Triangles)
            {
                text.Append(name.PadLeft(4));
                text.Append(i.ToString().PadLeft(8));
                text.Append((baseValue + triangle.Value.P0 + 1).ToString().PadLeft(11));
                text.Append((baseValue + triangle.Value.P1 + 1).ToString().PadLeft(11));
                text.Append((baseValue + triangle.Value.P2 + 1).ToString().PadLeft(11) + "\r\n");
                i++;
            }
        }

        private void TextReportTrianglesMassHeader(StringBuilder text)
        {
            text.Append("\r\n\r\n");
            text.Append("\tBerechnungsprotokoll/Ergebnisse");
            text.Append("\r\n\r\n");
        }

        /// <summary>
        /// One row per triangle with mean height above _zMinGlobal, plan area (Grundfläche), 3D
        /// area (Deckfläche) and volume, each rounded to 3 decimals away from zero, then a total
        /// row. "Gesamt" is padded to 58, the sum of the widths 4+8+11+11+11+13, so the totals fall
        /// under the area and volume columns.
        /// </summary>
        private void TextReportDtmTrianglesMass(DtmObject dtm, string name, StringBuilder text, int baseValue)
        {
            text.Append("\tHorizont " + name + "\r\n\r\n");

            text.Append("KZ".PadLeft(4));
            text.Append("Lfd.Nr.".PadLeft(8));
            text.Append("Punkt 1".PadLeft(11));
            text.Append("Punkt 2".PadLeft(11));
            text.Append("Punkt 3".PadLeft(11));
            text.Append("Mittl. Höhe".PadLeft(13));
            text.Append("Grundfläche".PadLeft(15));
            text.Append("Deckfläche".PadLeft(15));
            text.Append("Volumen".PadLeft(20) + "\r\n\r\n");

            double surface2DSum = 0;
            double surface3DSum = 0;
            double volumeSum = 0;

            int i = 1;
            foreach (var triangle in dtm.Triangles)
            {
                text.Append(name.PadLeft(4));
                text.Append(i.ToString().PadLeft(8));
                text.Append((baseValue + triangle.Value.P0 + 1).ToString().PadLeft(11));
                text.Append((baseValue + triangle.Value.P1 + 1).ToString().PadLeft(11));
                text.Append((baseValue + triangle.Value.P2 + 1).ToString().PadLeft(11));
                double midHeight;
                double surface2D;
                double surface3D;
                double volume;
                CalculateTriangleMassReport(triangle.Value, out midHeight, out surface2D, out surface3D, out volume);
                surface2DSum += surface2D;
                surface3DSum += surface3D;
                volumeSum += volume;
                text.Append(DoubleHelper.ToStringInvariant(Math.Round(midHeight, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(13));
                text.Append(DoubleHelper.ToStringInvariant(Math.Round(surface2D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(15));
                text.Append(DoubleHelper.ToStringInvariant(Math.Round(surface3D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(15));
                text.Append(DoubleHelper.ToStringInvariant(Math.Round(volume, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(20));
                text.Append("\r\n");
                i++;
            }
            text.Append("\r\n");
            text.Append("Gesamt".PadLeft(58));
            text.Append(DoubleHelper.ToStringInvariant(Math.Round(surface2DSum, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(15));
            text.Append(DoubleHelper.ToStringInvariant(Math.Round(surface3DSum, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(15));
            text.Append(DoubleHelper.ToStringInvariant(Math.Round(volumeSum, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(20) + "\r\n\r\n\r\n");
        }

        /// <summary>
        /// Results block: every value is right-aligned to the width of the widest one formatted
        /// with three decimals, so the numbers line up in the fill, cut and zero-change groups.
        /// </summary>
        private void TextReportResults(StringBuilder text, double fillMass, double cutMass, double fillSurface2D, double fillSurface3D, double cutSurface2D, double cutSurface3D, double sameSurface2D, double sameSurface3D)
        {
            text.Append("\tErgebnisse");
            text.Append("\r\n\r\n");
            int maxLength = fillMass.ToStringInvariant("0.000").Length;
            if (maxLength < cutMass.ToStringInvariant("0.000").Length)
            {
                maxLength = cutMass.ToStringInvariant("0.000").Length;
            }
            if (maxLength < fillSurface2D.ToStringInvariant("0.000").Length)
            {
                maxLength = fillSurface2D.ToStringInvariant("0.000").Length;
            }
            if (maxLength < fillSurface3D.ToStringInvariant("0.000").Length)
            {
                maxLength = fillSurface3D.ToStringInvariant("0.000").Length;
            }
            if (maxLength < cutSurface2D.ToStringInvariant("0.000").Length)
            {
                maxLength = cutSurface2D.ToStringInvariant("0.000").Length;
            }
            if (maxLength < cutSurface3D.ToStringInvariant("0.000").Length)
            {
                maxLength = cutSurface3D.ToStringInvariant("0.000").Length;
            }
            if (maxLength < sameSurface2D.ToStringInvariant("0.000").Length)
            {
                maxLength = sameSurface2D.ToStringInvariant("0.000").Length;
            }
            if (maxLength < sameSurface3D.ToStringInvariant("0.000").Length)
            {
                maxLength = sameSurface3D.ToStringInvariant("0.000").Length;
            }

            text.Append("  Auftragsvolumen: " + DoubleHelper.ToStringInvariant(Math.Round(fillMass, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n");
            text.Append("  Deckfläche 3D:   " + DoubleHelper.ToStringInvariant(Math.Round(fillSurface3D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n");
            text.Append("  Grundfläche 2D:  " + DoubleHelper.ToStringInvariant(Math.Round(fillSurface2D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n\r\n");

            text.Append("  Abtragsvolumen:  " + DoubleHelper.ToStringInvariant(Math.Round(cutMass, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n");
            text.Append("  Deckfläche 3D:   " + DoubleHelper.ToStringInvariant(Math.Round(cutSurface3D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n");
            text.Append("  Grundfläche 2D:  " + DoubleHelper.ToStringInvariant(Math.Round(cutSurface2D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n\r\n");

            text.Append("  Nullflächen 3D:  " + DoubleHelper.ToStringInvariant(Math.Round(sameSurface3D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n");
            text.Append("  Nullflächen 2D:  " + DoubleHelper.ToStringInvariant(Math.Round(sameSurface2D, 3, MidpointRounding.AwayFromZero), "0.000").PadLeft(maxLength) + "\r\n\r\n");
        }

        /// <summary>
        /// Gives for one triangle its mean height above _zMinGlobal, plan area, sloped area, and
        /// volume as plan area × mean height.
        /// </summary>
        private void CalculateTriangleMassReport(TriangleDtm triangle, out double midHeight, out double surface2D, out double surface3D, out double volume)
        {
            double minZ = triangle.Point0.Z;
            double maxZ = triangle.Point0.Z;
            if (triangle.Point1.Z < minZ)
            {
                minZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z < minZ)
            {
                minZ = triangle.Point2.Z;
            }
            if (triangle.Point1.Z > maxZ)
            {
                maxZ = triangle.Point1.Z;
            }
            if (triangle.Point2.Z > maxZ)
            {
                maxZ = triangle.Point2.Z;
            }

            var surface = TriangleAreaByPoints(triangle.Point0, triangle.Point1, triangle.Point2);

            var mid = ((triangle.Point0.Z + triangle.Point1.Z + triangle.Point2.Z) - 3 * _zMinGlobal) / 3;

            var retVolume = surface * mid;
            midHeight = mid;
            surface2D = surface;
            surface3D = TriangleAreaByPoints3D(triangle.Point0, triangle.Point1, triangle.Point2);
            volume = retVolume;
        }

        /// <summary>
        /// Draws the panel: a title, then three groups (fill, cut, zero change) of volume and area
        /// texts 8 units right of _infoPosition, each on its own layer. Beside each group is a 6 ×
        /// 4 colored square with an outline, matching the solid colors. Solid corners are given in
        /// order 1, 2, 4, 3, since AutoCAD solids take corners in zig-zag order, while the outline
        /// runs 1, 2, 3, 4, 1.
        /// </summary>
        private void CreateInfoPanel(double fillMass, double cutMass, double fillSurface2D, double fillSurface3D, double cutSurface2D, double cutSurface3D, double sameSurface2D, double sameSurface3D)
        {
            Color textColor = DTMColors.Text;
            Helper.DrawText("Massenberechnung REB 22.013 - Prismenmethode",
                (_infoPosition + Vector2d.XAxis * 8).ToPoint3d_Em(),
                Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Text",
                textColor, 1);

            // Rounds to three decimals away from zero and formats with the invariant culture, so
            // the decimal point does not depend on system settings.
            Func<double, string> func = d =>
            {
                return DoubleHelper.ToStringInvariant(Math.Round(d, 3, MidpointRounding.AwayFromZero), "0.000");
            };


            Helper.DrawText("Auftragsvolumen: " + func(fillMass),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 3).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag", textColor, 1);
            Helper.DrawText("Deckfläche 3D: " + func(fillSurface3D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 5).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag", textColor, 1);
            Helper.DrawText("Grundfläche 2D: " + func(fillSurface2D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 7).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag", textColor, 1);

            Helper.DrawText("Abtragsvolumen: " + func(cutMass),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 10).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag", textColor, 1);
            Helper.DrawText("Deckfläche 3D: " + func(cutSurface3D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 12).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag", textColor, 1);
            Helper.DrawText("Grundfläche 2D: " + func(cutSurface2D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 14).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag", textColor, 1);

            Helper.DrawText("Nullflächen 3D: " + func(sameSurface3D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 17).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Nullflächen", textColor, 1);
            Helper.DrawText("Nullflächen 2D: " + func(sameSurface2D),
                (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 19).ToPoint3d_Em(), Vector2d.XAxis,
                "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Nullflächen", textColor, 1);



            //Auftragsvlume rect
            Point3d fillColorRectPoint1 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 2).ToPoint3d_Em();
            Point3d fillColorRectPoint2 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 2).ToPoint3d_Em();
            Point3d fillColorRectPoint3 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 6).ToPoint3d_Em();
            Point3d fillColorRectPoint4 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 6).ToPoint3d_Em();
            Helper.DrawSolid(fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint4, fillColorRectPoint3,
                Color.FromRgb(228, 253, 213), "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag");
            var lineListRect1 = new List<Point3d> { fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint3, fillColorRectPoint4, fillColorRectPoint1 };
            Helper.DrawPolylineWithElevation(lineListRect1, "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Auftrag", DTMColors.Entity, 0);

            //Abtragsvlume rect
            fillColorRectPoint1 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 9).ToPoint3d_Em();
            fillColorRectPoint2 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 9).ToPoint3d_Em();
            fillColorRectPoint3 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 13).ToPoint3d_Em();
            fillColorRectPoint4 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 13).ToPoint3d_Em();
            Helper.DrawSolid(fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint4, fillColorRectPoint3,
                Color.FromRgb(253, 209, 208), "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag");
            var lineListRect2 = new List<Point3d> { fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint3, fillColorRectPoint4, fillColorRectPoint1 };
            Helper.DrawPolylineWithElevation(lineListRect2, "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Abtrag", DTMColors.Entity, 0);


            //Nullflächen rect
            fillColorRectPoint1 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 16).ToPoint3d_Em();
            fillColorRectPoint2 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 16).ToPoint3d_Em();
            fillColorRectPoint3 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 20).ToPoint3d_Em();
            fillColorRectPoint4 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 20).ToPoint3d_Em();
            Helper.DrawSolid(fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint4, fillColorRectPoint3,
                Color.FromRgb(255, 241, 198), "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Nullflächen");
            var lineListRect3 = new List<Point3d> { fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint3, fillColorRectPoint4, fillColorRectPoint1 };
            Helper.DrawPolylineWithElevation(lineListRect3, "123_DGM_InfoTXT_" + _dtmName1 + "_" + _dtmName2 + "_Nullflächen", DTMColors.Entity, 0);
        }

		/// <summary>
		/// Single-model panel: the title and two area texts are drawn in one transaction, then a
		/// colored square with outline on the same area layer.
		/// </summary>
		private void CreateInfoPanelSingleDtm(double surface2D,double surface3D)
		{
			using (Transaction tr = Helper.database.TransactionManager.StartTransaction())
			{
				BlockTable bt = tr.GetObject(Helper.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord modelSpace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite)
					as BlockTableRecord;

				var text = "Flächennachweis nach REB 22.013";
				var point = (_infoPosition + Vector2d.XAxis * 8).ToPoint3d_Em();
				var layerName = "123_DGM_InfoTXT_" + _dtmName1 + "_Flächen";
				Helper.DrawText(tr, modelSpace, text, point, Vector2d.XAxis, layerName, DTMColors.Text, 1);

				text = "Deckfläche 3D: " + DoubleHelper.ToStringInvariant(Math.Round(surface3D, 3, MidpointRounding.AwayFromZero), "0.000");
				point = (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 3).ToPoint3d_Em();
				layerName = "123_DGM_InfoTXT_" + _dtmName1 + "_Flächen";
				Helper.DrawText(tr,modelSpace,text,point, Vector2d.XAxis,layerName,DTMColors.Text,1);

				text = "Grundfläche 2D: " + DoubleHelper.ToStringInvariant(Math.Round(surface2D, 3, MidpointRounding.AwayFromZero), "0.000");
				point = (_infoPosition + Vector2d.XAxis * 8 - Vector2d.YAxis * 5).ToPoint3d_Em();
				layerName = "123_DGM_InfoTXT_" + _dtmName1 + "_Flächen";
				Helper.DrawText(tr, modelSpace, text, point, Vector2d.XAxis, layerName, DTMColors.Text, 1);

				tr.Commit();
			}

			Point3d fillColorRectPoint1 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 2).ToPoint3d_Em();
			Point3d fillColorRectPoint2 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 2).ToPoint3d_Em();
			Point3d fillColorRectPoint3 = (_infoPosition + Vector2d.XAxis * 6 - Vector2d.YAxis * 6).ToPoint3d_Em();
			Point3d fillColorRectPoint4 = (_infoPosition + Vector2d.XAxis * 0 - Vector2d.YAxis * 6).ToPoint3d_Em();
			Helper.DrawSolid(fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint4, fillColorRectPoint3,
				Color.FromRgb(253, 209, 208), "123_DGM_InfoTXT_" + _dtmName1 + "_Flächen");
			var lineListRect1 = new List<Point3d> { fillColorRectPoint1, fillColorRectPoint2, fillColorRectPoint3, fillColorRectPoint4, fillColorRectPoint1 };
			Helper.DrawPolylineWithElevation(lineListRect1, "123_DGM_InfoTXT_" + _dtmName1 + "_Flächen", DTMColors.Entity, 0);
		}

	    /// <summary>
	    /// Totals from one task. As a struct its default value is all zeros, and the + operator
	    /// adds field by field, so the task results can be summed with Aggregate.
	    /// </summary>
	    private struct CutFillResults
	    {
	        public double FillMass { get; set; }
	        public double CutMass { get; set; }
	        public double FillSurface2DSum { get; set; }
	        public double FillSurface3DSum { get; set; }
	        public double CutSurface2DSum { get; set; }
	        public double CutSurface3DSum { get; set; }
	        public double SameSurface2DSum { get; set; }
	        public double SameSurface3DSum { get; set; }

	        public static CutFillResults operator +(CutFillResults c1, CutFillResults c2)
	        {
	            return new CutFillResults()
	            {
	                FillMass = c1.FillMass + c2.FillMass,
	                CutMass = c1.CutMass + c2.CutMass,
	                FillSurface2DSum = c1.FillSurface2DSum + c2.FillSurface2DSum,
	                FillSurface3DSum = c1.FillSurface3DSum + c2.FillSurface3DSum,
	                CutSurface2DSum = c1.CutSurface2DSum + c2.CutSurface2DSum,
	                CutSurface3DSum = c1.CutSurface3DSum + c2.CutSurface3DSum,
	                SameSurface2DSum = c1.SameSurface2DSum + c2.SameSurface2DSum,
	                SameSurface3DSum = c1.SameSurface3DSum + c2.SameSurface3DSum
	            };
	        }
	    }
	}
}
