/*
 * Handles GeoObjektArt 50 by drawing only its points as block references through the base
 * MainDrawer. No polygon or shaft is drawn.
 */
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_50s
{
    internal class V_101_50 : MainDrawer
    {
        public override int GeoObjektArt => 50;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            base.DrawPointsAsBlockReference(data, obj, blocks, drawer);
        }
    }
}
