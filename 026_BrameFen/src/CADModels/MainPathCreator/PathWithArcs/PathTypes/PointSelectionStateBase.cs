/*
 * Point selection states: each subclass only reports a fixed PointSelectionState value, while the
 * base carries shared user and path rule managers and a settable callback taking
 * PointTypeChangedEventArgs.
 */
namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public abstract class PointSelectionStateBase
    {
        /// <summary>
        /// Each subclass returns one constant: MainPoint, LhpPoint or KmpPoint.
        /// </summary>
        public abstract PointSelectionState State { get; }

        public RuleManager UserRules { get; set; }
        public RuleManager PathRules { get; set; }
		public System.Action<BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections.PointTypeChangedEventArgs> PointUpdated { get; set; }
	}

	public class PointStateMain : PointSelectionStateBase
    {
        public override PointSelectionState State => PointSelectionState.MainPoint;
    }

    public class PointStateLHP : PointSelectionStateBase
    {
        public override PointSelectionState State => PointSelectionState.LhpPoint;
    }

    public class PointStateKMP : PointSelectionStateBase
    { 
        public override PointSelectionState State => PointSelectionState.KmpPoint;
    }
}
