/*
 * Holds the groups of one column; the list reference is stored as given.
 */
using System.Collections.Generic;

namespace SlopeMarker.Models
{
    internal class GroupCollection
    {
        public IList<Group> Groups { get; }

        public GroupCollection(IList<Group> groups)
        {
            Groups = groups;
        }
    }
}
