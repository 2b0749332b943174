using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using CadPlugin.Inventories.Drawers;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_14s.Drawers
{
    /// <summary>
    /// Places one point as a block reference for V_101_14 and SBW with only name, class name and
    /// elevation attributes. Unlike the sibling drawers it adds no drainage type or owner, and it
    /// neither scales the block nor hides its attributes, returning the reference as
    /// CreateBlockReference builds it.
    /// </summary>
    class SBW : ICustomDrawer, ICustomDrawerPunkt
    {
        public BlockReference Draw(TransactionData data, SewageObject obj, Punkt point, Point3d position, BlockAssociations blocks, DrawerManager drawer)
        {
            var sy = obj.Abwasser;
            Dictionary<string, string> instancesData = new Dictionary<string, string>();
            instancesData.Add("BEZEICHNUNG", sy.Objektbezeichnung);
            instancesData.Add("TYPE", this.GetType().Name);
            instancesData.Add("HOEHE", position.Z.ToStringInvariant(3));
            string name = blocks.GetBlockPath(typeof(V_101_14), this.GetType()).Name;
            return MainDrawer.CreateBlockReference(data, typeof(V_101_14), this.GetType(), blocks, sy, point, position, instancesData);
        }
    }

}
