using CadPlugin.Sewage.Create.Settings;
using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Plannings
{
	/// <summary>
	/// Works out a segment from its two picked points: where the pipe meets the shafts and the
	/// heights of the pipe and of the picked shaft.
	/// </summary>
	abstract class PipeCalculation
	{
		public abstract void Calculate(PipeShaftData data, TerrainCalculator terrain);
	}

	/// <summary>
	/// Terrain height at a point of the plan.
	/// </summary>
	abstract class TerrainCalculator
	{
		public abstract double GetHeight(Point3d point);
		public abstract double GetHeight(Point2d point);
	}
}
