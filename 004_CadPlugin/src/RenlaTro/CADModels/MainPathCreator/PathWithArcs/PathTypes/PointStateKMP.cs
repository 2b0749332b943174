/*
 * A point selection state whose State is always KmpPoint, with nothing else added.
 */
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	public class PointStateKMP : PointSelectionStateBase
	{
		public override PointSelectionState State => PointSelectionState.KmpPoint;
	}
}
