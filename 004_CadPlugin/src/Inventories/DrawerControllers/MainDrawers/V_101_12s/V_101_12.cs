/*
 * Drawer for GeoObjektArt 12; Draw delegates each object to the base DrawPointsAsBlockReference.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_12s
{
    class V_101_12 : MainDrawer
    {
        /// <summary>
        /// SE passes typeof(V_101_12) to pick its block.
        /// </summary>
        public override int GeoObjektArt { get { return 12; } }

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
        {
            DrawPointsAsBlockReference(data, obj, blocks, drawer);
        }
    }
}
