/*
 * Maps text labels to Unit values without regard to case; a label can belong to only one unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.PositionMaker.Models
{
    class UnitAssociations
    {
        private Dictionary<string, Unit> units = new Dictionary<string, Unit>();

        public void SetUnit(Unit unit, string[] strings)
        {
            // The unit's old labels are removed before the new ones are added, and a label already
            // held by another unit is moved to this one.
            var toDel = units.Where(x => x.Value == unit).ToList();
            foreach (var item in toDel)
                units.Remove(item.Key);

            foreach (var item in strings)
                units[item.ToLower()] = unit;
        }

        public Unit GetUnit(string p)
        {
            var key = p.ToLower();
            // Unknown labels return Unit.NotAUnit.
            var res = Unit.NotAUnit;
            if (units.ContainsKey(key))
                res = units[key];
            return res;
        }
    }
}
