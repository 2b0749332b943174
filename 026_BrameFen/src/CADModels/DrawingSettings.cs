using BrameFen.CADModels.Layouts;
using BrameFen.CADModels.SewageColors;

namespace BrameFen.CADModels
{
	/// <summary>
	/// Describes the settings a drawing was drawn in
	/// </summary>
	public class DrawingSettings : ILayoutSettings
	{
		#region props
		/// <summary>
		/// Defaults describe single-line drawing in the 2D layout.
		/// </summary>
		public bool DrawSingleLine { get; set; } = true;

		public PipeDrawMode PipeDraw { get; set; } = PipeDrawMode.SingleLine;

		/// <summary>
		/// Describes the layout mode used for drawing
		/// </summary>
		public LayoutModes LayoutDraw { get; set; } = LayoutModes.Layout2d;

		/// <summary>
		/// Colors comes from the DI container when the object is constructed.
		/// </summary>
		public IColors Colors { get; set; } = DI.Get<IColors>();

		#endregion

		#region ILayoutSettings

		/// <summary>
		/// Overwrites properties of DrawingSettings with input.
		/// </summary>
		/// <param name="newSettings">Input DrawingSettings</param>
		public void AssignFrom (DrawingSettings newSettings)
		{
			DrawSingleLine = newSettings.DrawSingleLine;
			PipeDraw = newSettings.PipeDraw;
			LayoutDraw = newSettings.LayoutDraw;
			// Colors is assigned by reference, so both settings use the same IColors instance.
			Colors = newSettings.Colors;
		}

		/// <summary>
		/// Clones current DrawingSettings.
		/// </summary>
		/// <returns>New instance of DrawingSettings with same values.</returns>
		public DrawingSettings Clone ()
		{
			// This is a shallow copy: the clone and the source share one Colors object.
			return new DrawingSettings ()
			{
				DrawSingleLine = DrawSingleLine,
				PipeDraw = PipeDraw,
				Colors = Colors,
				LayoutDraw = LayoutDraw
			};
		}
		#endregion
	}
}
