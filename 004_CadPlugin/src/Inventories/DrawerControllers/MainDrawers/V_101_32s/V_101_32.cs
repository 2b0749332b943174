/*
 * Main drawer for GeoObjektArt 32. Unlike the point drawers beside it, it inserts no blocks itself
 * and passes only the object and the drawer manager to MainDrawer.SharedDrawPipe.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using MyUtilities.Extensions;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_32s
{
	///<summary>
	///"Gelände (Objektart 32)" class handles data provided by GeoObjektArt 32 <para/>
	///</summary>
	class V_101_32 : MainDrawer
	{
		public override int GeoObjektArt => 32;
		

		public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
		{
			// The transaction data and block associations are not passed on, so this path does not
			// use the block lookup.
			MainDrawer.SharedDrawPipe(obj, drawer);
		}
    }
}
