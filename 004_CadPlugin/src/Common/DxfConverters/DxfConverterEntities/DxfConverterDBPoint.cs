/*
 * Converts a DBPoint to and from a TypedValue array using DXF group codes: 10 for position, 5 for
 * handle, 39 for thickness and 62 for colour, after a type-name entry from the base class.
 * LoadEntity checks that type tag, creates a new DBPoint through the transaction wrapper, and
 * fills it with LoadToEntity. The saved handle is not applied on load.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

using CadPlugin.Common.DxfConverters;

using MyExceptions;

using System;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.Common.DxfConverters.DxfConverterEntities
{
    class DxfConverterDBPoint:DxfConverterBase, IDxfConverterEntity
    {
        public TypedValue[] SaveEntity(TransactionWrapper tw, Entity e)
        {
            var p = e as DBPoint;
            if (p == null)
                throw new MyExceptions.NotSupportedException(e?.GetType().Name + " is not a DBPoint!", null);
            var result = new List<TypedValue> { 
                SaveTypeName(p),
                new TypedValue ( 10, p.Position),
                new TypedValue ( 5, p.ObjectId.Handle),
                new TypedValue ( 39, p.Thickness)
            };
            // Colour is written only when it is set explicitly, so ByLayer or ByBlock points carry
            // no 62 entry and loading leaves the target's colour unchanged.
            if (p.Color.ColorMethod == ColorMethod.ByColor)
                result.Add(new TypedValue(62, p.Color));
            return result.ToArray();
        }
        public void LoadToEntity(TransactionWrapper tw, TypedValue[] v, Entity e)
        {
            var p = e as DBPoint;
            if (p == null)
                throw new MyExceptions.NotSupportedException(e.GetType().Name + " is not a DBPoint!", null);
            // Keying by group code makes a repeated code throw, and a missing 10 or 39 entry
            // throws on lookup.
            var d = v.ToDictionary(x => (DxfCode)x.TypeCode, y => y.Value);
            p.Position = (Point3d)d[DxfCode.XCoordinate];
            p.Thickness = (double)d[DxfCode.Thickness];
            if(d.ContainsKey(DxfCode.Color))
                p.Color = (Color)d[DxfCode.Color];
        }
        public Entity LoadEntity(TransactionWrapper tw, TypedValue[] v)
        {
            if (!IsOfType<DBPoint>(v))
                throw new MyExceptions.NotSupportedException(GetTypeName(v).GetType().Name + " is not a DBPoint!", null);
            var p = tw.CreateEntity<DBPoint>();
            LoadToEntity(tw, v, p);
            return p;
        }
    }
}
