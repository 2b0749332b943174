/*
 * Base class for combo box item sources: subclasses supply the item list, and a shared helper
 * marks pipe codes.
 */
using System.Collections.Generic;

namespace Inventory.View.Orders.DataProviders
{
    using MyUtilities.Forms.ComboBox2Types;
    abstract class ComboBoxDataSource
    {
        public abstract IEnumerable<ComboBoxDisplayItem> GetBauwerksteil();

        protected bool IsPipeBauwerksteil(string parameter)
        {
            // Only A, E, G and Z count as pipe codes; any other value, including null, returns
            // false.
            switch (parameter)
            {
                default:
                    return false;
                case "A":
                case "E":
                case "G":
                case "Z":
                    return true;
            }
        }
    }
}
