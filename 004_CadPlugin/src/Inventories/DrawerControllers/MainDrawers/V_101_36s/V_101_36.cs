/*
 * Main drawer for object kind 36, which draws each point as a block through the point drawers of
 * V_101_36s.
 */
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_36s
{
    internal class V_101_36 : MainDrawer
    {
        public override int GeoObjektArt => 36;

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data:data,obj:obj,blocks:blocks,drawer:drawer);
        }
    }
}
