/*
 * As the cursor moves, snaps it to the nearest point on the pipe, draws a line from there to the
 * cursor with a distance label, and keeps PipeDistance2d current for the caller.
 */
using CadPlugin.Common.CAD;
using CadPlugin.RenlaTro.SewageElements;

namespace CadPlugin.RenlaTro.CADModels.Views
{
	class PipeSplitJig : DrawJigBase
	{
		private Pipe pipe;

		public double PipeDistance2d = 0;

		public PipeSplitJig(Pipe pipe, Autodesk.AutoCAD.Geometry.Point3d startPosition) : base(startPosition)
		{
			this.pipe = pipe;
		}

		protected override void DrawEntities(Autodesk.AutoCAD.Geometry.Vector3d moveFromLastPoint, Autodesk.AutoCAD.Geometry.Matrix3d transformFromLastPoint, Autodesk.AutoCAD.GraphicsInterface.WorldGeometry draw)
		{
			double distance = 0;

			var clickPosition = CADGraphicsConverter.FromCADPoint(CurrentPosition);

			var newPos = CADGraphicsConverter.ToCADPoint(pipe.GetClosestPointTo(clickPosition, out distance));
			PipeDistance2d = distance;
			// The value kept is the pipe's 2d distance at the snapped point, replacing the out
			// value just stored.
			PipeDistance2d = pipe.GetDistance2dAtPoint(CADGraphicsConverter.FromCADPoint(newPos));

			draw.WorldLine(newPos, CurrentPosition);

			// The label shows the out value from GetClosestPointTo with two decimals and no
			// thousands separator.
			var distanceText = MyUtilities.DoubleHelper.ToStringInvariant(distance, precision: 2, addThosandsSep: false);
			distanceText = "Distance 2d " + distanceText + " m";

			draw.Text(CurrentPosition, Autodesk.AutoCAD.Geometry.Vector3d.ZAxis, Autodesk.AutoCAD.Geometry.Vector3d.XAxis, 1, 1, 0, distanceText);
		}
	}
}
