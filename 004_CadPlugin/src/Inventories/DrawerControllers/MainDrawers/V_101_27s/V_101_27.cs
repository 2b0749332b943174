/*
 * Drawer for geometry object type 27: places each of the object's points as a block reference,
 * with null for the drawer type.
 */
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_27s {
    internal class V_101_27 : MainDrawer {
        public override int GeoObjektArt => 27;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer) {
            DrawPointsAsBlockReference(data, obj, blocks, drawer, null);
        }
    }
}
