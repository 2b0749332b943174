/*
 * Builds the block reference for one point of a sewage object under the V_101_01 main drawer. It
 * writes name, class name and height attributes, then scales the reference by the shaft cover
 * length when one is recorded and hides its attributes. The scaling and hiding calls work through
 * the caller's transaction data.Tr on the reference that MainDrawer.CreateBlockReference has just
 * returned, so they must run after it.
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

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_01s.Drawers
{
    class DMP : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            AbwassertechnischeAnlagen objAbw = obj.Abwasser;

            var attributes = new System.Collections.Generic.Dictionary<string, string>();
            attributes.Add(ATTRIBUT_TAGS.BEZEICHNUNG, objAbw.Objektbezeichnung);
            // GetType().Name is the runtime class name, so the TYPE attribute reads "DMP" here.
            attributes.Add(ATTRIBUT_TAGS.TYPE, GetType().Name);
            attributes.Add(ATTRIBUT_TAGS.HOEHE, position.Z.ToStringInvariant());
            var blockReference = MainDrawer.CreateBlockReference(data, typeof(V_101_01), GetType(), blocks, objAbw, point, position, attributes);

            // Default scale, kept when there is no shaft, no cover or no set LaengeDeckel. For
            // example, a cover with LaengeDeckel 0.8 passes 0.8 to ScaleBlockReference; otherwise
            // 0.625 is passed.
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

            CadPlugin.Common.CADBlockHelper.MakeAttributesInvisible(blockReference, data.Tr);

            return blockReference;
        }
    }
}
