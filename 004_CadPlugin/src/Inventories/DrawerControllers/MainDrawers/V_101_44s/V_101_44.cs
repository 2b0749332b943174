/*
 * Handles GeoObjektArt 44 by drawing only its points as block references through the base class.
 * No polygon or shaft is drawn.
 */
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_44s
{
    internal class V_101_44 : MainDrawer
    {
        public override int GeoObjektArt => 44;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, Drawers.DrawerManager drawer)
        {
            base.DrawPointsAsBlockReference(data, obj, blocks, drawer);
        }
    }
}
