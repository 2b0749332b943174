/*
 * Handles GeoObjektArt 5 by handing the object and drawer manager to MainDrawer.SharedDrawPipe.
 * The transaction data and block associations go unused.
 */
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_05s
{
    internal class V_101_05 : MainDrawer
    {
        public override int GeoObjektArt => 5;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, Drawers.DrawerManager drawer)
        {
            MainDrawer.SharedDrawPipe(obj, drawer);
        }
    }
}
