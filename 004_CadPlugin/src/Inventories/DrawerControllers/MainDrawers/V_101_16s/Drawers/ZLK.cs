/*
 * Builds the block reference for one point under V_101_16. It writes attributes for name, class
 * name, drainage type, height and, when known, operator. It then scales the reference by the shaft
 * cover length or a fixed default and hides its attributes. Both follow-up calls work through
 * data.Tr on the reference just created.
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

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_16s.Drawers
{
    class ZLK : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            AbwassertechnischeAnlagen objAbw = obj.Abwasser;

            var attributes = new System.Collections.Generic.Dictionary<string, string>();

            //additional additional Attributes
            attributes.Add(ATTRIBUT_TAGS.BEZEICHNUNG, objAbw.Objektbezeichnung);
            // TYPE holds the runtime class name, here "ZLK".
            attributes.Add(ATTRIBUT_TAGS.TYPE, GetType().Name);
            attributes.Add(ATTRIBUT_TAGS.ART, objAbw.Entwaesserungsart);
            attributes.Add(ATTRIBUT_TAGS.HOEHE, position.Z.ToStringInvariant());
            // When GetOwner gives null, the operator attribute is left out rather than written
            // empty.
            var owner = objAbw == null ? null : SewageObjectHelpers.GetOwner(objAbw);
            if (owner != null)
                attributes.Add(ATTRIBUT_TAGS.BETREIBER, owner);


            var blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_16), GetType(), blocks, objAbw, point, position, attributes);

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

            // Called last, on the reference after it has been scaled.
            CadPlugin.Common.CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr);

            return blockReference;
        }
    }
}
