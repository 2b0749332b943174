/*
 * Places a block reference for one point of a sewage object, tagged only with designation, drawer
 * type name and height, without drainage kind or operator. Unlike the Shared drawer beside it, it
 * neither scales the block nor hides its attributes, and returns what
 * MainDrawer.CreateBlockReference yields for V_101_23 and this type.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Geometries.Geometriedatens;
using System.Collections.Generic;

namespace CadPlugin.Inventories.DrawerControllers.MainDrawers.V_101_23s.Drawers {

    class SBW : ICustomDrawer, ICustomDrawerPunkt {
        public BlockReference Draw(TransactionData data, SewageObject obj,  Punkt point, Point3d position, BlockAssociations blocks, Inventories.Drawers.DrawerManager drawer) {


            var _obj = obj.Abwasser;

            var tags = new Dictionary<string, string>();
            tags.Add("BEZEICHNUNG", _obj.Objektbezeichnung);
            tags.Add("TYPE", GetType().Name);
            tags.Add("HOEHE", DoubleHelper.ToStringInvariant( position.Z));

            var blockPath = blocks.GetBlockPath( typeof(V_101_23), GetType()).Name;

            return MainDrawer.CreateBlockReference(data, typeof(V_101_23), GetType(), blocks, _obj, point, position, tags);
        }
    }
}
