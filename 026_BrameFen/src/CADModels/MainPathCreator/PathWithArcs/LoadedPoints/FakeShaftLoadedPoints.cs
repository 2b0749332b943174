/*
 * Loaded point set carrying a single point, OutRAP, which is always present.
 */
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
    public class FakeShaftLoadedPoints : ILoadedPoints
    {
        public Point3d OutRAP { get; set; }
	}
}
