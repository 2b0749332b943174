/*
 * Builds the outline of a traffic island between a main and a secondary axis out of circles and
 * one tangent line, then draws it as arcs and a line on layer 123_Knoten_Inseln in model space and
 * optionally hatches it. CreateIsland reads the lane widths from RoadWidthDialog and runs the
 * numbered steps 1 to 8 in order. Each step stores a CircleInfo or LineInfo in a field that later
 * steps read, so the order cannot change. DrawIsland derives arc angles from the lines between
 * those circle centres, and DrawHatchesEdgeLines adds a rounded edge between the main circle and
 * the tangent line to the shared Hatches set. The mirrored flag flips offset signs and swaps arc
 * start and end through Side, From and To.
 */
namespace Alvolor.Islands
{
	using System.Collections.Generic;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.EditorInput;
	using Autodesk.AutoCAD.Geometry;

	public class BigIslandHighAngle : Island
	{
		/// <summary>
		/// Radius of the main circle; step 1 places its centre this far from the secondary axis, so
		/// the circle touches that axis.
		/// </summary>
		private const double MainCircleRadiusConst = 50.0;
		/// <summary>
		/// Added to the full road width to get the turn circle radius.
		/// </summary>
		private const double CircleLineOffsetConst = 2.5;
		/// <summary>
		/// Radius of the left turn circle; also used in step 4's offsets and as the extra radius in
		/// DrawHatchesEdgeLines.
		/// </summary>
		private const double LeftCircleRadiusConst = 15.0;
		/// <summary>
		/// Divisor in step 4's ratio b = 15 * a / 17.
		/// </summary>
		private const double DistanceFromAtoC = 17.0;
		/// <summary>
		/// Radius of the top and bottom tip circles; the larger circles are shrunk by it so that a
		/// tip circle touches them from inside.
		/// </summary>
		private const double IslandTopRadiusConst = 0.75;
		private const double IslandLenghtConst = 25;
		/// <summary>
		/// Radius of leftBottomCircleArc, which step 6 fits inside the main circle.
		/// </summary>
		private const double secondaryCircleRadiusConst = 30;

		/// <summary>
		/// Static, so every instance shares the widths last read by GetRoadWidth.
		/// </summary>
		private static double bigOffroadTop;
		private static double bigOffroadBot;
		private static double bigRoadTop;
		private static double bigRoadMid;
		private static double bigRoadBot;

		/// <summary>
		/// Sum of all five widths; see CalcTurnCircleRadius.
		/// </summary>
		private double fullRoadWidth;
		private CircleInfo mainCircle;
		private LineInfo lineCircleParOffset;
		private CircleInfo leftTurnCircle;
		private CircleInfo rightTurnCircle;
        private CircleInfo leftBottomCircleArc;
        /// <summary>
        /// Point where the main circle crosses the main axis nearest the crossing of the two axes;
        /// steps 2, 4 and 5 use it as a reference point.
        /// </summary>
        private Point2d pointOfRoadAndAxcisIntersection;
		private double turnCircleRadius;
		private CircleInfo topIslandCircle;
		private CircleInfo botIslandCircle;
		private LineInfo rightBotLine;

		/// <summary>
		/// Set by BigIslandLowAngle: the construction mirrored at the perpendicular to the main axis
		/// (offsets at the secondary axis and the derived lines change sign, each arc runs the other way).
		/// </summary>
		protected bool mirrored;

		public BigIslandHighAngle(Editor e, Database d, LineInfo ml, LineInfo sl)
		: base(e, d, ml, sl)
		{
		}

		public override void CreateIsland()
		{
			// The widths must be read first, because steps 1, 3 and 4 offset lines by them.
			this.GetRoadWidth();
			// Step 1 also sets pointOfRoadAndAxcisIntersection, which steps 2, 4 and 5 need.
			this.CalculateMainCircle_1();
			this.CalculateCircleParallelLine_2();
			this.CalculateRightTurnCircle_3();
			this.CalculateLeftTurnCircle_4();
			this.CalculateTopCircle_5();
			this.CalculateLeftArc_6();   
			this.CalculateBotCircle_7();
			this.CalculateRightBottomLine_8();

			// DrawIsland reads every field set above and adds the bottom tip arc to Hatches, so it
			// must run before DrawHatches calls CalculateAndDraw.
			this.DrawIsland();
			this.DrawHatches();
		}

		private void DrawHatches()
		{
			// Without hatches the edge lines are neither built nor drawn, though DrawIsland has
			// already added its bottom arc to Hatches.
			if (!this.CreateHatches)
			{
				return;
			}

			this.DrawHatchesEdgeLines();
			this.Hatches.CalculateAndDraw();
		}

		private void DrawHatchesEdgeLines()
		{
			// Circle of radius 15.75 around the bottom tip centre; where it crosses the main
			// circle, the hatch edge leaves the main circle.
			CircularArc2d circle1 = new CircularArc2d(botIslandCircle.CenterPoint2D, botIslandCircle.Radius + LeftCircleRadiusConst);
			CircularArc2d circle2 = new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius);
			Point2d[] res = circle1.IntersectWith(circle2);

			Point2d secLineEnd = secondaryLine.EndPoint2D;
			// A point 1000 units from the secondary axis end, back along its direction, used to
			// pick the crossing on that side.
			Point2d segPoint = secLineEnd + (secondaryLine.GetVector2d().GetNormal() * -1000);

			Point2d intersectionPoint = Helper.GetCloserPoint(res, segPoint);

			Line2d tengentLine = rightBotLine.GetLine2d();
			Point2d mainTangentLocation = intersectionPoint;
			// Runs through the chosen point perpendicular to its radius, so this line touches the
			// main circle there; the -1 only flips its direction.
			Line2d mainTangentLine = new Line2d(mainTangentLocation, new LineInfo(Helper.ToPoint3d_Em(intersectionPoint), mainCircle.CenterPoint).GetVector2d().GetPerpendicularVector() * -1);

			// Two non-parallel lines meet once, so index 0 is the corner between the main circle's
			// tangent and rightBotLine.
			Point2d turnCenterPoint = mainTangentLine.IntersectWith(tengentLine)[0];

			double dist = intersectionPoint.GetDistanceTo(turnCenterPoint);
			CircularArc2d turnCircle = new CircularArc2d(turnCenterPoint, dist);

			// A circle around the corner cuts rightBotLine at the two points as far from the
			// corner as intersectionPoint; because tangent lengths are equal, one of them is where
			// a circle fitting both lines touches rightBotLine.
			res = turnCircle.IntersectWith(tengentLine);

			Point2d tangentEnd = rightBotLine.StartPoint2D;
			// Picks the candidate on the side 1000 units from the line's start along its
			// direction.
			Point2d tangentLocation = tangentEnd + (rightBotLine.GetVector2d().GetNormal() * 1000);

			Point2d tangentPoint = Helper.GetCloserPoint(res, tangentLocation);

			Point2d turnTangentLocation = intersectionPoint;
			// Perpendicular to the tangent, so this is the main circle's radius line through
			// intersectionPoint; tangentTan is the normal to rightBotLine at tangentPoint.
			Line2d turnTangentLine = new Line2d(turnTangentLocation, new LineInfo(Helper.ToPoint3d_Em(turnCenterPoint), Helper.ToPoint3d_Em(intersectionPoint)).GetVector2d().GetPerpendicularVector() * -1);
			Point2d tangentTanLocation = tangentPoint;
			Line2d tangentTan = new Line2d(tangentTanLocation, rightBotLine.GetVector2d().GetNormal().GetPerpendicularVector() * -1);

			// Both normals meet at the centre of a fillet circle that touches the main circle at
			// intersectionPoint and rightBotLine at tangentPoint; by symmetry, that centre is
			// equally far from both points.
			Point2d intersectTangentTurnLine = turnTangentLine.IntersectWith(tangentTan)[0];
			double rad = intersectTangentTurnLine.GetDistanceTo(intersectionPoint);
			CircularArc2d circTangentTurnCircle = new CircularArc2d(intersectTangentTurnLine, rad);

			// A fillet touching the main circle meets it once; otherwise the point nearer the
			// secondary axis start is kept.
			res = TwoCircleIntersection(circle2, circTangentTurnCircle);

			Point2d turnCirkeTangentIntersection;
			if (res.Length == 1)
			{
				turnCirkeTangentIntersection = res[0];
			}
			else
			{
				turnCirkeTangentIntersection = Helper.GetCloserPoint(res, secondaryLine.StartPoint2D);
			}

			double Angle1 = new LineInfo(Helper.ToPoint3d_Em(turnCirkeTangentIntersection), Helper.ToPoint3d_Em(circTangentTurnCircle.Center)).GetVector2d().Angle;
			double Angle2 = new LineInfo(Helper.ToPoint3d_Em(tangentPoint), Helper.ToPoint3d_Em(circTangentTurnCircle.Center)).GetVector2d().Angle;

			// The fillet arc runs from tangentPoint to its contact with the main circle; it is
			// both added to the hatch boundary and drawn.
			this.Hatches.AddElement(new CircularArc2d(circTangentTurnCircle.Center, circTangentTurnCircle.Radius, this.From(Angle2, Angle1), this.To(Angle2, Angle1), Vector2d.XAxis, false));
			Helper.DrawArc(Helper.ToPoint3d_Em(circTangentTurnCircle.Center), circTangentTurnCircle.Radius, this.From(Angle2, Angle1), this.To(Angle2, Angle1));

			// Straight piece of the boundary along rightBotLine up to the fillet.
			this.Hatches.AddElement(new LineSegment2d(rightBotLine.EndPoint2D, tangentPoint));

			// Only the first crossing of each pair is used: leftBottomCircleArc with the main
			// circle, and leftBottomCircleArc with the bottom tip circle.
			Point2d bigCircle = circle2.IntersectWith(new CircularArc2d(leftBottomCircleArc.CenterPoint2D, leftBottomCircleArc.Radius))[0];
			Point2d smallCircle = new CircularArc2d(leftBottomCircleArc.CenterPoint2D, leftBottomCircleArc.Radius).IntersectWith(new CircularArc2d(botIslandCircle.CenterPoint2D, botIslandCircle.Radius))[0];

			double AngleStart = new LineInfo(Helper.ToPoint3d_Em(smallCircle), leftBottomCircleArc.CenterPoint).GetVector2d().Angle;
			double AngleEnd = new LineInfo(Helper.ToPoint3d_Em(bigCircle), leftBottomCircleArc.CenterPoint).GetVector2d().Angle;

			// The leftBottomCircleArc piece between the bottom tip and the main circle goes to the
			// hatch boundary only and is not drawn.
			this.Hatches.AddElement(new CircularArc2d(leftBottomCircleArc.CenterPoint2D, leftBottomCircleArc.Radius, this.From(AngleEnd, AngleStart), this.To(AngleEnd, AngleStart), Vector2d.XAxis, false));

			double AngleMainStart = new LineInfo(Helper.ToPoint3d_Em(turnCirkeTangentIntersection), mainCircle.CenterPoint).GetVector2d().Angle;
			double AngleMainEnd = new LineInfo(Helper.ToPoint3d_Em(bigCircle), mainCircle.CenterPoint).GetVector2d().Angle;

			// The main circle arc closes the boundary between the fillet and leftBottomCircleArc.
			this.Hatches.AddElement(new CircularArc2d(mainCircle.CenterPoint2D, mainCircle.Radius, this.From(AngleMainEnd, AngleMainStart), this.To(AngleMainEnd, AngleMainStart), Vector2d.XAxis, false));
			Helper.DrawArc(mainCircle.CenterPoint, mainCircle.Radius, this.From(AngleMainEnd, AngleMainStart), this.To(AngleMainEnd, AngleMainStart));
		}

		/// <summary>The start of an arc given from startAngle to endAngle; mirrored, the arc runs from endAngle.</summary>
		private double From(double startAngle, double endAngle)
		{
			return this.mirrored ? endAngle : startAngle;
		}

		/// <summary>
		/// Counterpart of From. AutoCAD arcs run counterclockwise from start to end angle, so
		/// swapping both ends reverses which side of the circle is drawn when mirrored.
		/// </summary>
		private double To(double startAngle, double endAngle)
		{
			return this.mirrored ? startAngle : endAngle;
		}

		/// <summary>The sign of the offsets at the secondary axis and the lines derived from it.</summary>
		private double Side()
		{
			return this.mirrored ? -1 : 1;
		}

		private Point2d[] TwoCircleIntersection(CircularArc2d firstCircle, CircularArc2d secondCircle)
		{
			Point2d[] res = firstCircle.IntersectWith(secondCircle);

			// When the circles do not cross, null comes back and is passed on unchanged.
			if (res == null)
			{
				return res;
			}

			// IntersectWith here can return a second point of (0,0) when the circles meet only
			// once; that slot is dropped so callers can test Length == 1. A genuine second
			// intersection at the exact origin would be dropped as well.
			// This host returns a single point as an array of one.
			if (res.Length > 1 && res[1].X == 0 && res[1].Y == 0)
			{
				Point2d temp = res[0];
				res = new Point2d[1];
				res[0] = temp;
			}

			return res;
		}

		private void GetRoadWidth()
		{
			bigOffroadTop = RoadWidthDialog.BigOffroadTop;
			bigOffroadBot = RoadWidthDialog.BigOffroadBot;
			bigRoadTop = RoadWidthDialog.BigRoadTop;
			bigRoadMid = RoadWidthDialog.BigRoadMid;
			bigRoadBot = RoadWidthDialog.BigRoadBot;
			// Example: widths 1.5, 1.5, 3, 3.5 and 3 give a full road width of 12.5 and a turn
			// radius of 15.
			this.fullRoadWidth = bigOffroadBot + bigOffroadTop + bigRoadBot + bigRoadMid + bigRoadTop;
		}

		private double CalcTurnCircleRadius()
		{
			return this.fullRoadWidth + CircleLineOffsetConst;
		}

		/// <summary>
		/// Needs mainCircle from step 1.
		/// </summary>
		private void GetInterPoint()
		{
			Line2d line1 = new Line2d(this.mainLine.StartPoint2D, this.mainLine.EndPoint2D);
			Line2d line2 = new Line2d(this.secondaryLine.StartPoint2D, this.secondaryLine.EndPoint2D);
			Point2d[] res = line1.IntersectWith(line2);

			// The axes as infinite lines meet once unless parallel; that crossing only serves to
			// choose between the main circle's two hits on the main axis.
			Point2d locNear = res[0];

			CircularArc2d circle = new CircularArc2d(this.mainCircle.CenterPoint2D, this.mainCircle.Radius);

			// The main circle's centre lies bigRoadBot off the main axis, so the circle cuts the
			// axis while that width is below 50.
			res = circle.IntersectWith(line1);

			this.pointOfRoadAndAxcisIntersection = Helper.GetCloserPoint(res, locNear);
		}

		public void CalculateMainCircle_1()
		{
			Line2d roadLine = this.mainLine.GetOffsetLine2d(bigRoadBot);
			// The centre sits on the main axis offset by bigRoadBot and 50 units off the secondary
			// axis on the side given by Side, so the radius-50 circle touches the secondary axis.
			Line2d offSetLine = this.secondaryLine.GetOffsetLine2d(-MainCircleRadiusConst * this.Side());

			Point2d[] res = roadLine.IntersectWith(offSetLine);

			this.mainCircle = new CircleInfo(Helper.ToPoint3d_Em(res[0]), MainCircleRadiusConst);

			this.GetInterPoint();
		}

		public void CalculateCircleParallelLine_2()
		{
			// The guide line starts 2.5 back (mirrored: forward) along the main line from the axis
			// point and runs 20 units perpendicular to it.
			Vector2d vec1 = this.mainLine.GetVector2d();
			vec1 = vec1.GetNormal();
			vec1 = vec1.GetPerpendicularVector();
			vec1 *= 20;

			Point2d loc1 = this.pointOfRoadAndAxcisIntersection + vec1;

			Vector2d vec2 = this.mainLine.GetVector2d();
			vec2 = vec2.GetNormal();
			vec2 *= -2.5 * this.Side();

			Point2d loc2 = this.pointOfRoadAndAxcisIntersection + vec2;

			// The far point gets the same shift, which keeps the guide perpendicular to the main
			// axis.
			loc1 = loc1 + vec2;

			this.lineCircleParOffset = new LineInfo(Helper.ToPoint3d_Em(loc2), Helper.ToPoint3d_Em(loc1));
		}

		private void CalculateRightTurnCircle_3()
		{
			this.turnCircleRadius = this.CalcTurnCircleRadius();

			// The centre lies turnCircleRadius from both the main axis and the guide line, so the
			// circle touches both.
			Line2d mainLineOffset = this.mainLine.GetOffsetLine2d(this.turnCircleRadius);
			Line2d circleLineOffset = this.lineCircleParOffset.GetOffsetLine2d(-this.turnCircleRadius * this.Side());
			Point2d[] intersections = mainLineOffset.IntersectWith(circleLineOffset);

			this.rightTurnCircle = new CircleInfo(Helper.ToPoint3d_Em(intersections[0]), this.turnCircleRadius);
		}

		private void CalculateLeftTurnCircle_4()
		{
			// Example with bigRoadMid 3.5 and bigRoadBot 3: a = 8.5, b = 15 * 8.5 / 17 = 7.5, c =
			// -3.5 + 15 - 7.5 = 4.
			double a = LeftCircleRadiusConst - bigRoadMid - bigRoadBot;
			double b = LeftCircleRadiusConst * a / DistanceFromAtoC;
			double c = (-bigRoadMid) + LeftCircleRadiusConst - b;

			CircularArc2d bigCircle = new CircularArc2d(this.rightTurnCircle.CenterPoint2D, this.rightTurnCircle.Radius);

			Line2d cOffSet = this.mainLine.GetOffsetLine2d(c);
			Point2d[] res = bigCircle.IntersectWith(cOffSet);
			// locC is where the right turn circle crosses the main axis offset by c; the crossing
			// nearer the axis point is kept.
			Point2d locC = Helper.GetCloserPoint(res, this.pointOfRoadAndAxcisIntersection);

			// Offset 15 - bigRoadMid (11.5 in the example); a centre on it lies 15 from the line
			// offset by -bigRoadMid, so the left turn circle touches that line.
			Line2d axcisOffSet = this.mainLine.GetOffsetLine2d(((-bigRoadMid) + LeftCircleRadiusConst));

			CircularArc2d arcC = new CircularArc2d(locC, LeftCircleRadiusConst);

			res = arcC.IntersectWith(axcisOffSet);

			// The centre is also 15 from locC, so the left turn circle passes through locC on the
			// right turn circle.
			Point2d locLeft = Helper.GetCloserPoint(res, this.pointOfRoadAndAxcisIntersection);
			this.leftTurnCircle = new CircleInfo(Helper.ToPoint3d_Em(locLeft), LeftCircleRadiusConst);
		}

		private void CalculateTopCircle_5()
		{
			CircularArc2d leftSmallCircle = new CircularArc2d(this.leftTurnCircle.CenterPoint2D, this.leftTurnCircle.Radius - (IslandTopRadiusConst * 1));
			CircularArc2d rightSmallCircle = new CircularArc2d(this.rightTurnCircle.CenterPoint2D, this.rightTurnCircle.Radius - (IslandTopRadiusConst * 1));

			// A point at radius minus 0.75 from both turn centres is the centre of a 0.75 circle
			// that touches each of them from inside.
			Point2d[] res = leftSmallCircle.IntersectWith(rightSmallCircle);

			Point2d loc = Helper.GetCloserPoint(res, this.pointOfRoadAndAxcisIntersection);
			this.topIslandCircle = new CircleInfo(Helper.ToPoint3d_Em(loc), IslandTopRadiusConst);
		}

		private void CalculateLeftArc_6()
		{
			CircularArc2d bigRadius = new CircularArc2d(this.mainCircle.CenterPoint2D, this.mainCircle.Radius - secondaryCircleRadiusConst);
            // A centre 20 from the main centre and 30 minus the turn radius from the right turn
            // centre gives a radius-30 circle inside the main circle that encloses and touches the
            // right turn circle. This radius stays positive only while the turn radius is below
            // 30, that is, a full road width below 27.5.
            CircularArc2d smallRadius = new CircularArc2d(this.rightTurnCircle.CenterPoint2D, secondaryCircleRadiusConst - this.rightTurnCircle.Radius);
            Point2d[] res = smallRadius.IntersectWith(bigRadius);
			Point2d segEnd = this.secondaryLine.EndPoint2D;
			Point2d segPoint = segEnd + (this.secondaryLine.GetVector2d().GetNormal() * -1000);

			// Of the two candidates, the one nearer a point 1000 units back along the secondary
			// axis from its end is kept.
			Point2d seg = Helper.GetCloserPoint(res, segPoint);
            this.leftBottomCircleArc = new CircleInfo(Helper.ToPoint3d_Em(seg), secondaryCircleRadiusConst);
        }

 
        private void CalculateBotCircle_7()
		{
			CircularArc2d leftBigRadius = new CircularArc2d(this.leftBottomCircleArc.CenterPoint2D, this.leftBottomCircleArc.Radius - IslandTopRadiusConst);
			// The bottom tip circle touches leftBottomCircleArc from inside, and its centre lies
			// 23.5 from the top tip centre; the crossing nearer a point 30 units back from the
			// secondary axis end is kept.
			CircularArc2d topSmallRadius = new CircularArc2d(this.topIslandCircle.CenterPoint2D, 23.5);
			Point2d[] res = leftBigRadius.IntersectWith(topSmallRadius);

			Vector2d vec = this.secondaryLine.GetVector2d().GetNormal();
			vec *= -30;

			Point2d secEnd = this.secondaryLine.EndPoint2D;
			secEnd += vec;

			Point2d sec = Helper.GetCloserPoint(res, secEnd);
			this.botIslandCircle = new CircleInfo(Helper.ToPoint3d_Em(sec), IslandTopRadiusConst);
		}

		private void CalculateRightBottomLine_8()
		{
			CircularArc3d cir1 = new CircularArc3d(this.leftTurnCircle.CenterPoint, new Vector3d(0, 0, 1), this.leftTurnCircle.Radius);
			CircularArc3d cir2 = new CircularArc3d(this.botIslandCircle.CenterPoint, new Vector3d(0, 0, 1), this.botIslandCircle.Radius);

			// Tangent segments between the bottom tip circle and the left turn circle.
			List<LineSegment3d> res = Helper.GetTangentsToCircle(cir2, cir1);

			// Each candidate is oriented to start near the left turn centre; the one starting
			// nearer the right turn centre becomes rightBotLine.
			this.rightBotLine = GetCloserTangent(res, this.leftTurnCircle.CenterPoint2D, this.rightTurnCircle.CenterPoint2D);
		}

		/// <summary>
		/// Reads only the first two tangents. Each is flipped so its start is the end nearer
		/// sortPoint; the one whose start is nearer selectPoint wins, and a tie returns the second.
		/// </summary>
		internal static LineInfo GetCloserTangent(List<LineSegment3d> tangentList, Point2d sortPoint, Point2d selectPoint)
		{
			LineInfo tangentOne = new LineInfo(tangentList[0].StartPoint, tangentList[0].EndPoint);
			LineInfo tangentTwo = new LineInfo(tangentList[1].StartPoint, tangentList[1].EndPoint);

			if (sortPoint.GetDistanceTo(tangentOne.StartPoint2D) > sortPoint.GetDistanceTo(tangentOne.EndPoint2D))
			{
				tangentOne.SwapPoints();
			}

			if (sortPoint.GetDistanceTo(tangentTwo.StartPoint2D) > sortPoint.GetDistanceTo(tangentTwo.EndPoint2D))
			{
				tangentTwo.SwapPoints();
			}

			return selectPoint.GetDistanceTo(tangentOne.StartPoint2D) < selectPoint.GetDistanceTo(tangentTwo.StartPoint2D) ? tangentOne : tangentTwo;

		}

		public void DrawIsland()
		{
			// The top tip circle touches each turn circle from inside, so each contact lies in the
			// same direction from both centres; start1 therefore ends the left arc and end1 starts
			// the right arc.
			LineInfo info1 = new LineInfo(this.topIslandCircle.CenterPoint, this.leftTurnCircle.CenterPoint);
			double start1 = info1.GetVector2d().Angle;

			info1 = new LineInfo(this.topIslandCircle.CenterPoint, this.rightTurnCircle.CenterPoint);
			double end1 = info1.GetVector2d().Angle;

			this.DrawTopArc(this.From(start1, end1), this.To(start1, end1));

			// start2, measured against the left turn centre like start1, marks where rightBotLine
			// leaves the left turn circle.
			info1 = new LineInfo(this.rightBotLine.StartPoint, this.leftTurnCircle.CenterPoint);
			double start2 = info1.GetVector2d().Angle;

			// The right turn circle likewise touches leftBottomCircleArc from inside, so end3 ends
			// the right arc and starts the leftBottomCircleArc arc.
			info1 = new LineInfo(this.rightTurnCircle.CenterPoint, leftBottomCircleArc.CenterPoint);

			double end3 = info1.GetVector2d().Angle;

			this.DrawLeftAndRightArc(this.From(end1, end3), this.To(end1, end3), this.From(start2, start1), this.To(start2, start1));

			Vector2d vec1 = this.rightBotLine.GetVector2d();
			vec1 = vec1.GetNormal();
			vec1 = vec1.GetPerpendicularVector();
			vec1 *= -1;

			// A line from the bottom tip centre perpendicular to rightBotLine meets it at the
			// circle's touch point, botArcStart.
			Line2d botIslandCenter = new Line2d(this.botIslandCircle.CenterPoint2D, vec1);
			Line2d botIslandTang = new Line2d(this.rightBotLine.StartPoint2D, this.rightBotLine.EndPoint2D);

			Point2d[] result = botIslandCenter.IntersectWith(botIslandTang);

			Point2d botArcStart = result[0];

			info1 = new LineInfo(this.botIslandCircle.CenterPoint, leftBottomCircleArc.CenterPoint);
			Vector2d v = info1.GetVector2d();
			double end4 = v.Angle;

			// The straight edge runs from the left turn circle to that touch point; end4 is shared
			// by leftBottomCircleArc and the bottom tip arc, because one touches the other from
			// inside.
			this.DrawLineAndArc(this.rightBotLine.StartPoint, Helper.ToPoint3d_Em(botArcStart), this.From(end3, end4), this.To(end3, end4));

			info1 = new LineInfo(Helper.ToPoint3d_Em(botArcStart), this.botIslandCircle.CenterPoint);

			double end5 = info1.GetVector2d().Angle;
			this.DrawBotArc(this.From(end4, end5), this.To(end4, end5));
			// This bottom tip arc goes to Hatches whether or not hatches are enabled.
			this.Hatches.AddElement(new CircularArc2d(this.botIslandCircle.CenterPoint2D, this.botIslandCircle.Radius, this.From(end4, end5), this.To(end4, end5), Vector2d.XAxis, false));
		}

		private void DrawTopArc(double startAngle, double endAngle)
		{
			// Each draw method opens and commits its own transaction on model space, so entities
			// from earlier calls stay in the drawing if a later call fails.
			using (Transaction trans = this.database.TransactionManager.StartTransaction())
			{
				BlockTable blocktable = trans.GetObject(this.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord blockTableRecord =
					trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				Arc arc = new Arc(this.topIslandCircle.CenterPoint, this.topIslandCircle.Radius, startAngle, endAngle);
				blockTableRecord.AppendEntity(arc);
				trans.AddNewlyCreatedDBObject(arc, true);
				arc.Layer = "123_Knoten_Inseln";

				trans.Commit();
			}
		}

		private void DrawLeftAndRightArc(double startAngleLeft, double endAngleLeft, double startAngleRight, double endAngleRight)
		{
			using (Transaction trans = this.database.TransactionManager.StartTransaction())
			{
				BlockTable blocktable = trans.GetObject(this.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord blockTableRecord =
					trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				// The first angle pair goes to the right turn circle and the second to the left
				// one.
				Arc bigRight = new Arc(this.rightTurnCircle.CenterPoint, this.rightTurnCircle.Radius, startAngleLeft, endAngleLeft);
				Arc bigLeft = new Arc(this.leftTurnCircle.CenterPoint, this.leftTurnCircle.Radius, startAngleRight, endAngleRight);
				blockTableRecord.AppendEntity(bigRight);
				trans.AddNewlyCreatedDBObject(bigRight, true);
				blockTableRecord.AppendEntity(bigLeft);
				trans.AddNewlyCreatedDBObject(bigLeft, true);

				bigRight.Layer = "123_Knoten_Inseln";
				bigLeft.Layer = "123_Knoten_Inseln";

				trans.Commit();
			}
		}

		private void DrawLineAndArc(Point3d leftStart, Point3d leftEnd, double startAngleRight, double endAngleRight)
		{
			using (Transaction trans = this.database.TransactionManager.StartTransaction())
			{
				BlockTable blocktable = trans.GetObject(this.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord blockTableRecord =
					trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				Line line = new Line(leftStart, leftEnd);
				// The arc lies on leftBottomCircleArc, taken from the field rather than from a
				// parameter.
				Arc arc = new Arc(leftBottomCircleArc.CenterPoint, leftBottomCircleArc.Radius, startAngleRight, endAngleRight);
				blockTableRecord.AppendEntity(line);
				trans.AddNewlyCreatedDBObject(line, true);
				blockTableRecord.AppendEntity(arc);
				trans.AddNewlyCreatedDBObject(arc, true);

				line.Layer = "123_Knoten_Inseln";
				arc.Layer = "123_Knoten_Inseln";

				trans.Commit();
			}
		}

		private void DrawBotArc(double startAngle, double endAngle)
		{
			using (Transaction trans = this.database.TransactionManager.StartTransaction())
			{
				BlockTable blocktable = trans.GetObject(this.database.BlockTableId, OpenMode.ForRead) as BlockTable;
				BlockTableRecord blockTableRecord =
					trans.GetObject(blocktable[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

				Arc arc = new Arc(this.botIslandCircle.CenterPoint, this.botIslandCircle.Radius, startAngle, endAngle);
				blockTableRecord.AppendEntity(arc);
				trans.AddNewlyCreatedDBObject(arc, true);

				arc.Layer = "123_Knoten_Inseln";

				trans.Commit();
			}
		}
	}
}
