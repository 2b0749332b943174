/*
 * Supplies combo box items from the S103 reference table, leaving out the codes the base class
 * treats as pipe codes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Inventory.View.Orders.DataProviders
{
    using Isybau2015.ReferenceTables;
    using MyUtilities.Forms.ComboBox2Types;
    class ShaftDataSource : ComboBoxDataSource
    {
        static ShaftDataSource _Instance;
        IEnumerable<ComboBoxDisplayItem> bauwerksteil;

        /// <summary>
        /// The single instance is created on first access and then shared.
        /// </summary>
        public static ShaftDataSource Instance { get { if (_Instance == null) _Instance = new ShaftDataSource(); return _Instance; } }

        public override IEnumerable<ComboBoxDisplayItem> GetBauwerksteil()
        {
            if (bauwerksteil == null)
            {
                // ToArray takes one snapshot, so every later call returns the same array without
                // reading the table again.
                bauwerksteil = Isybau2015.ReferenceTables.S.S103.Instance.Values.Where(x => !IsPipeBauwerksteil(x.Key)).Select(x => new ComboBoxDisplayItem(x.Key, x.Value)).ToArray();
            }
            return bauwerksteil;
        }

        public ShaftDataSource()
        {

        }
    }
}
