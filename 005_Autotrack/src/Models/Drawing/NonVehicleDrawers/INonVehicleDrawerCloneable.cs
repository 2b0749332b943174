/*
 * Declares a contract for cloning entities through a transaction wrapper, in the non-vehicle
 * drawer namespace.
 */
using MyUtilities.Geometry;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    public interface INonVehicleDrawerCloneable
    {
        IEnumerable<Entity> CloneEntities(TransactionWrapper tw);
    }
}
