/*
 * Draws one point of a sewage object as a block reference found for V_101_11 and RA. The
 * attributes hold the object name, the class name RA, the elevation to three decimals and the
 * drainage type, and an owner is added only when GetOwner returns one. The reference is scaled by
 * 0.625, or by the cover's lid length when the shaft has a cover with that length set, and its
 * attributes are made invisible.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_11s.Drawers
{
    class RA : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
        {
            var sy = obj.Abwasser;
            Dictionary<string, string> properties = new Dictionary<string, string>();
            properties.Add("BEZEICHNUNG", sy.Objektbezeichnung);
            properties.Add("TYPE", this.GetType().Name);
            properties.Add("HOEHE", position.Z.ToStringInvariant(3));
            properties.Add("ART", sy.Entwaesserungsart);
            var owner = sy?.GetOwner();
            if (owner != null) properties.Add("BETREIBER", owner);
            var br = MainDrawer.CreateBlockReference(data, typeof(V_101_11), this.GetType(), blocks, sy, point, position, properties);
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
