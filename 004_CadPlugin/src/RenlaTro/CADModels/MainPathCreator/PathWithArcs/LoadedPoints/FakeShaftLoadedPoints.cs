/*
 * Holds the single OutRAP point for this shaft kind.
 */
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
	public class FakeShaftLoadedPoints : ILoadedPoints
	{
		public Point3d OutRAP { get; set; }
	}
}
