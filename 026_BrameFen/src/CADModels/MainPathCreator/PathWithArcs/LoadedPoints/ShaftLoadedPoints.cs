/*
 * Point set for a shaft; every point is nullable, so any of them may be absent.
 */
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
    public class ShaftLoadedPoints : ILoadedPoints
    {
        public Point3d? InRAP { get; set; }

		public Point3d? SMP2 { get; set; }

		public Point3d? SMP { get; set; }

		public Point3d? OutRAP { get; set; }

		public Point3d? DMP { get; set; }
	}
}
