/*
 * Draws GeoObjektArt 3 objects in order: their points as block references with SMP passed to the
 * base method, then their polygon, then a circular shaft. The object must be a Shafts.Shaft, or
 * the cast throws InvalidCastException.
 */
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Inventories.Drawers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_03s
{
    internal class V_101_03 : MainDrawer
    {
        public override int GeoObjektArt => 3;

        public override void Draw(Common.TransactionData data, SewageObject obj, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            base.DrawPointsAsBlockReference(data, obj, blocks, drawer, typeof(Drawers.SMP));
            base.DrawPolygon(data, obj, blocks, drawer);

            //Creating shafts (Schacht) 
            drawer.Shaft.DrawShaft((Shafts.Shaft)obj, CadPlugin.Inventories.Drawers.ShaftDrawer.ShaftType.Circle);
        }
    }
}
