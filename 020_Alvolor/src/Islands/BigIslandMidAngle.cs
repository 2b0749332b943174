namespace Alvolor.Islands
{
	using System;
	using Autodesk.AutoCAD.DatabaseServices;
	using Autodesk.AutoCAD.EditorInput;
	using Autodesk.AutoCAD.Geometry;

	/// <summary>
	/// Großer Tropfen für einen nahezu rechtwinkligen Knoten (80 bis 120 gon). Die Insel liegt
	/// symmetrisch auf der Nebenachse: eine runde Spitze an der Hauptstraße, zwei Kreisstücke mit
	/// Radius 15, deren breiteste Stelle die mittlere Breite (BigRoadMid) hat, zwei gerade Seiten
	/// und ein runder Abschluss 25 hinter der Spitze. Wahlweise kommt eine Dreiecksinsel in die Ecke
	/// am Anfang der Hauptachse (CreateTriangleIsland 1: Kantenlänge berechnet, 2: fest).
	/// </summary>
	public class BigIslandMidAngle : Island
	{
		private const double CircleLineOffsetConst = 2.5;
		private const double SideCircleRadiusConst = 15.0;
		private const double IslandTopRadiusConst = 0.75;
		private const double IslandLenghtConst = 25;

		/// <summary>
		/// 0: no triangle island, 1: its edge length is calculated from the road widths, 2: its
		/// edge length is FixedValueTriangle.
		/// </summary>
		public int CreateTriangleIsland = 0;
		public double FixedValueTriangle = 0.0;

		private double bigOffroadTop;
		private double bigOffroadBot;
		private double bigRoadTop;
		private double bigRoadMid;
		private double bigRoadBot;

		private double fullRoadWidth;
		private CircleInfo topIslandCircle;
		private CircleInfo leftSideCircle;
		private CircleInfo rightSideCircle;
		private CircleInfo botIslandCircle;
		private LineInfo leftLine;
		private LineInfo rightLine;
		private Point2d[] triangle;

		public BigIslandMidAngle(Editor e, Database d, LineInfo ml, LineInfo sl)
		: base(e, d, ml, sl)
		{
		}

		public override void CreateIsland()
		{
			// The steps must run in this order: each one reads circles or lines set by the steps
			// before it.
			this.GetRoadWidth();
			this.CalculateTopCircle_1();
			this.CalculateSideCircles_2();
			this.CalculateBotCircle_3();
			this.CalculateSideLines_4();
			this.CalculateTriangle_5();

			this.DrawIsland();
			this.DrawTriangle();
			this.DrawHatches();
		}

		private void GetRoadWidth()
		{
			this.bigOffroadTop = RoadWidthDialog.BigOffroadTop;
			this.bigOffroadBot = RoadWidthDialog.BigOffroadBot;
			this.bigRoadTop = RoadWidthDialog.BigRoadTop;
			this.bigRoadMid = RoadWidthDialog.BigRoadMid;
			this.bigRoadBot = RoadWidthDialog.BigRoadBot;
			this.fullRoadWidth = this.bigOffroadBot + this.bigOffroadTop + this.bigRoadBot + this.bigRoadMid + this.bigRoadTop;
		}

		/// <summary>
		/// The tip lies on the secondary axis, 2.5 beyond the lane next to the main axis.
		/// </summary>
		public void CalculateTopCircle_1()
		{
			Line2d axis = this.secondaryLine.GetLine2d();
			Line2d roadLine = this.mainLine.GetOffsetLine2d(this.bigRoadBot + CircleLineOffsetConst);
			Point2d[] res = axis.IntersectWith(roadLine);

			this.topIslandCircle = new CircleInfo(Helper.ToPoint3d_Em(res[0]), IslandTopRadiusConst);
		}

		/// <summary>
		/// A side circle whose centre lies 15 − BigRoadMid / 2 off the axis reaches BigRoadMid / 2
		/// across it, so the two circles make an island as wide as the middle strip. Both hold the
		/// tip circle from the inside: their centres lie 15 − 0.75 from the tip centre, on the side
		/// away from the main road.
		/// </summary>
		public void CalculateSideCircles_2()
		{
			double offset = SideCircleRadiusConst - (this.bigRoadMid / 2);
			CircularArc2d tipCircle = new CircularArc2d(this.topIslandCircle.CenterPoint2D, SideCircleRadiusConst - IslandTopRadiusConst);

			Point2d[] res = tipCircle.IntersectWith(this.secondaryLine.GetOffsetLine2d(offset));
			Point2d locLeft = Helper.GetCloserPoint(res, this.secondaryLine.EndPoint2D);

			res = tipCircle.IntersectWith(this.secondaryLine.GetOffsetLine2d(-offset));
			Point2d locRight = Helper.GetCloserPoint(res, this.secondaryLine.EndPoint2D);

			this.leftSideCircle = new CircleInfo(Helper.ToPoint3d_Em(locLeft), SideCircleRadiusConst);
			this.rightSideCircle = new CircleInfo(Helper.ToPoint3d_Em(locRight), SideCircleRadiusConst);
		}

		private void CalculateBotCircle_3()
		{
			// The secondary line points towards the crossing, so its negative runs away from it.
			Vector2d away = this.secondaryLine.GetVector2d().GetNormal() * -1;
			Point2d loc = this.topIslandCircle.CenterPoint2D + (away * IslandLenghtConst);

			this.botIslandCircle = new CircleInfo(Helper.ToPoint3d_Em(loc), IslandTopRadiusConst);
		}

		/// <summary>
		/// Near the tip the island lies inside both side circles, so the side that goes on from the
		/// left circle is its tangent on the right circle's side, and the other way round.
		/// </summary>
		private void CalculateSideLines_4()
		{
			CircularArc3d bot = new CircularArc3d(this.botIslandCircle.CenterPoint, new Vector3d(0, 0, 1), this.botIslandCircle.Radius);
			CircularArc3d left = new CircularArc3d(this.leftSideCircle.CenterPoint, new Vector3d(0, 0, 1), this.leftSideCircle.Radius);
			CircularArc3d right = new CircularArc3d(this.rightSideCircle.CenterPoint, new Vector3d(0, 0, 1), this.rightSideCircle.Radius);

			this.leftLine = BigIslandHighAngle.GetCloserTangent(Helper.GetTangentsToCircle(bot, left), this.leftSideCircle.CenterPoint2D, this.rightSideCircle.CenterPoint2D);
			this.rightLine = BigIslandHighAngle.GetCloserTangent(Helper.GetTangentsToCircle(bot, right), this.rightSideCircle.CenterPoint2D, this.leftSideCircle.CenterPoint2D);
		}

		/// <summary>
		/// The triangle island sits in the corner at the start of the main line, 2.5 off the edges
		/// of both roads; its two edges run along the roads, the third cuts the corner.
		/// </summary>
		private void CalculateTriangle_5()
		{
			if (this.CreateTriangleIsland != 1 && this.CreateTriangleIsland != 2)
			{
				return;
			}

			// Calculated: as long as the turn circle radius of the big islands (full width + 2.5).
			double edge = this.CreateTriangleIsland == 2 ? this.FixedValueTriangle : this.fullRoadWidth + CircleLineOffsetConst;

			Line2d mainEdge = this.mainLine.GetOffsetLine2d(this.bigRoadBot + this.bigOffroadBot + CircleLineOffsetConst);
			Line2d secondaryEdge = this.secondaryLine.GetOffsetLine2d((this.bigRoadMid / 2) + this.bigRoadTop + this.bigOffroadTop + CircleLineOffsetConst);
			Point2d corner = mainEdge.IntersectWith(secondaryEdge)[0];

			Vector2d alongMain = this.mainLine.GetVector2d().GetNormal();
			Vector2d away = this.secondaryLine.GetVector2d().GetNormal() * -1;

			this.triangle = new Point2d[] { corner, corner + (alongMain * edge), corner + (away * edge) };
		}

		public void DrawIsland()
		{
			double topLeft = new LineInfo(this.topIslandCircle.CenterPoint, this.leftSideCircle.CenterPoint).GetVector2d().Angle;
			double topRight = new LineInfo(this.topIslandCircle.CenterPoint, this.rightSideCircle.CenterPoint).GetVector2d().Angle;
			double sideLeft = new LineInfo(this.leftLine.StartPoint, this.leftSideCircle.CenterPoint).GetVector2d().Angle;
			double sideRight = new LineInfo(this.rightLine.StartPoint, this.rightSideCircle.CenterPoint).GetVector2d().Angle;
			double botLeft = new LineInfo(this.leftLine.EndPoint, this.botIslandCircle.CenterPoint).GetVector2d().Angle;
			double botRight = new LineInfo(this.rightLine.EndPoint, this.botIslandCircle.CenterPoint).GetVector2d().Angle;

			this.DrawArc(this.topIslandCircle, topLeft, topRight);
			this.DrawArc(this.leftSideCircle, sideLeft, topLeft);
			this.DrawArc(this.rightSideCircle, topRight, sideRight);
			this.DrawArc(this.botIslandCircle, botLeft, botRight);
			Helper.DrawLine(this.leftLine.StartPoint, this.leftLine.EndPoint);
			Helper.DrawLine(this.rightLine.StartPoint, this.rightLine.EndPoint);
		}

		private void DrawTriangle()
		{
			if (this.triangle == null)
			{
				return;
			}

			for (int i = 0; i < this.triangle.Length; i++)
			{
				Helper.DrawLine(Helper.ToPoint3d_Em(this.triangle[i]), Helper.ToPoint3d_Em(this.triangle[(i + 1) % this.triangle.Length]));
			}
		}

		/// <summary>
		/// The whole outline of the island is the boundary of the hatching.
		/// </summary>
		private void DrawHatches()
		{
			if (!this.CreateHatches)
			{
				return;
			}

			this.Hatches.AddElement(this.GetArc(this.topIslandCircle, new LineInfo(this.topIslandCircle.CenterPoint, this.leftSideCircle.CenterPoint).GetVector2d().Angle, new LineInfo(this.topIslandCircle.CenterPoint, this.rightSideCircle.CenterPoint).GetVector2d().Angle));
			this.Hatches.AddElement(this.GetArc(this.leftSideCircle, new LineInfo(this.leftLine.StartPoint, this.leftSideCircle.CenterPoint).GetVector2d().Angle, new LineInfo(this.topIslandCircle.CenterPoint, this.leftSideCircle.CenterPoint).GetVector2d().Angle));
			this.Hatches.AddElement(this.GetArc(this.rightSideCircle, new LineInfo(this.topIslandCircle.CenterPoint, this.rightSideCircle.CenterPoint).GetVector2d().Angle, new LineInfo(this.rightLine.StartPoint, this.rightSideCircle.CenterPoint).GetVector2d().Angle));
			this.Hatches.AddElement(this.GetArc(this.botIslandCircle, new LineInfo(this.leftLine.EndPoint, this.botIslandCircle.CenterPoint).GetVector2d().Angle, new LineInfo(this.rightLine.EndPoint, this.botIslandCircle.CenterPoint).GetVector2d().Angle));
			this.Hatches.AddElement(new LineSegment2d(this.leftLine.StartPoint2D, this.leftLine.EndPoint2D));
			this.Hatches.AddElement(new LineSegment2d(this.rightLine.StartPoint2D, this.rightLine.EndPoint2D));
			this.Hatches.CalculateAndDraw();
		}

		/// <summary>
		/// The arc between two angles the short way round: arcs run counter-clockwise, so for a
		/// sweep over half a turn the angles are swapped.
		/// </summary>
		private CircularArc2d GetArc(CircleInfo circle, double startAngle, double endAngle)
		{
			if (Helper.NormalizeAngleRad(endAngle - startAngle) > Math.PI)
			{
				double temp = startAngle;
				startAngle = endAngle;
				endAngle = temp;
			}

			return new CircularArc2d(circle.CenterPoint2D, circle.Radius, Helper.NormalizeAngleRad(startAngle), Helper.NormalizeAngleRad(endAngle), Vector2d.XAxis, false);
		}

		private void DrawArc(CircleInfo circle, double startAngle, double endAngle)
		{
			CircularArc2d arc2d = this.GetArc(circle, startAngle, endAngle);
			Helper.DrawArc(circle.CenterPoint, circle.Radius, arc2d.StartAngle, arc2d.EndAngle);
		}
	}
}
