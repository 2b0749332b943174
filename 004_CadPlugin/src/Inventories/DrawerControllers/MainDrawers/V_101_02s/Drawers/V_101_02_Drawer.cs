/*
 * Builds the block references for two kinds of shaft point, DMP and SMP. Each one takes one Punkt
 * of a SewageObject with its drawing position and returns the inserted BlockReference. DMP fills a
 * short attribute set and inserts through MainDrawer.CreateBlockReference. It then scales the
 * block to the cover's length and width, using 0.625 for each when unset, and hides the
 * attributes. SMP gathers heights, depth, shaft function, material, owner, status and inspection
 * date into attributes, colours the name tag, inserts the block itself through CADBlockHelper and
 * scales it by the SMP length and width. V_101_02.Draw passes SMP's type to
 * DrawPointsAsBlockReference.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.ReferenceTables.G;
using System.Collections.Generic;
using CadPlugin.Inventories.Shafts;
using MyUtilities.Extensions;
using CadPlugin.SewageHelpers;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_02s.Drawers
{
	/// <summary>
	/// SBO "DMP": Draft matching point ("Arbeits-Anpasspunkt")
	/// </summary>

	class DMP : ICustomDrawer, ICustomDrawerPunkt
	{
		/// <summary>
		/// DMP class creator. Created object will have <b>V.GetType().Name</b> as main block file, and 
		/// t inserted block as layer block.
		/// </summary>
		public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
		{
			// Every value below is read from this Abwasser, so it is dereferenced before any other
			// check is made.
			var abwasser = obj.Abwasser;

			// The keys are attribute tags of the block, and the values are put in as they are, so
			// a null Objektbezeichnung is stored as null.
			var atts = new Dictionary<string, string>
			{
				{ "BEZEICHNUNG", abwasser.Objektbezeichnung },
				{ "TYPE", GetType().Name },
				{ "HOEHE", position.Z.ToStringInvariant() },
			};
			// The block is chosen by the pair V_101_02 and DMP, so these points get their own
			// block under the V_101_02 drawer.
			BlockReference blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_02), GetType(), blocks, abwasser, point, position, atts);

			// Skalierung bei Schächten: Nwwendet den Deckeldurchmesser, falls dieser gesetzt ist
			double deckelDurchmesser_in_m = 0.625;
			// Both factors start at 0.625 and are replaced only by cover values. For example, a
			// cover with LaengeDeckel 0.8 and no width gives the factors 0.8 and 0.625.
			double deckelBreite_in_m = 0.625;

			// A missing shaft or cover leaves the defaults in place, so the scaling call below
			// still runs with 0.625.
			if (ShaftSewageObjectHelper.GetSchacht(abwasser) is Schacht schacht)
			{
				if (schacht.Abdeckung is Abdeckung abdeckung)
				{
					// Length and width are checked separately, so one of them can come from the
					// cover while the other keeps its default.
					if (abdeckung.LaengeDeckelIsSet)
						deckelDurchmesser_in_m = abdeckung.LaengeDeckel;

					if (abdeckung.BreiteDeckelIsSet)
						deckelBreite_in_m = abdeckung.BreiteDeckel;
				}
			}
			// Scaling runs after insertion because it works on the reference that was just
			// created. The third factor stays 1, so only the first two dimensions change.
			CADBlockHelper.ScaleBlockReference(data.Tr, blockReference, deckelDurchmesser_in_m, deckelBreite_in_m, 1d);

			CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr); // Make attributes invisible => are added by Org Block

			return blockReference;
		}
    }


	/// <summary>
	/// SBO "SMP": Shaft middle point ("Schachtmittelpunkt")
	/// </summary>
	class SMP : ICustomDrawer, ICustomDrawerPunkt
	{
		/// <summary>
		/// SMP class creator. Created object will have <b>V.GetType().Name</b> as main block file, and 
		/// t inserted block as layer block.
		/// </summary>
		public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
		{
			var abwasser = obj.Abwasser;
			// The value stays 0 when no DMP point exists; it is written out only inside the DMP
			// branch.
			double sohlhoehe = 0;
			double deckelhoehe = position.Z;

			var atts = new Dictionary<string, string>();
			// The lookup result is checked for null below, so a shaft without a DMP point is still
			// drawn, just without DECKELHOEHE.
			Punkt marker_dmp = abwasser.GetPunktByAttribut("DMP"); // Lookup "Draft Matching Point"

			atts.Add("BEZEICHNUNG", abwasser.Objektbezeichnung);
			atts.Add("TYPE", GetType().Name);

			// SOHLHOEHE is this point's own Z. It is added only when the Punkt's Hochwert is set;
			// position is not checked.
			if (point.HochwertIsSet)
				atts.Add("SOHLHOEHE", position.Z.ToStringInvariant());

			if (marker_dmp != null)
			{
				// The Z of the DMP point, not of the drawn point, goes into the DECKELHOEHE tag.
				sohlhoehe = marker_dmp.GetPoint3d().Z;

				if( marker_dmp.HochwertIsSet)
					atts.Add("DECKELHOEHE", sohlhoehe.ToStringInvariant());
			}

			double depth = 0.0;

			// GetSchachtDepth fills depth through ref and reports whether it found one; on false,
			// TIEFE is left out.
			if( ShaftSewageObjectHelper.GetSchachtDepth(abwasser, ref depth))
				atts.Add("TIEFE", depth.ToStringInvariant());

			var shaft = ShaftSewageObjectHelper.GetSchacht(abwasser);
			// Material, length and width used below come from this SMP data, which is requested
			// even when shaft is null.
			var shaftSMPData = ShaftSewageObjectHelper.Get_SMP_Data(shaft, null);
			
			// FUNKTION is written only for a shaft whose function is set. For example, function 3
			// gives "3- " followed by the G301 text for "3".
			if( shaft != null && shaft.SchachtFunktionIsSet)
			{
				var functionString = shaft.SchachtFunktion.ToString();

				atts.Add("FUNKTION", functionString + "- " + Isybau2015.ReferenceTables.G.G301.Instance.GetValue(functionString));

				// This removal has to stay after the TIEFE branch above, and ContainsKey guards it
				// because a depth may not have been found.
				if (shaft.SchachtFunktion == 7 && atts.ContainsKey("TIEFE")) // 7 means "aufgegeben"
					atts.Remove("TIEFE");
			}

			// Dictionary.Add throws on a duplicate key, so each tag may be added only once; the
			// tags in this method are all distinct.
			atts.Add("MATERIAL", shaftSMPData.Material);

			// Without an owner, the BETREIBER tag is left out rather than written empty.
			var betreiber = abwasser?.GetOwner();

			if (betreiber != null)
				atts.Add("BETREIBER", betreiber);

			// Status is shown as its code, " - " and the G105 text for that code, with a wider
			// separator than FUNKTION.
			atts.Add("STATUS", abwasser.Status.ToString() + " - " + Isybau2015.ReferenceTables.G.G105.Instance.GetValue(abwasser.Status.ToString()));

			// DATE_INSP needs both Inspizierte and its OptischeInspektion; if either is null, the
			// date is skipped.
			if( obj.Inspizierte != null && obj.Inspizierte.OptischeInspektion != null)
			{
				atts.Add("DATE_INSP", obj.Inspizierte.OptischeInspektion.InspektionsdatumFormatted);
			}

			double length = shaftSMPData.Laenge;
			double width = shaftSMPData.Breite;

			// The block name comes from the pair V_101_02 and SMP, but here the insertion is done
			// directly instead of through MainDrawer.CreateBlockReference.
			var block_ = blocks.GetBlockPath(typeof(V_101_02), GetType()).Name;

			double schachtDepth = shaft != null ? shaft.Schachttiefe : 0d;

			// Only the BEZEICHNUNG tag gets a colour, the shaft colour manager's object colour;
			// the other tags have no entry.
			var color = new Dictionary<string, Color>();
			var name_color = drawer.Shaft.ColorManager.ObjectColor.GetObjectColor();

			color.Add("BEZEICHNUNG", name_color);

			var blockReference =  CADBlockHelper.CreateBlockReference(data.Tr, data.Bt, data.Btr, block_, position, atts, color);

			// Unlike DMP, the factors come from the SMP length and width with no 0.625 fallback in
			// this method, and the attributes stay visible.
			CADBlockHelper.ScaleBlockReference(data.Tr, blockReference, length, width, 1d);

			return blockReference;
		}
    }
}
