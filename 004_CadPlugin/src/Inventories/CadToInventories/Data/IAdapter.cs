/*
 * Exposes the CAD object ids associated with an adapted item as an enumerable.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.CadToInventories.Data
{
    interface IAdapter
    {
        IEnumerable<ObjectId> GetAssociatedObjectIds();
    }
}
