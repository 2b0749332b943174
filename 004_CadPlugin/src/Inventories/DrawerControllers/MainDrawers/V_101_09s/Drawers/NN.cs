/*
 * Point drawer of kind 9 that inserts the block associated with V_101_09 and NN. It fills the
 * block's attributes from the object, scales it to the shaft cover size and hides its attributes.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using MyUtilities.Geometry;
using Point3d = Autodesk.AutoCAD.Geometry.Point3d;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_09s.Drawers
{
    internal class NN : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
        {
            var ab = obj.Abwasser;

            var attributes = new Dictionary<string, string>();
            attributes.Add("BEZEICHNUNG", ab.Objektbezeichnung);
            attributes.Add("TYPE", GetType().Name);
            // HOEHE is the Z of the insertion position, written with three decimals.
            attributes.Add("HOEHE", position.Z.ToStringInvariant(3));
            attributes.Add("ART", ab.Entwaesserungsart);
            var tmp = SewageObjectHelpers.GetOwner(obj.Abwasser);

            // BETREIBER is added only when an owner is found, so the block lacks that value
            // otherwise.
            if (tmp != null) attributes.Add("BETREIBER", tmp);

            var br = MainDrawer.CreateBlockReference(data, typeof(V_101_09), GetType(), blocks, ab, point, position, attributes);

            // The scale defaults to 0.625 and is replaced by LaengeDeckel only when the shaft has
            // a cover with that length set.
            var coverDiameter = 0.625;
            var schacht = ab.GetSchacht();
            if (schacht != null)
                if (schacht.Abdeckung != null)
                {
                    var a = schacht.Abdeckung;
                    if (a.LaengeDeckelIsSet) coverDiameter = a.LaengeDeckel;
                }

            CADBlockHelper.ScaleBlockReference(data.Tr, br, coverDiameter, false);
            CADBlockHelper.MakeAttributesInvisible(br, data.Tr);

            return br;
        }
    }
}
