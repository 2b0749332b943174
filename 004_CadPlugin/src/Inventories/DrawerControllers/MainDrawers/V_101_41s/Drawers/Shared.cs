/*
 * Draws a point of a V_101_41 object as a block reference. The attributes hold name, type,
 * drainage kind, height from the position's Z and, if known, the owner. MainDrawer resolves the
 * block from V_101_41 and this drawer type and inserts it. The block is then scaled and its
 * attributes hidden.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.DrawerControllers.Helpers;
using Isybau2015.ReferenceTables.G;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_41s.Drawers
{
    internal class Shared : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj,
            Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens.Punkt point,
            Point3d position,
            BlockAssociations blocks, DrawerManager drawer)
        {
            var sewageObject = obj.Abwasser;

            var att = new Dictionary<string, string>();
            att.Add(Attributes.BEZEICHNUNG, sewageObject.Objektbezeichnung);
            att.Add(Attributes.TYPE, GetType().Name);
            att.Add(Attributes.ART, sewageObject.Entwaesserungsart);
            att.Add(Attributes.HOEHE, DoubleHelper.ToStringInvariant(position.Z, 3));
            var owner = sewageObject?.GetOwner();
            // BETREIBER is added only when GetOwner returns a value.
            if (owner != null)
                att.Add(Attributes.BETREIBER, owner);
            var blockRef = MainDrawer.CreateBlockReference(data, typeof(V_101_41), GetType(), blocks, sewageObject, point, position, att);

            // Used as the scale unless the shaft has a cover whose LaengeDeckel is set. For
            // example, a LaengeDeckel of 0.7 scales the block by 0.7.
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
