/*
 * Main drawer for GeoObjektArt 15. Draw first places the object's points as block references and
 * then draws its polygon, passing the same transaction data, blocks and drawer manager to both.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_15s
{
    class V_101_15 : MainDrawer
    {
        public override int GeoObjektArt 
        { 
            get 
            { 
                return 15; 
            } 
        }

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data, obj, blocks,drawer);

            DrawPolygon(data, obj, blocks,drawer);
        }

    }
}
