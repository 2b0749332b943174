/*
 * A point selection state whose State is always MainPoint, with nothing else added.
 */
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	public class PointStateMain : PointSelectionStateBase
	{
		public override PointSelectionState State => PointSelectionState.MainPoint;
	}
}
