/*
 * Builds the block reference for one point under V_101_17 with the same attributes as KOP. It also
 * passes a colour map that ties the name attribute to a colour chosen from the object's drainage
 * type. After creation, it scales the reference by the shaft cover length or a default and hides
 * its attributes, both through data.Tr.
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
using Autodesk.AutoCAD.Colors;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s.Drawers
{
    class SBD : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            AbwassertechnischeAnlagen objAbw = obj.Abwasser;

            var attributes = new System.Collections.Generic.Dictionary<string, string>();

            //additional additional Attributes
            attributes.Add(ATTRIBUT_TAGS.BEZEICHNUNG, objAbw.Objektbezeichnung);
            // TYPE holds the runtime class name, here "SBD".
            attributes.Add(ATTRIBUT_TAGS.TYPE, GetType().Name);
            attributes.Add(ATTRIBUT_TAGS.ART, objAbw.Entwaesserungsart);
            attributes.Add(ATTRIBUT_TAGS.HOEHE, position.Z.ToStringInvariant());
            // When GetOwner gives null, the operator attribute is left out rather than written
            // empty.
            var owner = objAbw == null ? null : SewageObjectHelpers.GetOwner(objAbw);
            if (owner != null)
                attributes.Add(ATTRIBUT_TAGS.BETREIBER, owner);

            var blockLayerColorMatching = new Dictionary<string, Color>();
            // The name colour follows Entwaesserungsart, not the shaft object colour that SMP
            // uses.
            var colorBasedOnSewerageType = CadPlugin.Inventories.Colors.ColorAssociations.GetEntwaesserungColor(objAbw.Entwaesserungsart);
            blockLayerColorMatching.Add(ATTRIBUT_TAGS.BEZEICHNUNG, colorBasedOnSewerageType);


            var blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_17), GetType(), blocks, objAbw, point, position, attributes,blockLayerColorMatching);

            // Default scale, replaced only when the shaft, its cover and a set LaengeDeckel all
            // exist. For example, LaengeDeckel 0.8 passes 0.8 to ScaleBlockReference.
            double ANormal = 0.625;
            {
                var schacht = ShaftSewageObjectHelper.GetSchacht(objAbw);
                if (schacht != null)
                {
                    var abdeckung = schacht.Abdeckung;
                    if (abdeckung != null)
                    {
                        if (abdeckung.LaengeDeckelIsSet)
                            ANormal = abdeckung.LaengeDeckel;
                    }
                }
            }
            CadPlugin.Common.CADBlockHelper.ScaleBlockReference(data.Tr, blockReference, ANormal, false);
            // Hidden after scaling, on the same reference.
            CadPlugin.Common.CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr);

            return blockReference;

        }

    }
}
