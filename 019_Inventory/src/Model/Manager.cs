using Isybau2015.IsybauStructure;

namespace Inventory
{
    /// <summary>
    /// The inventory's data while the window is open: the ISYBAU project of the loaded files. In
    /// namespace Inventory, where all its callers (Filters, View.*, Model) see it.
    /// </summary>
    public class Manager
    {
        static Manager instance;

        public static Manager Instance => instance ?? (instance = new Manager());

        public IsybauStructureManager IsybauManager { get; } = new IsybauStructureManager();

        /// <summary> Drops the project; the next Instance starts empty. </summary>
        public static void Dispose()
        {
            instance = null;
        }
    }
}
