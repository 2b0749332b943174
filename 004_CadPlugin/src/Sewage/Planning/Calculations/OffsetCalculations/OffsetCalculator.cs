using CadPlugin.Sewage.Create.Settings;
using CadPlugin.Sewage.Plannings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Planning.Calculations.OffsetCalculations
{
	/// <summary>
	/// The pipe runs between the shaft walls: its ends are offset from the shaft centres by the
	/// shafts' radii along the line between the centres.
	/// </summary>
	abstract class OffsetCalculator : PipeCalculation
	{
		public double StartShaftRadius { get; }
		public double EndShaftRadius { get; }

		protected OffsetCalculator(double startShaftRadius, double endShaftRadius)
		{
			StartShaftRadius = startShaftRadius;
			EndShaftRadius = endShaftRadius;
		}

		/// <summary> Plan points of the pipe's ends on the shaft walls. </summary>
		protected void GetPipeEnds(PipeShaftData data, out Point2d pipeStart, out Point2d pipeEnd)
		{
			var start = data.StartPoint.GetAs2d();
			var end = data.EndPoint.GetAs2d();
			var dir = start.GetVectorTo(end);
			var unit = dir.Length > 0 ? dir.GetUnitVector() : new Vector2d(0, 0);
			pipeStart = start.Add(unit.Multiply(StartShaftRadius));
			pipeEnd = end.Add(unit.Multiply(-EndShaftRadius));
		}

		/// <summary> The slope the pipe is laid at: its own, at least its minimum when that applies. </summary>
		protected static double GetSlope(PipeShaftData data)
		{
			var slope = data.Pipe.Slope;
			if (data.ApplyMinPipeSlope && slope < data.Pipe.MinSlope)
				slope = data.Pipe.MinSlope;
			return slope;
		}

		protected static double GetTerrain(TerrainCalculator terrain, Point3d p) => terrain != null ? terrain.GetHeight(p) : p.Z;
	}

	/// <summary>
	/// Along the flow: the pipe leaves the fixed start shaft at its pipe-out height and falls at
	/// its slope to the end shaft; the end shaft takes the terrain at the picked point, the pipe in
	/// at the pipe's end and lets it out lower by its inner drop. When the end shaft keeps a
	/// minimum depth, the pipe is laid deeper (steeper) to reach it.
	/// </summary>
	class OffsetDownstream : OffsetCalculator
	{
		public OffsetDownstream(double startShaftRadius, double endShaftRadius) : base(startShaftRadius, endShaftRadius) { }

		public override void Calculate(PipeShaftData data, TerrainCalculator terrain)
		{
			GetPipeEnds(data, out var pipeStart, out var pipeEnd);
			var startZ = data.StartShaft != null ? data.StartShaft.PipeOutHeight : data.StartPoint.Z;
			var length = pipeStart.GetDistanceTo(pipeEnd);
			var endZ = startZ - length * GetSlope(data);
			var shaft = data.EndShaft;
			if (shaft != null)
			{
				shaft.Center = data.EndPoint.GetAs2d();
				shaft.TerrainHeight = GetTerrain(terrain, data.EndPoint);
				endZ = shaft.LimitPipeOut(endZ - shaft.InnerDrop) + shaft.InnerDrop;
				shaft.PipeInHeight = endZ;
				shaft.PipeOutHeight = endZ - shaft.InnerDrop;
			}
			data.EndPoint = data.EndPoint.GetAs2d().GetWithHeight(shaft != null ? shaft.TerrainHeight : endZ);
			data.Pipe.StartPoint = pipeStart.GetWithHeight(startZ);
			data.Pipe.EndPoint = pipeEnd.GetWithHeight(endZ);
		}
	}

	/// <summary>
	/// Against the flow: the pipe comes into the fixed end shaft at its pipe-in height and rises
	/// at its slope to the start shaft; the start shaft takes the terrain at the picked point and
	/// lets the pipe out at the pipe's start. When the start shaft keeps a minimum depth, the pipe
	/// is laid lower there (flatter).
	/// </summary>
	class OffsetUpstream : OffsetCalculator
	{
		public OffsetUpstream(double startShaftRadius, double endShaftRadius) : base(startShaftRadius, endShaftRadius) { }

		public override void Calculate(PipeShaftData data, TerrainCalculator terrain)
		{
			GetPipeEnds(data, out var pipeStart, out var pipeEnd);
			var endZ = data.EndShaft != null ? data.EndShaft.PipeInHeight : data.EndPoint.Z;
			var length = pipeStart.GetDistanceTo(pipeEnd);
			var startZ = endZ + length * GetSlope(data);
			var shaft = data.StartShaft;
			if (shaft != null)
			{
				shaft.Center = data.StartPoint.GetAs2d();
				shaft.TerrainHeight = GetTerrain(terrain, data.StartPoint);
				startZ = shaft.LimitPipeOut(startZ);
				shaft.PipeOutHeight = startZ;
				shaft.PipeInHeight = startZ + shaft.InnerDrop;
			}
			data.StartPoint = data.StartPoint.GetAs2d().GetWithHeight(shaft != null ? shaft.TerrainHeight : startZ);
			data.Pipe.StartPoint = pipeStart.GetWithHeight(startZ);
			data.Pipe.EndPoint = pipeEnd.GetWithHeight(endZ);
		}
	}
}
