/*
 * Main drawer for GeoObjektArt 2 that works in two steps. It first draws the object's points as
 * block references, naming SMP as the point drawer, and then draws the same object as a
 * rectangular shaft through the drawer manager's shaft drawer.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.ReferenceTables.G;
using CadPlugin.Inventories.Shafts;
using MyUtilities.Extensions;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_02s
{
	///<summary>
	/// Punkt Attribut: "SMP" <para />
	/// Punkt Attribut: "SMP Schachtmittelpunkt" <para />
	/// Modulgruppe(G) 306 Liste vorhandener Module, Objektliste 14.7 <para />
	/// Modul: 13,18 (Punktuelle Objekte) <para />
	///</summary>
	class V_101_02 : MainDrawer
	{
		public override int GeoObjektArt => 2;

		public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
		{
			DrawPointsAsBlockReference(data, obj, blocks, drawer, typeof(Drawers.SMP));

			// The cast goes through object, so a SewageObject that is not a Shaft throws
			// InvalidCastException here, after the points are already drawn.
			drawer.Shaft.DrawShaft((Shaft)(object)obj, CadPlugin.Inventories.Drawers.ShaftDrawer.ShaftType.Rectangle);
		}
	}
}
