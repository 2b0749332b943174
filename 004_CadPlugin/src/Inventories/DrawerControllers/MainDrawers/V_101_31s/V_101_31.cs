using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_31s
{
	///<summary>
	///"SBW" class handles data provided by GeoObjektArt 31 <para/>
	/// "Schachtbauwerk" class handles data provided by GeoObjektArt 31 <para/>
	///</summary>
	class V_101_31 : MainDrawer
	{
		/// <summary>
		/// Selects which objects this drawer handles: only objects of survey object type 31 reach
		/// it. Each type number must map to exactly one MainDrawer subclass.
		/// </summary>
		public override int GeoObjektArt => 31;


		/// <summary>
		/// Points are drawn through the SBW and Shared classes in the matching Drawers namespace.
		/// </summary>
		public override void Draw(TransactionData data, SewageObject obj, BlockAssociations blocks, DrawerManager drawer)
		{
			DrawPointsAsBlockReference(data, obj, blocks, drawer);
		}
    }
}
