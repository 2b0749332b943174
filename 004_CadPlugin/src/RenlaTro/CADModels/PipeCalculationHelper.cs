/*
 * Answers geometric questions about pipe segments by building a temporary two-vertex AutoCAD
 * polyline from a segment's start, end and start bulge, querying it and then disposing it, so an
 * arc segment is measured along its arc rather than its chord. The measuring methods share no
 * state, and each one builds its own polyline. SplitAtDistance2d works on a whole pipe: it
 * flattens the pipe to vertices with GetPipeVertices and lets CADPolylineHelper find the split. It
 * then cuts the affected segment in two and moves one half, with the rest of the pipe, into
 * another pipe. GetBulge works the other way, turning three points into the bulge these polylines
 * use.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.SewageHelpers;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Point2d = MyUtilities.Geometry.Point2d;
using Point3d = MyUtilities.Geometry.Point3d;

namespace CadPlugin.RenlaTro.CADModels
{
	class PipeCalculationHelper : IPipeCalculatorHelper
	{
		#region calculations
		/// <summary>
		/// Length2d is the polyline length, so a bulged segment reports its arc length. Length3d
		/// treats the height change as the vertical leg of a right triangle: a Length2d of 3 and a
		/// height difference of 4 give 5.
		/// </summary>
		public CalculatedLength CalculateLength(PipeSegment segment)
		{
			var length = new CalculatedLength();
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(segment.Start.GetAs2d()),
						segment.Bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(segment.End.GetAs2d())));
				length.Length2d = polyline.Length;
			}

			// The height is interpolated at the full 2d length, and its difference from the start
			// height is used as the vertical rise.
			var endHeight = PipeHelper.InterpolateHeight(segment.Start.Z, segment.End.Z, length.Length2d, length.Length2d);
			var difference = segment.Start.Z - endHeight;

			length.Length3d = Math.Sqrt(difference * difference + length.Length2d * length.Length2d);
			return length;
		}

		public Point2d GetPointAtDistance2d(Point2d start, Point2d end, double bulge, double distance)
		{
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(start),
						bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(CADGraphicsConverter.ToCADPoint(end)));
				// Distance is clamped into [0, Length] before GetPointAtDist, so -2 gives the
				// start point and anything past the end gives the end point.
				if (distance < 0) distance = 0;
				if (polyline.Length < distance) distance = polyline.Length;
				var point = polyline.GetPointAtDist(distance);
				var vertex = CADGraphicsConverter.FromCADPoint(point);
				return vertex.GetAs2d();
			}
		}

		public double GetDistance2dAtPoint(Point2d start, Point2d end, double bulge, Point2d point)
		{
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(start),
						bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(end)));
				// The point is passed on without projection, unlike GetDistance2dAtClosestPoint,
				// which first moves it onto the curve.
				var closestPoint = polyline.GetDistAtPoint(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()));
				return closestPoint;
			}
		}

		public double GetDistance2dAtClosestPoint(Point2d start, Point2d end, double bulge, Point2d point)
		{
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(start),
						bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(end)));
				// With extend set to false, the closest point stays between the segment's two
				// ends, and its distance from the start is returned.
				var close = polyline.GetClosestPointTo(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()), false);
				var closestPoint = polyline.GetDistAtPoint(close);
				return closestPoint;
			}
		}

		public Point2d GetClosestPoint(Point2d start, Point2d end, double bulge, Point2d point)
		{
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(start),
						bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(
						CADGraphicsConverter.ToCADPoint(end)));
				// Because the curve is not extended, a point lying beyond an end maps to that end.
				var closest = polyline.GetClosestPointTo(CADGraphicsConverter.ToCADPoint(point.GetAsPoint3d()), false);
				return CADGraphicsConverter.FromCADPoint(closest.GetAs2d());
			}
		}


		/// <summary>
		/// The point where the segment meets the line y = k * x + n; of two such points the one
		/// nearer to pt. Null when they do not meet.
		/// </summary>
		public Point2d? GetIntersectionToLine(PipeSegment segment, Point2d pt, double k, double n)
		{
			using (var polyline = new Polyline())
			{
				polyline.AddPoints(
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(CADGraphicsConverter.ToCADPoint(segment.Start.GetAs2d()),
																		  segment.Bulge),
					new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(CADGraphicsConverter.ToCADPoint(segment.End.GetAs2d())));

				var intersections = new Point3dCollection();
				// The line runs through (0, n) and (1, k + n), which is y = k * x + n.
				// ExtendArgument extends this line but not the polyline, so only points on the
				// segment itself are found, up to two for an arc.
				using (var line = new Line(new Autodesk.AutoCAD.Geometry.Point3d(0, n, 0), new Autodesk.AutoCAD.Geometry.Point3d(1, k + n, 0)))
					polyline.IntersectWith(line, Intersect.ExtendArgument, intersections, IntPtr.Zero, IntPtr.Zero);
				if (intersections.Count == 0)
					return null;
				var closest = intersections.Cast<Autodesk.AutoCAD.Geometry.Point3d>().OrderBy(x => x.DistanceTo(CADGraphicsConverter.ToCADPoint(pt.GetAsPoint3d()))).First();
				return CADGraphicsConverter.FromCADPoint(closest.GetAs2d());
			}
		}
		#endregion

		#region helpers
		/// <summary>
		/// Returns false when the helper reports no split index. Otherwise pipeToSplit keeps the
		/// segments before the cut plus the first half of the cut segment, and newPipe receives the
		/// second half followed by the later segments.
		/// </summary>
		public bool SplitAtDistance2d(double distance2d, Pipe pipeToSplit, Pipe newPipe)
		{
			if (!pipeToSplit.Segments.Any()) throw new MyExceptions.ArgumentException($"Pipe {pipeToSplit.Id} does not have any segments!");

			var vertices = GetPipeVertices(pipeToSplit);
			var polVertices = vertices.Select(x => new PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>(x.Point.GetAs2d(), x.Bulge)).ToList();

			var index = -1;
			//created intersection point on the location where pipe was split
			IEnumerable<PolylineVertex<Autodesk.AutoCAD.Geometry.Point2d>> newPolyline = CADPolylineHelper.SplitPolylineAtDistances2d(polVertices, ref index, distance2d);
			if (index == -1) return false;

			//get new segments (all segments from index)
			//split segment
			//remaining segment start = segment.Start, and end = point
			//new segment (inserted to new pipe) start = point, end = segment.End

			var pipeSegmentsNew = pipeToSplit.GetRange(index).ToList();

			// Gives the distance into the cut segment: the split length minus the lengths of the
			// index - 1 segments before it. With segments of length 10 and index 2, a split at 15
			// gives 5 along the second segment.
			var distance = distance2d - pipeToSplit.Segments.Take(index - 1).Sum(x => x.Length2d);

			var intersection = newPolyline.ElementAt(index);
			var oldSegment = pipeToSplit.Segments.ElementAt(index - 1);
			var newSegment = new PipeSegment(oldSegment);
			var previousSegment = new PipeSegment(oldSegment);
			pipeSegmentsNew.Insert(0, previousSegment);

			// Both halves share one height at the cut point, interpolated along the old segment's
			// 2d length.
			double interpolatedHeight = PipeHelper.InterpolateHeight(oldSegment.Start.Z, oldSegment.End.Z, oldSegment.Length2d, distance);

			newSegment.End = CADGraphicsConverter.FromCADPoint(intersection.Point.GetAs3d(interpolatedHeight));
			// The first half keeps the old start and takes the bulge of the vertex before the cut.
			// The second half starts at the cut and takes the cut vertex's bulge.
			newSegment.Bulge = newPolyline.ElementAt(index - 1).Bulge;

			previousSegment.Start = CADGraphicsConverter.FromCADPoint(intersection.Point.GetAs3d(interpolatedHeight));
			previousSegment.Bulge = intersection.Bulge;

			// The old segment is replaced, and the segments after it are removed from this pipe,
			// before the moved segments are placed in the new pipe.
			pipeToSplit.Replace(oldSegment, newSegment);
			if (pipeToSplit.Segments.Count() > index)
				pipeToSplit.RemovePipeSegmentToEnd(pipeToSplit.Segments.ElementAt(index));
			newPipe.InsertBeggining(pipeSegmentsNew.ToArray());

			return true;
		}

		/// <summary>
		/// A pipe of n segments yields n + 1 vertices: each segment start with its bulge, then the
		/// last segment's end without one. The pipe needs at least one segment.
		/// </summary>
		public static IEnumerable<PolylineVertex<Autodesk.AutoCAD.Geometry.Point3d>> GetPipeVertices(Pipe p)
		{
			var vertices = new List<PolylineVertex<Autodesk.AutoCAD.Geometry.Point3d>>();

			//insert all points
			PipeSegment previousSegment = null;
			foreach (var segment in p.Segments)
			{
				vertices.Add(new PolylineVertex<Autodesk.AutoCAD.Geometry.Point3d>(CADGraphicsConverter.ToCADPoint(segment.Start), segment.Bulge));
				previousSegment = segment;
			}
			//end of last segment
			vertices.Add(new PolylineVertex<Autodesk.AutoCAD.Geometry.Point3d>(CADGraphicsConverter.ToCADPoint(previousSegment.End)));

			return vertices;
		}

		public double GetBulge(Point2d start, Point2d middle, Point2d end)
		{
			var dir = CADGraphicsConverter.ToCADVector(start.GetVectorTo(middle));
			var dir2 = CADGraphicsConverter.ToCADVector(start.GetVectorTo(end));

			// If two points coincide, or the middle point lies in the same direction from start as
			// the end, the segment is straight and the bulge is 0.
			if (dir.Length < 1e-08 || dir2.Length < 1e-08) return 0.0;
			if (dir.IsCodirectionalTo(dir2)) return 0.0;

			using (var arc = new CircularArc2d(CADGraphicsConverter.ToCADPoint(start),
												 CADGraphicsConverter.ToCADPoint(middle),
												 CADGraphicsConverter.ToCADPoint(end)))
			{
				// The bulge is the tangent of a quarter of the swept angle, so a half circle
				// sweeping pi gives tan(pi/4) = 1. Clockwise arcs get a negative sign.
				var bulge = Math.Tan((arc.EndAngle - arc.StartAngle) / 4);
				if (arc.IsClockWise) bulge = -bulge;

				return bulge;
			}
		}

		#endregion
	}
}
