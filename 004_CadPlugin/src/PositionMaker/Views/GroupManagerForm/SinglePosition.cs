/*
 * Holds one position's id, description and unit as settable strings.
 */
using Inventory.Positions;

// ReSharper disable InconsistentNaming

namespace CadPlugin.PositionMaker.Views.GroupManagerForm
{
    class SinglePosition
    {
        public string Position { get; set; }

        public string Description { get; set; }

        public string Unit { get; set; }
    }
}
