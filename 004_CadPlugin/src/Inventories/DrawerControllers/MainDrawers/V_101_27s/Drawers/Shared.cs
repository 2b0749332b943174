/*
 * Places one block reference for a single point of a sewage object. An attribute map with
 * designation, drawer type name, drainage kind, height and, when found, operator is passed with
 * V_101_27, this type and the block associations to MainDrawer.CreateBlockReference. The reference
 * is then scaled, its attributes are hidden within the same transaction, and it is returned.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_27s.Drawers {

    class Shared : ICustomDrawer, ICustomDrawerPunkt {
        public BlockReference Draw(TransactionData data, SewageObject obj,  Punkt point, Point3d position, BlockAssociations blocks, Inventories.Drawers.DrawerManager drawer) {


            var _obj = obj.Abwasser;

            var tags = new Dictionary<string, string>();
            tags.Add("BEZEICHNUNG", _obj.Objektbezeichnung);
            tags.Add("TYPE", GetType().Name);
            tags.Add("ART", _obj.Entwaesserungsart);
            tags.Add("HOEHE", DoubleHelper.ToStringInvariant( position.Z));

            var owner = _obj is null ? null : SewageObjectHelpers.GetOwner(_obj);
            if (owner != null)
                tags.Add("BETREIBER", owner);

            var br = MainDrawer.CreateBlockReference(data, typeof(V_101_27), GetType(), blocks, _obj, point, position, tags);
            // Scale stays 0.625 unless the shaft record has a cover whose LaengeDeckel is set; for
            // example a cover length of 0.8 scales the block by 0.8.
            double size = .625;
            var schacht = ShaftSewageObjectHelper.GetSchacht(_obj);
            if (schacht != null) {
                if (schacht.Abdeckung != null) {
                    var abdeckung = schacht.Abdeckung;
                    if (abdeckung.LaengeDeckelIsSet)
                        size = abdeckung.LaengeDeckel;
                }
            }
            CADBlockHelper.ScaleBlockReference(data.Tr, br, size);
            br.MakeAttributesInvisible(data.Tr);
            return br;
        }
    }
}
