/*
 * Builds the block reference for one point under V_101_17 with only name, class name and height
 * attributes. It returns MainDrawer.CreateBlockReference's result directly, without the scaling
 * and attribute hiding that KOP and SBD apply.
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
using Autodesk.AutoCAD.Runtime;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_17s.Drawers
{
    class SBW : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, CadPlugin.Inventories.Drawers.DrawerManager drawer)
        {
            AbwassertechnischeAnlagen objAbw = obj.Abwasser;

            var attributes = new System.Collections.Generic.Dictionary<string, string>();

            //additional additional Attributes
            attributes.Add(ATTRIBUT_TAGS.BEZEICHNUNG, objAbw.Objektbezeichnung);
            // TYPE holds the runtime class name, here "SBW".
            attributes.Add(ATTRIBUT_TAGS.TYPE, GetType().Name);
            // The height comes from the passed position, not read from point.
            attributes.Add(ATTRIBUT_TAGS.HOEHE, position.Z.ToStringInvariant());
            var blockName=blocks.GetBlockPath(typeof(V_101_17), GetType()).Name;
            // Passes the main drawer type and this class's type with blocks; no colour map is
            // given, unlike SBD.
            return MainDrawer.CreateBlockReference(data, typeof(V_101_17), GetType(), blocks, objAbw, point, position, attributes);
        }




    }
}
