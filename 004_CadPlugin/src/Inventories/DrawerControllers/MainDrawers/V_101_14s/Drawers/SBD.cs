/*
 * Places one point as a block reference for V_101_14 and SBD, with name, class name, drainage
 * type, elevation to three decimals and an optional owner as attributes. Unlike its siblings it
 * also passes a color map, so the BEZEICHNUNG attribute gets the color ColorAssociations assigns
 * to the drainage type. Scaling follows the shared rule: the shaft cover's lid length when set,
 * otherwise 0.625. The attributes are hidden afterwards.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using CadPlugin.Inventories.Colors;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers
{
    class SBD : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
        {
            var sy = obj.Abwasser;
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("BEZEICHNUNG", sy.Objektbezeichnung);
            properties.Add("TYPE", this.GetType().Name);
            properties.Add("ART", sy.Entwaesserungsart);
            properties.Add("HOEHE", position.Z.ToStringInvariant(3));
            var owner = sy?.GetOwner();
            if (owner != null) properties.Add("BETREIBER", owner);
            var instancesColor = new Dictionary<string, Color>() { { "BEZEICHNUNG", ColorAssociations.GetEntwaesserungColor(sy.Entwaesserungsart) } };
            var br = MainDrawer.CreateBlockReference(data, typeof(V_101_14), this.GetType(), blocks, sy, point, position, properties, instancesColor);
            double scale = 0.625;
            var s = sy.GetSchacht();
            if (s != null) if (s.Abdeckung != null)
                {
                    var cover = s.Abdeckung;
                    if (cover.LaengeDeckelIsSet) scale = cover.LaengeDeckel;
                }

            CADBlockHelper.ScaleBlockReference(data.Tr, br, scale);
            CADBlockHelper.MakeAttributesInvisible(br, data.Tr);
            return br;
        }
    }
}
