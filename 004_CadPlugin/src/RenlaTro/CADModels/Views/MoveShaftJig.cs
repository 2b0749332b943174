using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using CadPlugin.Common.CAD;
using System.Linq;

namespace CadPlugin.RenlaTro.CADModels.Views
{
	/// <summary>
	/// Jig for editing shaft. Shows the movement from old to new transform
	/// </summary>
	class MoveShaftJig : DrawJigBase
	{
		/// <summary>
		/// Diameter of the shaft
		/// </summary>
		private double shaftDiameter
		{
			get;
		}
		/// <summary>
		/// the position of the lower pipe
		/// </summary>
		private Point3d fixedStart
		{
			get;
		}
		/// <summary>
		/// the position of the upper pipe
		/// </summary>
		private Point3d fixedEnd
		{
			get;
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="startPosition">start position of the shaft</param>
		/// <param name="shaftDiameter">diameter of the shaft</param>
		/// <param name="fixedStart">the position of the lower pipe</param>
		/// <param name="fixedEnd">the position of the upper pipe</param>
		public MoveShaftJig(Point3d startPosition, double shaftDiameter, Point3d fixedStart, Point3d fixedEnd) : base(startPosition)
		{
			this.shaftDiameter = shaftDiameter;
			this.fixedStart = fixedStart;
			this.fixedEnd = fixedEnd;
		}
		/// <summary>
		/// Redraw the jig
		/// </summary>
		protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
		{
			// Vectors point from each fixed pipe end towards the cursor, where the shaft centre
			// is.
			Vector3d startVec = fixedStart.GetVectorTo(CurrentPosition);
			Vector3d endVec = fixedEnd.GetVectorTo(CurrentPosition);
			// Shortened by the radius so the preview line stops at the circle edge. With distance
			// 5 and diameter 1 the line is 4.5 long. If the cursor is closer than the radius, the
			// length goes negative and the line points back past the fixed end.
			startVec = startVec.GetNormal().MultiplyBy(startVec.Length - shaftDiameter / 2d);
			endVec = endVec.GetNormal().MultiplyBy(endVec.Length - shaftDiameter / 2d);
			draw.WorldLine(fixedStart, fixedStart.Add(startVec));
			draw.WorldLine(fixedEnd, fixedEnd.Add(endVec));
			// The circle shows the shaft outline at the cursor position.
			draw.Circle(CurrentPosition, shaftDiameter / 2d, Vector3d.ZAxis);
		}
	}
}
