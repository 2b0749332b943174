/*
 * Point set for a pipe: an ordered list of segments, created once with the object, which callers
 * add to.
 */
using System.Collections.Generic;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
    public class PipeLoadedPoints : ILoadedPoints
    {
        public List<BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints.PipeLoadedSegment> Segments { get; } = new List<BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints.PipeLoadedSegment>();
	}
}
