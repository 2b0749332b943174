/*
 * One pipe segment from Start to End, with an optional Middle point that may be null.
 */
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
    public class PipeLoadedSegment
    {
        public Point3d Start { get; set; }
        public Point3d? Middle { get; set; }
        public Point3d End { get; set; }
	}
}
