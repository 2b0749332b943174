using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Common;

namespace CadPlugin.PositionMaker.Models.CadInterface
{
    /// <summary>
    /// One kind of measurement of drawing objects (count, length, area): which objects the
    /// selection takes, and the sum over the selected ones.
    /// </summary>
    interface ISelectionGroup
    {
        SelectionFilter GetFilter();
        double PerformCalculation(TransactionData data, IEnumerable<ObjectId> objects);
        string DisplayMessage { get; }
    }
}
