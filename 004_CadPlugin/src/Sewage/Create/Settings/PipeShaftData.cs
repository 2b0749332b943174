using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Create.Settings
{
	/// <summary>
	/// One planned segment: the picked start and end points (shaft centres), the shafts there
	/// (null where the line only bends) and the pipe between them.
	/// </summary>
	interface IPipeShaftData
	{
		Point3d StartPoint { get; }
		Point3d EndPoint { get; }
		IShaftData StartShaft { get; }
		IShaftData EndShaft { get; }
		PipeData Pipe { get; }
		/// <summary> The pipe is laid at least at its minimum slope. </summary>
		bool ApplyMinPipeSlope { get; }
	}

	class PipeShaftData : IPipeShaftData
	{
		public Point3d StartPoint { get; set; }
		public Point3d EndPoint { get; set; }
		public ShaftData StartShaft { get; set; }
		public ShaftData EndShaft { get; set; }
		public PipeData Pipe { get; set; } = new PipeData();
		public bool ApplyMinPipeSlope { get; set; } = true;

		IShaftData IPipeShaftData.StartShaft => StartShaft;
		IShaftData IPipeShaftData.EndShaft => EndShaft;

		internal PipeShaftData Clone()
		{
			var c = (PipeShaftData)MemberwiseClone();
			c.StartShaft = StartShaft?.Clone();
			c.EndShaft = EndShaft?.Clone();
			c.Pipe = Pipe.Clone();
			return c;
		}
	}
}
