/*
 * Declares a contract for producing copies of entities through a given transaction wrapper.
 */
using Autotrack.Models.Standards;
using Autotrack.Views;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Models.Drawing
{
    public interface IDrawerDuplicate
    {
        IEnumerable<Entity> GetCopy(TransactionWrapper tw);
    }
}
