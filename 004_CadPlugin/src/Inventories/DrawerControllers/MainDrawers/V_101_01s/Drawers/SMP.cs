/*
 * Builds the block reference for one point under V_101_01 with attributes taken from the object,
 * its DMP point, its shaft and its inspection. It colours the name attribute with the shaft object
 * colour. Unlike the other point drawers, it resolves the block name itself through
 * blocks.GetBlockPath and calls CADBlockHelper.CreateBlockReference with data.Tr, data.Bt and
 * data.Btr. It neither scales the reference nor hides its attributes.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using System;
using CadPlugin.Common;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Knotens.Schachts;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;
using CadPlugin.SewageHelpers;
using Autodesk.AutoCAD.Colors;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s.Drawers
{
    class SMP : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            AbwassertechnischeAnlagen objAbw = obj.Abwasser;
            // Starts as the point's own height. It is overwritten by the Z of the DMP-tagged point
            // when that point exists, and it is written as DECKELHOEHE only when that point's
            // height is set.
            var Ground = position.Z;

            #region Attributes

            var attributes = new Dictionary<string, string>();
            var pDMP = SewageObjectHelpers.GetPunktByAttribut(objAbw, ATTRIBUT_TAGS.DMP);
            attributes.Add(ATTRIBUT_TAGS.BEZEICHNUNG, objAbw.Objektbezeichnung);
            attributes.Add(ATTRIBUT_TAGS.TYPE, GetType().Name);

            // SOHLHOEHE is written only when the point's Hochwert is set, but the value written is
            // position.Z.
            if (point.HochwertIsSet)
                attributes.Add(ATTRIBUT_TAGS.SOHLHOEHE, position.Z.ToStringInvariant());

            if (pDMP != null)
            {
                Ground = pDMP.GetPoint3d().Z;
                if (pDMP.PunkthoeheIsSet)
                    attributes.Add(ATTRIBUT_TAGS.DECKELHOEHE, Ground.ToStringInvariant());
            }


            double depth = 0;
            // GetSchachtDepth reports success through its return value, and TIEFE is written only
            // on true, so the initial 0 is never shown.
            if (ShaftSewageObjectHelper.GetSchachtDepth(objAbw, ref depth))
                attributes.Add(ATTRIBUT_TAGS.TIEFE, depth.ToStringInvariant());

            var shaft = ShaftSewageObjectHelper.GetSchacht(objAbw);
            // With no shaft, a new default SMPData is used, so MATERIAL and DURCHMESSER below are
            // still filled, from that default instance.
            var SMPData = shaft == null ? new ShaftSewageObjectHelper.SMPData() : ShaftSewageObjectHelper.Get_SMP_Data(shaft);

            if (shaft != null && shaft.SchachtFunktionIsSet)
            {
                var v = shaft.SchachtFunktion.ToString();
                // The value is the code, a dash and a space, then the G301 lookup; for example,
                // function 7 gives "7- " followed by the G301 text for "7".
                attributes.Add(ATTRIBUT_TAGS.FUNKTION, v + "- " + Isybau2015.ReferenceTables.G.G301.Instance.GetValue(v));
                // For function 7, a TIEFE entry added above is taken out again.
                if (shaft.SchachtFunktion == 7 && attributes.ContainsKey(ATTRIBUT_TAGS.TIEFE))
                    attributes.Remove(ATTRIBUT_TAGS.TIEFE);
            }

            attributes.Add(ATTRIBUT_TAGS.MATERIAL, SMPData.Material);

            var owner = objAbw == null ? null : SewageObjectHelpers.GetOwner(objAbw);
            if (owner != null)
                attributes.Add(ATTRIBUT_TAGS.BETREIBER, owner);



            // Same code-plus-lookup form as FUNKTION, but with " - " as separator and table G105.
            attributes.Add(ATTRIBUT_TAGS.STATUS, objAbw.Status.ToString() + " - " + Isybau2015.ReferenceTables.G.G105.Instance.GetValue(objAbw.Status.ToString()));

            var DN = SMPData.Laenge;
            attributes.Add(ATTRIBUT_TAGS.DURCHMESSER, DN.ToStringInvariant());

            // DATE_INSP is added only when both the inspection data and its optical inspection
            // exist.
            if (obj.Inspizierte != null && obj.Inspizierte.OptischeInspektion != null)
            {
                attributes.Add(ATTRIBUT_TAGS.DATE_INSP, obj.Inspizierte.OptischeInspektion.InspektionsdatumFormatted);
            }
            #endregion

            var blockName = blocks.GetBlockPath(typeof(V_101_01), GetType()).Name;

            var blockLayerColorMatching = new Dictionary<string, Color>();
            var bezeichnungsColor = drawer.Shaft.ColorManager.ObjectColor.GetObjectColor();
            blockLayerColorMatching.Add(ATTRIBUT_TAGS.BEZEICHNUNG, bezeichnungsColor);

            var blockReference = CadPlugin.Common.CADBlockHelper.CreateBlockReference(data.Tr, data.Bt, data.Btr, blockName,
                position, attributes, blockLayerColorMatching);

            return blockReference;
        }
    }
}
