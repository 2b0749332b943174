using MyUtilities.Geometry;

namespace CadPlugin.Sewage.Create
{
	/// <summary>
	/// How the planning dialog was closed.
	/// </summary>
	enum CloseReason
	{
		/// <summary> Pick the segment's free end (again). </summary>
		SelectEndPoint,
		/// <summary> Draw the segment and go on with the next one. </summary>
		Draw,
		/// <summary> Draw the lines of the whole run and end. </summary>
		Finish,
		/// <summary> Erase what was drawn and end. </summary>
		Cancel,
	}

	/// <summary>
	/// The dialog's choices that last over the segments: which labels are drawn, and the point
	/// picked before when a new one is picked (its segment is shown dashed meanwhile).
	/// </summary>
	class ViewData
	{
		public bool DrawPipeLabels { get; set; } = true;
		public bool DrawStartShaftLabels { get; set; } = true;
		public bool DrawEndShaftLabels { get; set; } = true;
		public Point3d? CanceledPoint { get; set; }
	}
}
