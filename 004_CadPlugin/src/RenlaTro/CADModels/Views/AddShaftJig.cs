using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CadPlugin.Common.CAD;

namespace CadPlugin.RenlaTro.CADModels.Views
{
	/// <summary>
	/// A jig for showing the new shaft
	/// </summary>
	class AddShaftJig : DrawJigBase
	{
		/// <summary>
		/// Diameter of the new shaft
		/// </summary>
		public double Diameter
		{
			get;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="startPosition">start position of the shaft</param>
		/// <param name="diameter">the diameter of the new shaft</param>
		public AddShaftJig(Point3d startPosition, double diameter) : base(startPosition)
		{
			Diameter = diameter;
		}
		/// <summary>
		/// Redraw the jig
		/// </summary>
		protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
		{
			// The circle radius is half the diameter, so 1.2 gives 0.6.
			draw.Circle(CurrentPosition, Diameter / 2, Vector3d.ZAxis);
			// The line from the start position previews the connection to the new shaft.
			draw.WorldLine(startPosition, CurrentPosition);
		}
	}
}
