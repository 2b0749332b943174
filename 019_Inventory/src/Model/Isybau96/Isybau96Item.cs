/*
 * Abstract base for items that only expose a read-only name.
 */
using Isybau2015;
using Isybau2015.IsybauStructure;
using MyUtilities;

namespace Inventory.Model.Isybau96
{
    internal abstract class Isybau96Item
    {
        public abstract string Name { get; }
    }
}
