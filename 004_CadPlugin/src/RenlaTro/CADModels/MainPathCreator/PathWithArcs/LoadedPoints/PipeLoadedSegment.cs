/*
 * One pipe segment given by start and end points, with an optional middle point.
 */
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
	public class PipeLoadedSegment
	{
		public Point3d Start { get; set; }
		public Point3d? Middle { get; set; }
		public Point3d End { get; set; }
	}
}
