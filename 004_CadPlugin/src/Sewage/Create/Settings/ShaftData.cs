using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Create.Settings
{
	/// <summary>
	/// Shaft values the planning dialog edits (DataViewStateManager tells what each change needs).
	/// </summary>
	enum ShaftFields
	{
		Diameter,
		InnerSlope,
		Cover,
		CoverTerrainDelta,
		Terrain,
		TerrainPipeOutDelta,
		PipeOut,
		PipeOutBottomDelta,
		Bottom,
	}

	/// <summary>
	/// A shaft of the planned line: centre, size and its heights (terrain, cover, where the pipe
	/// comes in and goes out, bottom).
	/// </summary>
	interface IShaftData
	{
		Point2d Center { get; }
		double Diameter { get; }
		double Radius { get; }
		double TerrainHeight { get; }
		double CoverHeight { get; }
		double PipeInHeight { get; }
		double PipeOutHeight { get; }
		double BottomHeight { get; }
		Point3d CenterPipeInPoint { get; }
		Point3d CenterPipeOutPoint { get; }
	}

	/// <summary>
	/// Cover and bottom follow terrain and pipe-out by their deltas; the pipe leaves the shaft
	/// lower than it comes in by the inner slope over the shaft's diameter. With
	/// MinPipeOutDeltaUsed the pipe leaves at least MinPipeOutDelta below the terrain.
	/// </summary>
	class ShaftData : IShaftData
	{
		public Point2d Center { get; set; }
		public double Diameter { get; set; } = 1.0;
		public double Radius => Diameter / 2.0;
		/// <summary> Drop inside the shaft per unit of its diameter (ratio, 0.01 = 1 %). </summary>
		public double InnerSlope { get; set; }
		public double TerrainHeight { get; set; }
		public double CoverTerrainDelta { get; set; }
		public double CoverHeight => TerrainHeight - CoverTerrainDelta;
		/// <summary> Depth of the outgoing pipe below the terrain, for a shaft whose heights are not calculated. </summary>
		public double TerrainPipeOutDelta { get; set; } = 1.5;
		public double PipeInHeight { get; set; }
		public double PipeOutHeight { get; set; }
		public double PipeOutBottomDelta { get; set; }
		public double BottomHeight => PipeOutHeight - PipeOutBottomDelta;
		public bool MinPipeOutDeltaUsed { get; set; }
		public double MinPipeOutDelta { get; set; } = 1.5;
		public Point3d CenterPipeInPoint => Center.GetWithHeight(PipeInHeight);
		public Point3d CenterPipeOutPoint => Center.GetWithHeight(PipeOutHeight);

		/// <summary> Drop from pipe in to pipe out. </summary>
		internal double InnerDrop => Diameter * InnerSlope;

		/// <summary>
		/// The pipe-out height the shaft allows: at most MinPipeOutDelta below terrain when used.
		/// </summary>
		internal double LimitPipeOut(double pipeOut)
		{
			if (MinPipeOutDeltaUsed && pipeOut > TerrainHeight - MinPipeOutDelta)
				return TerrainHeight - MinPipeOutDelta;
			return pipeOut;
		}

		/// <summary> A new shaft with this shaft's sizes and deltas (not its place or heights). </summary>
		internal ShaftData CreateNext()
		{
			return new ShaftData()
			{
				Diameter = Diameter,
				InnerSlope = InnerSlope,
				CoverTerrainDelta = CoverTerrainDelta,
				TerrainPipeOutDelta = TerrainPipeOutDelta,
				PipeOutBottomDelta = PipeOutBottomDelta,
				MinPipeOutDeltaUsed = MinPipeOutDeltaUsed,
				MinPipeOutDelta = MinPipeOutDelta,
			};
		}

		internal ShaftData Clone() => (ShaftData)MemberwiseClone();
	}
}
