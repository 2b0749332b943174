using System;
using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning.Calculations.SegmentDecoraters
{
	/// <summary>
	/// A pipe laid in pieces: a short piece at each end (StartEndSegmentLength) and whole pieces of
	/// SegmentLength between them. The picked point is moved along the line so that the pipe
	/// between the shaft walls has such a length (the nearest one, at least the two end pieces),
	/// then the calculation it wraps works the segment out.
	/// </summary>
	abstract class SegmentedDecorater : PipeCalculation
	{
		protected PipeCalculation Calculation { get; }
		public double SegmentLength { get; }
		public double StartEndSegmentLength { get; }

		protected SegmentedDecorater(PipeCalculation calculation, double segmentLength, double startEndSegmentLength)
		{
			Calculation = calculation;
			SegmentLength = segmentLength;
			StartEndSegmentLength = startEndSegmentLength;
		}

		/// <summary> Pipe length made of the pieces nearest to the given length. </summary>
		public double GetSegmentedLength(double length)
		{
			var ends = 2 * StartEndSegmentLength;
			if (SegmentLength <= 0)
				return Math.Max(length, ends);
			var count = Math.Max(0, Math.Round((length - ends) / SegmentLength));
			return ends + count * SegmentLength;
		}

		/// <summary> Distance between the shaft centres for a pipe of the segmented length. </summary>
		protected double GetCentresDistance(PipeShaftData data)
		{
			var radii = (data.StartShaft?.Radius ?? 0) + (data.EndShaft?.Radius ?? 0);
			var pipeLength = data.StartPoint.GetAs2d().GetDistanceTo(data.EndPoint.GetAs2d()) - radii;
			return GetSegmentedLength(pipeLength) + radii;
		}

		/// <summary> Unit vector from start to end in plan (zero for coinciding points). </summary>
		protected static Vector2d GetDirection(PipeShaftData data)
		{
			var v = data.StartPoint.GetAs2d().GetVectorTo(data.EndPoint.GetAs2d());
			return v.Length > 0 ? v.GetUnitVector() : new Vector2d(0, 0);
		}
	}

	/// <summary> Along the flow the picked end point moves. </summary>
	class SegmentDownstream : SegmentedDecorater
	{
		public SegmentDownstream(PipeCalculation calculation, double segmentLength, double startEndSegmentLength)
			: base(calculation, segmentLength, startEndSegmentLength) { }

		public override void Calculate(PipeShaftData data, TerrainCalculator terrain)
		{
			var dir = GetDirection(data);
			data.EndPoint = data.StartPoint.GetAs2d().Add(dir.Multiply(GetCentresDistance(data))).GetWithHeight(data.EndPoint.Z);
			Calculation.Calculate(data, terrain);
		}
	}

	/// <summary> Against the flow the picked start point moves. </summary>
	class SegmentUpstream : SegmentedDecorater
	{
		public SegmentUpstream(PipeCalculation calculation, double segmentLength, double startEndSegmentLength)
			: base(calculation, segmentLength, startEndSegmentLength) { }

		public override void Calculate(PipeShaftData data, TerrainCalculator terrain)
		{
			var dir = GetDirection(data);
			data.StartPoint = data.EndPoint.GetAs2d().Add(dir.Multiply(-GetCentresDistance(data))).GetWithHeight(data.StartPoint.Z);
			Calculation.Calculate(data, terrain);
		}
	}
}
