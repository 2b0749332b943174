using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Create.Settings
{
	/// <summary>
	/// Pipe values the planning dialog edits (DataViewStateManager tells what each change needs).
	/// </summary>
	enum PipeFields
	{
		Diameter,
		MinSlope,
		SegmentLength,
		StartEndSegmentLength,
		SegmentsUsed,
		StepAngle,
		StepAngleUsed,
		Slope,
		MinDelta,
	}

	/// <summary>
	/// The pipe between two shafts: its calculated ends (on the shaft walls, at the pipe's
	/// heights), diameter, slopes as ratios (0.01 = 1 %) and the segment lengths it is laid in.
	/// </summary>
	class PipeData
	{
		public Point3d StartPoint { get; set; }
		public Point3d EndPoint { get; set; }
		public double Diameter { get; set; } = 0.3;
		public double Slope { get; set; } = 0.01;
		public double MinSlope { get; set; } = 0.005;
		public bool SegmentsUsed { get; set; }
		/// <summary> Length of one pipe piece. </summary>
		public double SegmentLength { get; set; } = 2.0;
		/// <summary> Length of the short pieces at both ends of the pipe (joints at the shafts). </summary>
		public double StartEndSegmentLength { get; set; } = 0.5;
		public bool AngleSteppingUsed { get; set; }
		public double StepAngle { get; set; } = 15;

		public double Length2d => StartPoint.GetAs2d().GetDistanceTo(EndPoint.GetAs2d());

		internal PipeData Clone() => (PipeData)MemberwiseClone();
	}
}
