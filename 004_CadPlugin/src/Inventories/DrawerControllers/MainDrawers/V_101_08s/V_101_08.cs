/*
 * Main drawer for object kind 8, which draws each point of the object as a block through the point
 * drawers of V_101_08s.
 */
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_08s
{
    internal class V_101_08 : MainDrawer
    {
        public override int GeoObjektArt => 8;

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data:data,obj:obj,blocks:blocks,drawer:drawer);
        }
    }
}
