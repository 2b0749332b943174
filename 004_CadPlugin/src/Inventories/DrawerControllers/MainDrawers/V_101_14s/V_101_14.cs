/*
 * Main drawer for GeoObjektArt 14. Draw first places the object's points as block references and
 * then draws its polygon, passing the same transaction data, blocks and drawer manager to both.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s
{
    class V_101_14 : MainDrawer
    {
        public override int GeoObjektArt 
        { 
            get 
            { 
                return 14; 
            } 
        }

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data, obj, blocks,drawer);

            DrawPolygon(data, obj, blocks,drawer);
        }

    }
}
