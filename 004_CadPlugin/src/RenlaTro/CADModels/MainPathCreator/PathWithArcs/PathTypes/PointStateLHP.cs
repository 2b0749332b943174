/*
 * A point selection state whose State is always LhpPoint, with nothing else added.
 */
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	public class PointStateLHP : PointSelectionStateBase
	{
		public override PointSelectionState State => PointSelectionState.LhpPoint;
	}
}
