/*
 * Counts the points and circles chosen by the user. The filter matches the entity type (DXF code
 * 0) against POINT or CIRCLE, and the count is returned as a double to fit the shared group
 * interface.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Common;
using System.Collections.Generic;
using System.Linq;

namespace CadPlugin.PositionMaker.Models.CadInterface.SelectionGroups
{
    class CountingGroup : ISelectionGroup
    {
        public SelectionFilter GetFilter()
        {
            TypedValue[] types =
            {
                   new TypedValue((int)DxfCode.Operator, "<or"),
                        new TypedValue((int)DxfCode.Start, "POINT"),
                        new TypedValue((int)DxfCode.Start, "CIRCLE"),
                    new TypedValue((int)DxfCode.Operator, "or>"),
             };

            return new SelectionFilter(types);
        }

        public double PerformCalculation(TransactionData data, IEnumerable<ObjectId> objects)
        {
            // Each selected id counts once without being opened, so three points and two circles
            // give 5.0.
            return objects.Count();
        }

        public string DisplayMessage { get; } = "Select Point and Circle objects for counting:";
    }
}
