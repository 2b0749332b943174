/*
 * Converts an entity to and from an array of DXF typed values, either filling an existing entity
 * or creating a new one.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Common.DxfConverters
{
    interface IDxfConverterEntity
    {
        void LoadToEntity(TransactionWrapper tw, TypedValue[] v, Entity e);
        Entity LoadEntity(TransactionWrapper tw, TypedValue[] v);
        TypedValue[] SaveEntity(TransactionWrapper tw, Entity e);
    }
}
