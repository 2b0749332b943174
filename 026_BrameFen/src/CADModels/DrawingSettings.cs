/*
 * Holds the options a drawing is produced with, each with a default: line mode, layout mode,
 * colors, which labels and blocks are drawn, label scales and network line settings. AssignFrom
 * copies every value from another instance and hands the get-only NetworkLine to that object's own
 * AssignFrom. Clone builds a fresh instance and fills it through AssignFrom.
 */
using BrameFen.CADModels.Layouts;
using BrameFen.CADModels.SewageColors;
using CadPlugin;

namespace BrameFen.CADModels
{
	/// <summary>
	/// Describes the settings a drawing was drawn in
	/// </summary>
	public class DrawingSettings : ILayoutSettings
	{
		#region props
		/// <summary>
		/// DrawSingleLine and PipeDraw are separate properties that both default to a single line,
		/// and each is copied on its own.
		/// </summary>
		public bool DrawSingleLine { get; set; } = true;

		public PipeDrawMode PipeDraw { get; set; } = PipeDrawMode.SingleLine;

		/// <summary>
		/// Describes the layout mode used for drawing
		/// </summary>
		public LayoutModes LayoutDraw { get; set; } = LayoutModes.Layout2d;

		/// <summary>
		/// Each new instance resolves its colors from the DI container. AssignFrom and Clone then
		/// take the source's IColors reference instead of resolving a new one.
		/// </summary>
		public IColors Colors { get; set; } = DI.Get<IColors>();

		// What the editor adds (labels, blocks, network lines; DrawingSettingsNOD keeps them).
		public bool DrawPipeLabel { get; set; }
		public bool DrawShaftLabel { get; set; }
		public bool DrawConnectionPipeLabel { get; set; }
		public bool DrawConnectionAPLabel { get; set; }
		public bool DrawConnectionStationLabel { get; set; }
		/// <summary>
		/// Pipe labels and connection labels have separate scales, and both start at S500.
		/// </summary>
		public SewageUtilities.PipeLabels.LabelTextScale LabelScale { get; set; } = SewageUtilities.PipeLabels.LabelTextScale.S500;
		public SewageUtilities.PipeLabels.LabelTextScale LabelConnectionScale { get; set; } = SewageUtilities.PipeLabels.LabelTextScale.S500;
		public bool DrawKSNeuBlocks { get; set; }
		public bool DrawConnStartShaftBlocks { get; set; }
		public bool AlignShaftDMPWithRoadAxis { get; set; }
		public SewageColorSource ColorSource { get; set; } = SewageColorSource.Custom;
		/// <summary>
		/// Being get-only, this object is never replaced; AssignFrom copies values into it instead.
		/// </summary>
		public BrameFen.CADModels.NetworkLines.NetworkLineSettings NetworkLine { get; } = new BrameFen.CADModels.NetworkLines.NetworkLineSettings();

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
			Colors = newSettings.Colors;
			DrawPipeLabel = newSettings.DrawPipeLabel;
			DrawShaftLabel = newSettings.DrawShaftLabel;
			DrawConnectionPipeLabel = newSettings.DrawConnectionPipeLabel;
			DrawConnectionAPLabel = newSettings.DrawConnectionAPLabel;
			DrawConnectionStationLabel = newSettings.DrawConnectionStationLabel;
			LabelScale = newSettings.LabelScale;
			LabelConnectionScale = newSettings.LabelConnectionScale;
			DrawKSNeuBlocks = newSettings.DrawKSNeuBlocks;
			DrawConnStartShaftBlocks = newSettings.DrawConnStartShaftBlocks;
			AlignShaftDMPWithRoadAxis = newSettings.AlignShaftDMPWithRoadAxis;
			ColorSource = newSettings.ColorSource;
			// NetworkLine cannot be reassigned, so its values are copied into the existing
			// instance.
			NetworkLine.AssignFrom(newSettings.NetworkLine);
		}

		/// <summary>
		/// Clones current DrawingSettings.
		/// </summary>
		/// <returns>New instance of DrawingSettings with same values.</returns>
		public DrawingSettings Clone ()
		{
			var clone = new DrawingSettings ()
			{
				DrawSingleLine = DrawSingleLine,
				PipeDraw = PipeDraw,
				Colors = Colors,
				LayoutDraw = LayoutDraw
			};
			// AssignFrom also copies the four values set in the initializer and fills the clone's
			// own NetworkLine, so the clone does not share that object with the original.
			clone.AssignFrom(this);
			return clone;
		}
		#endregion
	}
}
