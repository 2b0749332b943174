/*
 * Drawer for geometry object type 23: places each point as a block reference, then draws the
 * object's polygon in the same transaction.
 */
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_23s {
    internal class V_101_23 : MainDrawer {
        public override int GeoObjektArt => 23;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer) {
            DrawPointsAsBlockReference(data, obj, blocks, drawer,null);
            DrawPolygon(data, obj, blocks, drawer);
        }
    }
}
