using System;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.PipeEntitiesJigs
{
	/// <summary>
	/// What the jig works out for the cursor: the point the line goes to (the planning may move
	/// it, e.g. to whole pipe pieces), the pipe's length between the shaft walls and its height
	/// difference at the pipe's slope (negative downstream).
	/// </summary>
	class CalculatedData
	{
		public Point3d Point { get; set; }
		public double Length2d { get; set; }
		public double HeightDifference { get; set; }

		/// <summary> Raised after the cursor moved; handlers may move Point. </summary>
		public event Action<CalculatedData> Changed;

		internal void RaiseChanged() => Changed?.Invoke(this);
	}

	/// <summary>
	/// Works out the jig's data from the fixed end of the segment and the cursor.
	/// </summary>
	abstract class JiggerCalculation
	{
		public CalculatedData Data { get; } = new CalculatedData();
		public Point3d FixedPoint { get; }
		protected double StartShaftRadius { get; }
		protected double EndShaftRadius { get; }
		protected double Slope { get; }
		protected double SegmentLength { get; }

		protected JiggerCalculation(Point3d fixedPoint, double startShaftRadius, double endShaftRadius, double slope, double segmentLength)
		{
			FixedPoint = fixedPoint;
			StartShaftRadius = startShaftRadius;
			EndShaftRadius = endShaftRadius;
			Slope = slope;
			SegmentLength = segmentLength;
			Data.Point = fixedPoint;
		}

		/// <summary> The point the line is drawn to for the cursor. </summary>
		public Point3d Calculate(Point3d cursor)
		{
			var plan = new Vector2d(cursor.X - FixedPoint.X, cursor.Y - FixedPoint.Y).Length;
			Data.Point = cursor;
			Data.Length2d = Math.Max(0, plan - StartShaftRadius - EndShaftRadius);
			Data.HeightDifference = HeightSign * Data.Length2d * Slope;
			Data.RaiseChanged();
			return Data.Point;
		}

		/// <summary> -1 when the pipe falls from the fixed end to the cursor, +1 when it rises. </summary>
		protected abstract double HeightSign { get; }
	}

	/// <summary> Along the flow: from the start shaft the pipe falls to the cursor. </summary>
	class OffsetJiggerDownstream : JiggerCalculation
	{
		public OffsetJiggerDownstream(Point3d startPoint, double startShaftRadius, double endShaftRadius, double slope, double segmentLength)
			: base(startPoint, startShaftRadius, endShaftRadius, slope, segmentLength) { }

		protected override double HeightSign => -1;
	}

	/// <summary> Against the flow: from the end shaft the pipe rises to the cursor. </summary>
	class OffsetJiggerUpstream : JiggerCalculation
	{
		public OffsetJiggerUpstream(Point3d endPoint, double startShaftRadius, double endShaftRadius, double slope, double segmentLength)
			: base(endPoint, startShaftRadius, endShaftRadius, slope, segmentLength) { }

		protected override double HeightSign => 1;
	}
}
