/*
 * Main drawer for GeoObjektArt 29. It passes the object's points to the base class's
 * DrawPointsAsBlockReference without naming a point drawer type, and has no drawer class of its
 * own here.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using MyUtilities.Extensions;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_29s
{
	///<summary>
	///"Vermassungspunkt" class handles data provided by GeoObjektArt 29 <para/>
	///</summary>
	class V_101_29 : MainDrawer
	{
		/// <summary>
		/// Each main drawer in these folders returns a different number here; this one stands for
		/// 29.
		/// </summary>
		public override int GeoObjektArt => 29;

		public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
		{
			DrawPointsAsBlockReference(data, obj, blocks, drawer);
		}
	}
}
