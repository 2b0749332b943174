/*
 * Main drawer for GeoObjektArt 35. It passes the object's points to the base class's
 * DrawPointsAsBlockReference without naming a point drawer. Its Shared drawer inserts blocks under
 * the V_101_35 pairing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using MyUtilities.Extensions;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_35s
{
	///<summary>
	///"Geländepunkte (Objektart 35)" class handles data provided by GeoObjektArt 35 <para/>
	/// geodätische Geländepunkte, Höhenkoten, Siebensteine
	///</summary>
	class V_101_35 : MainDrawer
	{
		public override int GeoObjektArt => 35;

		public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
		{
			// Only points are drawn, with no shaft outline as in V_101_02.
			DrawPointsAsBlockReference(data, obj, blocks, drawer);
		}
	}
}
