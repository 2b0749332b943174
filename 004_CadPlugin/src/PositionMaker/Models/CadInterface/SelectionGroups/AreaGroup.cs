/*
 * Sums the areas of closed polylines chosen by the user. GetFilter admits a closed LWPOLYLINE, or
 * a POLYLINE whose flags in DXF group 70 are closed, optionally together with the 3D-polyline bit
 * 8. PerformCalculation opens each selected id in the shared transaction and adds its Curve.Area.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Common;
using System.Collections.Generic;
namespace CadPlugin.PositionMaker.Models.CadInterface.SelectionGroups
{
    class AreaGroup : ISelectionGroup
    {
        public SelectionFilter GetFilter()
        {
            // Group 70 is matched by equality. An LWPOLYLINE with flags 129 (closed plus bit 128)
            // therefore fails the filter even though it is closed.
            int closedPolyline = 1;
            TypedValue[] types =
            {
                   new TypedValue((int)DxfCode.Operator, "<or"),
                        new TypedValue((int)DxfCode.Operator, "<and"),
                            new TypedValue( 0, "LWPOLYLINE" ),
                            new TypedValue( 70, closedPolyline),
                        new TypedValue((int)DxfCode.Operator, "and>"),
                        new TypedValue((int)DxfCode.Operator, "<and"),
                            new TypedValue(0, "POLYLINE" ),
                            new TypedValue((int)DxfCode.Operator, "<or"),
                                new TypedValue( 70, closedPolyline),
                                new TypedValue( 70, 8 | closedPolyline),
                            new TypedValue((int)DxfCode.Operator, "or>"),
                        new TypedValue((int)DxfCode.Operator, "and>"),
                   new TypedValue((int)DxfCode.Operator, "or>"),
             };
            return new SelectionFilter(types);
        }

        public double PerformCalculation(TransactionData data,IEnumerable<ObjectId> objects)
        {
            double area = 0d;
            foreach (var id in objects)
            {
                var o = data.Tr.GetObjectRead<DBObject>(id);
                // The cast relies on the ids coming from a selection made with GetFilter, where
                // every match is a polyline and therefore a Curve.
                var curve = o as Curve;
                area += curve.Area;
            }
            return area;
        }

        public string DisplayMessage { get; } = "Select closed Polyline objects for area calculation:";
    }
}
