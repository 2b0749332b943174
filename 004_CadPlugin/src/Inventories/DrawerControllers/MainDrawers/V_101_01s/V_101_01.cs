/*
 * Draws a sewage object with geometry object type 1 in two steps: each of its points is placed as
 * a block reference using the SMP drawer type, then the object is drawn as a circular shaft. The
 * object must be a Shaft, since the cast throws otherwise.
 */
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;

#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s {
    internal class V_101_01 : MainDrawer {

        public override int GeoObjektArt => 1;

        public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer) {
            DrawPointsAsBlockReference(data, obj, blocks, drawer, typeof(Drawers.SMP));
            drawer.Shaft.DrawShaft((CadPlugin.Inventories.Shafts.Shaft)obj, ShaftDrawer.ShaftType.Circle);
        }
    }
}
