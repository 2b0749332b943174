using CadPlugin.Inventories.Drawers.Colors;
using Format066Holder;
using MyUtilities;
using g = MyUtilities.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Inventories.Linetypes;



namespace CadPlugin.Inventories.Drawers
{
    /// <summary>
    /// Basically there is no relevance between Pipe and shaft drawers, 
    /// meaning that on can use it separately.
    /// But to make things easier, they are contained in the Manager.
    /// </summary>
    class DrawerManager
    {
        public PipeDrawer Pipe { get; set; }
        public ShaftDrawer Shaft { get; set; }

        /// <summary>
        /// The two drawers do not depend on each other; the manager only holds them together.
        /// </summary>
        public DrawerManager(PipeDrawer pipe, ShaftDrawer shaft)
        {
            Pipe = pipe;
            Shaft = shaft;
        }
    }
}
