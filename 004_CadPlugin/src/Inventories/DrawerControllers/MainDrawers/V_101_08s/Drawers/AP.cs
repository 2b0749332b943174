/*
 * Draws a V_101_08 point as a block reference that carries name, type, height, drainage kind and,
 * when one is found, the connection kind. MainDrawer resolves the block from V_101_08 and AP and
 * inserts it. The block is then scaled by the shaft cover length, or by 0.625 by default, and its
 * attributes are hidden in the same transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.DrawerControllers.Helpers;
using Isybau2015.ReferenceTables.G;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_08s.Drawers
{
    internal class AP : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data,
            SewageObject obj,
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt point,
            Point3d position,
            BlockAssociations blocks,
            DrawerManager drawer)
        {
            var sewageObject = obj.Abwasser;

            var att = new Dictionary<string, string>();
            att.Add(Attributes.BEZEICHNUNG, sewageObject.Objektbezeichnung);
            att.Add(Attributes.TYPE, GetType().Name);
            att.Add(Attributes.HOEHE, DoubleHelper.ToStringInvariant(position.Z, 3));
            att.Add(Attributes.ART, sewageObject.Entwaesserungsart);

            // Each as-cast yields null when the element is not a Kante holding a Haltung. Only
            // objects with that nesting get a connection kind.
            string Artanschluss = ((sewageObject.Auswahlelement as Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kante)?.Auswahlelement as
                Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts.Kantes.Haltung)?.Anschlussdaten.Anschlussart;
            if (Artanschluss != null)
            {
                // The code is replaced by its G206 text, and only that text goes into the block.
                var value = Isybau2015.ReferenceTables.G.G206.Instance.GetValue(Artanschluss);
                att.Add(Attributes.ARTANSCHLUSS, value);
            }

            var blockRef = MainDrawer.CreateBlockReference(data, typeof(V_101_08), GetType(), blocks, sewageObject, point, position, att);

            // This default scale is replaced only when the object's shaft has a cover whose
            // LaengeDeckel is set.
            double standartDim_Value = 0.625;
            var x = ShaftSewageObjectHelper.GetSchacht(sewageObject);
            if (x != null)
            {
                if (x.Abdeckung != null)
                {
                    var abdeck = x.Abdeckung;
                    if (abdeck.LaengeDeckelIsSet)
                        standartDim_Value = abdeck.LaengeDeckel;
                }
            }

            CADBlockHelper.ScaleBlockReference(data.Tr, blockRef, standartDim_Value);
            CADBlockHelper.MakeAttributesInvisible(blockRef, data.Tr);

            return blockRef;
        }
    }
}
