/*
 * Keeps one path rule per supported point kind and asks that rule whether a position in a sequence
 * of possibly empty points is allowed.
 */
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using System.Collections.Generic;


namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class RuleManager
    {
        private  Dictionary<SupportedPoint, PathRules> rules = new Dictionary<SupportedPoint, PathRules>();

        /// <summary>
        /// A second rule for the same point kind replaces the first.
        /// </summary>
        public void AddRule(SupportedPoint pt, PathRules rule) => rules[pt] = rule;

        public bool CheckRule(SupportedPoint type, int index, IEnumerable<SupportedPoint?> mask)
        {
            bool result = false;
            // A point kind with no rule is never allowed.
            if (rules.ContainsKey(type))
                result = rules[type].IsAllowed(mask,index);
            return result;
        }
    }
}
