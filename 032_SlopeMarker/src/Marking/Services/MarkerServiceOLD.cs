/*
 * Walks along the first curve at fixed steps and, for each included step index, casts a help line
 * from that point and joins it to the nearest acceptable intersection on the second curve, drawing
 * the joining line on the "1234_Lines" layer. Process drives the loop, and GetPoints finds and
 * corrects each endpoint using the previous point, previous endpoint and previous distance along
 * the second curve, which Process carries from step to step. A SideCheckOLD built once limits hits
 * to the side where the second curve lay at the first place the two curves separate. Finished
 * lines go to IntersectionFixService and LineAdjustService, and LineDrawer then splits alternate
 * lines of the LineManager they share.
 */
using SlopeMarker.Marking.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Services {
	/// <summary>
	/// This is wrapper class. Process starts from here and goes to basic points adding and
	/// then progresses to finding intersecting points.
	/// </summary>
	class MarkerServiceOLD {
		static string Layer = "1234_Lines";
		/// <summary>
		/// Static and reused by every IntersectWith call, so it is cleared before each use.
		/// </summary>
		static Point3dCollection helpPointsCollection = new Point3dCollection();

		class Result {
			public FoundPoint FoundPoint { get; set; }
			public List<IgnoredPoint> IgnoredPoints { get; set; } = new List<IgnoredPoint>();
			public string Message { get; set; }

			public Result AddIgnoredPoint (IEnumerable<IgnoredPoint> items) {
				IgnoredPoints.AddRange(items);
				return this;
			}

			public Result SetMessage (string message) {
				Message = message;
				return this;
			}
		}

		class FoundPoint {
			public Point3d Intersection { get; set; }
			public double IntersectionDistance { get; set; }
			public System.Drawing.Color? Color { get; set; }
			public bool Draw { get; set; }
			public string TagString { get; set; }
		}

		class SideCheckOLD {
			Vector3d relativeZAxis;
			public SideCheckOLD(Vector3d polyline1Direction, Vector3d polyline1to2ReferencePoint) {

				// The sign of this cross product's Z records which side of the first curve's
				// direction the reference vector points to.
				relativeZAxis = polyline1Direction.GetWithZ(0).CrossProduct(polyline1to2ReferencePoint.GetWithZ(0));
			}

			public bool IsOnValidSide(Vector3d polyline1Direction, Vector3d testVector) {
				var angle = polyline1Direction.GetWithZ(0).CrossProduct(testVector.GetWithZ(0));

				// A zero Z in either vector is rejected, so points lying exactly along the
				// direction never count as valid.
				if (relativeZAxis.Z > 0 && angle.Z > 0 || relativeZAxis.Z < 0 && angle.Z < 0) {
					return true;
				}

				return false;
			}
		}

		static Result GetPoints (
			Line helpLine1,
			Line helpLine2,
			Curve pl1,
			Curve pl2,
			SideCheckOLD sideCheck,
			Point3d point,
			double step, double distance,
			double lastDistanceOther,
			Point3d? lastPoint,
			Point3d? lastIp
		) {
			var result = new Result();
			var ignoredList = result.IgnoredPoints;

			// Past the end of the first curve there is no point 0.01 further on to take a
			// direction from, so the step returns without a FoundPoint.
			var distanceCheck = distance + 0.01;
			if (distanceCheck > pl1.GetDistanceAtParameter(pl1.EndParam)) {
				return result.SetMessage("Distance passed.");
			}

			var checkPoint = pl1.GetPointAtDist(distance + 0.01);
			var vector = CADGraphicsConverter.FromCADVector(point.GetVectorTo(checkPoint).To2d().GetNormal());

			var helpline = helpLine1;
			helpline.StartPoint = point;
			// ExtendThis below treats the help line as unbounded, so only its start and direction
			// matter, not its length.
			helpline.EndPoint = point.Add(CADGraphicsConverter.ToCADVector(vector.Rotate(90).GetAs3d()));

			helpPointsCollection.Clear();
			helpline.IntersectWith(pl2, Intersect.ExtendThis, helpPointsCollection, IntPtr.Zero, IntPtr.Zero);


			var pointsByClosestOnBothPlines = helpPointsCollection.Cast<Point3d>().OrderBy(x => x.DistanceTo(point)).ToList();

			helpPointsCollection.Clear();
			helpline.IntersectWith(pl1, Intersect.ExtendThis, helpPointsCollection, IntPtr.Zero, IntPtr.Zero);

			// Crossings of the help line with the first curve itself, on the valid side and not at
			// the start point, mark where that curve folds back across the ray.
			var pointsByClosest = helpPointsCollection.Cast<Point3d>()
				.Where(p => {
					var testVector = point.GetVectorTo(p);

					return sideCheck.IsOnValidSide(CADGraphicsConverter.ToCADVector(vector.GetAs3d()), testVector);
				})
				.Where(x => x.DistanceTo(point) > 0.01)
				.OrderBy(x => x.DistanceTo(point)).ToList();

			// A second-curve hit farther than that fold is rejected; with no such crossing there
			// is no limit.
			var limitDistance = pointsByClosest.Any() ? pointsByClosest.First().DistanceTo(point) : double.MaxValue;

			System.Drawing.Color? color = null;

			foreach (var ip in pointsByClosestOnBothPlines) {
				var testVector = point.GetVectorTo(ip);
				if (!sideCheck.IsOnValidSide(CADGraphicsConverter.ToCADVector(vector).To3d(0), testVector)) {
					ignoredList.Add(new IgnoredPoint { Point = ip, Reason = "Side is invalid" });
					continue;
				}

				var ipDistance = ip.GetDistanceTo(point);

				// Hits are sorted by distance, so the first hit over the limit ends the search
				// with no FoundPoint and no message.
				if (ipDistance > limitDistance) {
					ignoredList.Add(new IgnoredPoint { Point = ip, Reason = $"Limit distance of {limitDistance:0.000} passed by distance {ipDistance:0.00}" });
					return result;
				}

				var dist2 = pl2.GetDistAtPoint(ip);
				// The colour marks suspicious jumps: with step 1 and a previous distance of 20, a
				// hit at 19 on the second curve gives LightGreen and one at 31 gives Cyan.
				if (dist2 < lastDistanceOther) {
					color = System.Drawing.Color.LightGreen;
				}

				if (dist2 > step * 10 + lastDistanceOther) {
					color = System.Drawing.Color.Cyan;
				}

				result.FoundPoint = new FoundPoint { Intersection = ip, IntersectionDistance = dist2, Color = color };

				//first point found.
				break;
			}

			// helpLine1 is the same object as helpline, so it can be reused here now that its
			// intersections are collected.
			if (LimitShortLineLength) {
				if (lastIp is not null && result.FoundPoint is not null) {
					helpPointsCollection.Clear();
					helpLine1.StartPoint = lastPoint.Value;
					helpLine1.EndPoint = lastIp.Value;

					helpLine2.StartPoint = point;
					helpLine2.EndPoint = result.FoundPoint.Intersection;

					// A new line over twice the previous line's length gets its end moved to the
					// previous endpoint's distance plus 0.1 of a step, capped at the curve end:
					// with step 1 and a previous endpoint at 40, the new end is at 40.1.
					if (helpLine2.Length > helpLine1.Length * LimitShortLineLengthScale) {
						result.FoundPoint.Color = System.Drawing.Color.MediumPurple;

						var dist2 = pl2.GetDistAtPoint(lastIp.Value);
						dist2 += step * UseLastIPWhenIntersectsScale;

						// The moved end is capped at the end of the second curve.
						var pl2EndDist = pl2.GetDistanceAtParameter(pl2.EndParam);
						if (dist2 > pl2EndDist) dist2 = pl2EndDist;

						var ipIntersection = pl2.GetPointAtDist(dist2);
						result.FoundPoint.Intersection = ipIntersection;
					}
				}
			}

			if (lastIp is not null && result.FoundPoint is not null) {
				helpPointsCollection.Clear();
				helpLine1.StartPoint = lastPoint.Value;
				helpLine1.EndPoint = lastIp.Value;

				helpLine2.StartPoint = point;
				helpLine2.EndPoint = result.FoundPoint.Intersection;

				// OnBothOperands reports only real crossings between the previous and new
				// segments, not crossings of their extensions.
				helpLine1.IntersectWith(helpLine2, Intersect.OnBothOperands, helpPointsCollection, IntPtr.Zero, IntPtr.Zero);

				if (helpPointsCollection.Count > 0) {
					result.FoundPoint.Color = System.Drawing.Color.MediumPurple;

					var dist2 = pl2.GetDistAtPoint(lastIp.Value);
					dist2 += step * UseLastIPWhenIntersectsScale;

					var pl2EndDist = pl2.GetDistanceAtParameter(pl2.EndParam);
					if (dist2 > pl2EndDist) dist2 = pl2EndDist;

					var ipIntersection = pl2.GetPointAtDist(dist2);
					// With the default false, a crossing only recolours the point and the end
					// stays where it is.
					if (UseLastIPWhenIntersects) {
						result.FoundPoint.Intersection = ipIntersection;
					}
				}
			}

			if (result.FoundPoint is not null)
				return result;

			return result.SetMessage("No intersection points found");
		}

		static bool UseLastIPWhenIntersects = false;
		static double UseLastIPWhenIntersectsScale = 0.1;

		static bool LimitShortLineLength = true;
		static double LimitShortLineLengthScale = 2;

		/// <summary>
		/// Steps along both curves by 0.1 from the start until points at equal distance are at
		/// least 0.01 apart, then takes the first curve's direction there and the vector to the
		/// second curve as the side reference.
		/// </summary>
		static SideCheckOLD GetSideAngleCheck (Curve pl1, Curve pl2) {
			var distance = 0d;
			Point3d p1Pt, p2Pt;

			while (true) {
				p1Pt = pl1.GetPointAtDist(distance);
				p2Pt = pl2.GetPointAtDist(distance);

				if (p1Pt.GetDistanceTo(p2Pt) < 0.01) {
					distance += 0.1;
					continue;
				}

				break;
			}

			var v1 = p1Pt.GetVectorTo(pl1.GetPointAtDist(distance + 0.01)).GetWithZ(0);
			var v2 = p1Pt.GetVectorTo(p2Pt).GetWithZ(0);

			return new SideCheckOLD(v1, v2);
		}

		public static void Process (
			TransactionWrapper tw,
			Curve pl1,
			Curve pl2,
			double step1,
			HeightComparer comparer,
			MarkGroupManager markMgr
		) {
			CadPlugin.Common.CADLayerHelper.AddLayerIfDoesntExist(tw.Db, Layer);

			var pl1End = pl1.GetDistanceAtParameter(pl1.EndParam);

			double distance = 0.0;
			var helpLine = tw.CreateEntity<Line>();
			var helpLine2 = tw.CreateEntity<Line>();
			double lastDistanceOther = 0.0;

			MarkStartPoint(tw, pl1);
			MarkStartPoint(tw, pl2);

			var lineManager = new LineManager();

			var lineDrawer = new LineDrawer(lineManager, tw);
			var lineAdjust = new LineAdjustService(lineManager,tw, pl1, pl2) {
				StepLimit = step1 * 0.1
			};
			var intersectionFix = new IntersectionFixService(tw, pl1, pl2);

			int index = 0;
			Point3d? lastPointNullable = null;
			Point3d? lastIpNullable = null;

			var sideCheck = GetSideAngleCheck(pl1, pl2);

			// The index advances on every step, even skipped or failed ones, so index n always
			// corresponds to distance n × step1; with step1 2, index 3 is at distance 6.
			while (distance < pl1End) {

				if (!markMgr.IsShortLineIncluded(index)) {
					distance += step1;
					index++;
					continue;
				}

				var point = pl1.GetPointAtDist(distance);

				Result result;
				try {
					result = GetPoints(
						helpLine,
						helpLine2,
						pl1,
						pl2,
						sideCheck,
						point,
						step1,
						distance,
						lastDistanceOther,
						lastPointNullable,
						lastIpNullable
					);
				} catch {
					// Any exception from GetPoints skips the point without drawing it or updating
					// the previous point, endpoint or distance.
					distance += step1;
					index++;
					continue;
				}

				var p = new ShortLineDrawParams();
				p.Index = index;
				p.Point = point;

				// An unmatched point gets a DBPoint and a 0.6-wide cross mark, and
				// LineAdjustService is told that this index has no end.
				if (result.FoundPoint is null) {
					DBPoint dbPoint_middle = tw.CreateEntity<DBPoint>();
					dbPoint_middle.Position = point;

					MarkNonDrawnPoint(tw, pl1, point);

					p.EndPoint = null;
					p.IgnoredPoints = result?.IgnoredPoints;

					lineAdjust.AddNoEndPoint(point, index);
				} else {
					// Only a found hit moves the previous distance along the second curve, which
					// GetPoints uses for its colour checks.
					lastDistanceOther = pl2.GetDistAtPoint(result.FoundPoint.Intersection);

					var line = tw.CreateEntity<Line>();
					line.StartPoint = point;
					line.EndPoint = result.FoundPoint.Intersection;
					line.Layer = Layer;

					var lw = new LineWrapper(line, index);
					intersectionFix.Add(lw);

					p.EndPoint = result.FoundPoint.Intersection;
					lastIpNullable = result.FoundPoint.Intersection;

					// A new line that IntersectionFixService reports as crossing is handed over
					// for adjustment, and one that does not cross is registered as valid.
					if (intersectionFix.IsLastIntersected) {
						lineAdjust.AddLineForAdjusting(lw);
					} else {
						lineAdjust.SetValidLine(lw);
					}

				}

				var drawTask = result.FoundPoint is null ? "IP not found" : "";
				drawTask += result.FoundPoint?.TagString;

				markMgr.ShortLineDrawAction(tw, p, drawTask);

				lastPointNullable = point;
				distance += step1;
				index++;
			}

			// Splitting runs after the loop, once every line has been handed to the services.
			lineDrawer.DrawShortLines();

			lineAdjust.Dispose();
			helpLine.Erase();
		}

		static ObjectId CreateNormalLine (TransactionWrapper tw, Curve c, double curveLength, double distance, double leftWidth, double rightWidth, System.Drawing.Color? color) {
			var shift = 0.01;
			var distance2 = distance + shift;

			// Near the curve end the direction is taken from a point behind instead, which
			// reverses it and swaps the left and right sides.
			if (distance2 > curveLength) {
				distance2 = distance - shift;
			}

			var p1 = c.GetPointAtDist(distance);
			var p2 = c.GetPointAtDist(distance2);

			var v = CADGraphicsConverter.FromCADVector(p1.GetVectorTo(p2));
			v = v.Rotate(MyUtilities.Geometry.Vector3d.ZAxis, 90);

			var v2 = v.GetUnitVector();

			var line = tw.CreateEntity<Line>();

			if (color is not null) {
				line.Color = Autodesk.AutoCAD.Colors.Color.FromColor(color.Value);
			}

			// The start is offset leftWidth along the rotated unit vector and the end rightWidth
			// the opposite way.
			line.StartPoint = p1.Add(CADGraphicsConverter.ToCADVector(v2) * leftWidth);
			line.EndPoint = p1.Add(-CADGraphicsConverter.ToCADVector(v2) * rightWidth);

			return line.Id;
		}

		/// <summary>
		/// Draws a 1-wide light coral mark across the curve at distance 0, half on each side.
		/// </summary>
		static void MarkStartPoint (TransactionWrapper tw, Curve c) {
			var width = 1d;
			var color = System.Drawing.Color.LightCoral;
			var curveLength = c.GetDistanceAtParameter(c.EndParam);

			var id = CreateNormalLine(tw, c, curveLength, 0, width / 2, width / 2, color);
		}

		static void MarkNonDrawnPoint (TransactionWrapper tw, Curve c, Point3d curvePoint) {
			var width = 0.6;
			var curveLength = c.GetDistanceAtParameter(c.EndParam);

			var id = CreateNormalLine(tw, c, curveLength, c.GetDistAtPoint(curvePoint), width / 2, width / 2, null);
		}
	}
}
