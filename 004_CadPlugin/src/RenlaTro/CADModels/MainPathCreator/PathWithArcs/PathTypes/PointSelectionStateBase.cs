/*
 * Base for point selection states: subclasses fix State, while callers set the user rules, the
 * path rules and the point-updated callback.
 */
using System;
using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;

namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
	public abstract class PointSelectionStateBase
	{
		public abstract PointSelectionState State { get; }
		public RuleManager UserRules { get; set; }
		public RuleManager PathRules { get; set; }
		public Action<PointTypeChangedEventArgs> PointUpdated { get; set; }
	}
}
