using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;
using System.Collections.Generic;
using CadPlugin.Inventories.Shafts;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using MyUtilities.Extensions;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_31s.Drawers
{
	/// <summary>
	/// SBO "SBW": "Schachtbauwerk"
	/// </summary>
	class SBW : ICustomDrawer, ICustomDrawerPunkt
	{
		/// <summary>
		/// SBW class creator. Created object will have <b>V.GetType().Name</b> as main block file, and 
		/// t inserted block as layer block.
		/// </summary>
		public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
		{
			var abwasser = obj.Abwasser;

			// SBW carries only the name, type and height. It gets no ART, BETREIBER, scaling or
			// hiding of attributes, so its attributes stay visible at the block's own size.
			var atts = new Dictionary<string, string>
			{
				{ "BEZEICHNUNG", abwasser.Objektbezeichnung },
				{ "TYPE", GetType().Name },
				{ "HOEHE", position.Z.ToStringInvariant() },
			};

			var block_ = blocks.GetBlockPath(typeof(V_101_31), GetType()).Name;

			// The block file is chosen from V_101_31 together with this class name, so renaming
			// SBW changes which block is looked up.
			return MainDrawer.CreateBlockReference(data, typeof(V_101_31), GetType(), blocks, abwasser, point, position, atts);
		}
    }


	/// <summary>
	/// SBO "Shared": Created using <c>SewageObjectViewTypes.Shared</c> object view type.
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

			// Dictionary keys must match the attribute tags in the block. The height is written
			// culture-invariant, so 12.5 stays "12.5" and never becomes "12,5".
			var atts = new Dictionary<string, string>
			{
				{ "BEZEICHNUNG", abwasser.Objektbezeichnung },
				{ "TYPE", GetType().Name },
				{ "ART", abwasser.Entwaesserungsart },
				{ "HOEHE", position.Z.ToStringInvariant() },
			};

			// BETREIBER is added only when an owner is found. Blocks for objects without one keep
			// the block's default value.
			var betreiber = abwasser?.GetOwner();

			if (betreiber != null)
				atts.Add("BETREIBER", betreiber);

			// typeof(V_101_31) and GetType() together choose the block file, so this class name
			// must match a block configured under this type.
			var blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_31), GetType(), blocks, abwasser, point, position, atts);

			// Skalierung bei Schächten: Nwwendet den Deckeldurchmesser, falls dieser gesetzt ist
			double deckelDurchmesser_in_m = 0.625;

			// Objects without a shaft, or shafts without a cover, keep the 0.625 m default. A set
			// LaengeDeckel, for example 0.8, replaces it.
			if (ShaftSewageObjectHelper.GetSchacht(abwasser) is Schacht schacht)
			{
				if (schacht.Abdeckung is Abdeckung abdeckung)
				{
					if (abdeckung.LaengeDeckelIsSet)
						deckelDurchmesser_in_m = abdeckung.LaengeDeckel;
				}
			}

			// One factor scales the block uniformly. A 0.8 m cover gives a scale of 0.8 when the
			// block is drawn at unit size.
			CADBlockHelper.ScaleBlockReference(data.Tr, blockReference, deckelDurchmesser_in_m);

			// This runs after scaling, on the finished reference, so the attribute values stay
			// stored but are not shown.
			CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr); // Make attributes invisible => are added by Org Block

			return blockReference;
		}
    }
}
