/*
 * Main drawer for object kind 9. It draws each point of the object as a block through the point
 * drawers in V_101_09s.Drawers, such as NN.
 */
using CadPlugin.Common;
using CadPlugin.Inventories.DataDrawers.Drawers.Layers;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.ReferenceTables.G;
using CadPlugin.Inventories.DataDrawers.Drawers;
using MyUtilities.Geometry;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_09s
{
    internal class V_101_09 : MainDrawer
    {
        public override int GeoObjektArt => 9;

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
        {
            // No smpDrawerType is given, so none of these blocks is registered as an attribute
            // block.
            DrawPointsAsBlockReference(data:data,obj:obj,blocks:blocks,drawer:drawer);
        }
    }
}
