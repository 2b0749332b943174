/*
 * Holds a named set of position ids in a hash set, so adding a duplicate has no effect, deleting
 * an absent id does nothing, and Positions yields the ids in no guaranteed order.
 */
using System.Collections.Generic;

namespace Inventory.Positions.Definitions
{
    public class PositionGroup
    {
        public string Name { get; set; }
        public IEnumerable<string> Positions => positionsHash;
        HashSet<string> positionsHash { get; set; } = new HashSet<string>();

        public PositionGroup(string name)
        {
            Name = name;
        }

        public bool HasPosition(string position)
        {
            return positionsHash.Contains(position);
        }

        public void AddPositions(params string[] positions)
        {
            foreach (var position in positions)
                positionsHash.Add(position);
        }

        public void DeletePosition(string position)
        {
            positionsHash.Remove(position);
        }
    }
}
