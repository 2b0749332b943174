/*
 * Describes an adapted item by its name and associated CAD object ids. Three flags report whether
 * a CAD object and a geometry are assigned and whether an Isybau geometry exists.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Inventories.GeometryAssignment.Data
{
    interface IAdapter
    {
        string Name { get; }
        IEnumerable<ObjectId> GetAssociatedObjectIds();
        bool IsCadObjectAssigned { get; }
        bool IsGeometryAssigned { get; }
        bool IsybauGeometryExists { get; }
    }
}
