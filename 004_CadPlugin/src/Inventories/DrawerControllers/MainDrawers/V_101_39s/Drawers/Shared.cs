/*
 * Draws one point of a GeoObjektArt 39 object as a block with name, type, height and drainage kind
 * attributes, and an owner attribute when one exists. It inserts through
 * MainDrawer.CreateBlockReference under the pair V_101_39 and Shared. It scales by the shaft's
 * cover length, or 0.625 when unset, and then hides the attributes.
 */
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;
using System.Collections.Generic;
using MyUtilities.Extensions;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_39s.Drawers
{
	/// <summary>
	/// The type name serves as the TYPE value and as half of the block lookup pair with V_101_39.
	/// </summary>
	class Shared : ICustomDrawer, ICustomDrawerPunkt
	{
		/// <summary>
		/// Shared class creator. Created object will have <b>V.GetType().Name</b> as main block file, and 
		/// t inserted block as layer block.
		/// </summary>
		public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
		{
			var abwasser = obj.Abwasser;

			// The entry order has no effect; each tag is looked up by its key.
			var atts = new Dictionary<string, string>
			{
				{ "BEZEICHNUNG", abwasser.Objektbezeichnung },
				{ "TYPE", GetType().Name },
				{ "HOEHE", position.Z.ToStringInvariant() },
				{ "ART", abwasser.Entwaesserungsart }
			};

			var betreiber = obj?.Abwasser?.GetOwner();

			// BETREIBER appears only for a non-null owner.
			if (betreiber != null)
				atts.Add("BETREIBER", betreiber);

			// The reference is created first because the following steps change it.
			var blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_39), GetType(), blocks, abwasser, point, position, atts);

			// Skalierung bei Schächten: Nwwendet den Deckeldurchmesser, falls dieser gesetzt ist
			double deckelDurchmesser_in_m = 0.625;

			// A missing shaft, cover or cover length keeps the factor at 0.625; LaengeDeckel 0.5
			// would give 0.5.
			if (ShaftSewageObjectHelper.GetSchacht(abwasser) is Schacht schacht)
			{
				if (schacht.Abdeckung is Abdeckung abdeckung)
				{
					if (abdeckung.LaengeDeckelIsSet)
						deckelDurchmesser_in_m = abdeckung.LaengeDeckel;
				}
			}

			// A single factor from the cover length is passed; the width is not used.
			CADBlockHelper.ScaleBlockReference(data.Tr, blockReference, deckelDurchmesser_in_m);

			CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr); // Make attributes invisible => are added by Org Block

			return blockReference;
		}
    }
}
