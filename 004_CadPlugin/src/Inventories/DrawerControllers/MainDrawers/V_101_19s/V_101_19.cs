/*
 * Main drawer for GeoObjektArt 19. Draw only places the object's points as block references and
 * draws no polygon, unlike the 14, 15 and 17 drawers.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_19s
{
    class V_101_19 : MainDrawer
    {
        public override int GeoObjektArt 
        { 
            get 
            { 
                return 19; 
            } 
        }

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data, obj, blocks,drawer);
        }
    }
}
