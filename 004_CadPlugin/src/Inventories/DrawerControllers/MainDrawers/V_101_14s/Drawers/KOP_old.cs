/*
 * Places one point as a block reference taken from the V_101_14 and KOP block association. The
 * attributes are the name, the class name KOP, the drainage type, the elevation with three
 * decimals and, when present, the owner. The scale is the shaft cover's lid length if set, else
 * 0.625, and the attributes are hidden after scaling.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers
{
    class KOP : ICustomDrawer, ICustomDrawerPunkt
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
            var br = MainDrawer.CreateBlockReference(data, typeof(V_101_14), this.GetType(), blocks, sy, point, position, properties);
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
