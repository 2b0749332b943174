/*
 * Handles GeoObjektArt 6 by handing the object and drawer manager to MainDrawer.SharedDrawPipe.
 * The transaction data and block associations go unused.
 */
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_06s
{
    internal class V_101_06 : MainDrawer
    {
        public override int GeoObjektArt => 6;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, Drawers.DrawerManager drawer)
        {
            MainDrawer.SharedDrawPipe(obj, drawer);
        }
    }
}
