/*
 * Holds a pipe's loaded points as a list of segments that starts empty.
 */
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints
{
	public class PipeLoadedPoints : ILoadedPoints
	{
		public List<PipeLoadedSegment> Segments { get; } = new List<PipeLoadedSegment>();
	}
}
