/*
 * Sums the lengths of lines and open polylines chosen by the user. GetFilter admits LINE entities,
 * an LWPOLYLINE whose group 70 flags equal 0, or a POLYLINE whose flags equal 0 or 8 (the open 3D
 * form). PerformCalculation opens each id in the shared transaction and adds the curve's length
 * along its path.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.Common;
using System.Collections.Generic;
namespace CadPlugin.PositionMaker.Models.CadInterface.SelectionGroups
{
    class LengthGroup : ISelectionGroup
    {
        public SelectionFilter GetFilter()
        {
            // Group 70 is compared by equality, so an open polyline with extra flags such as bit
            // 128 is not selected.
            int noClosedPolyLine = 0;

            TypedValue[] types =
            {
                   new TypedValue((int)DxfCode.Operator, "<or"),
                        new TypedValue( (int)DxfCode.Start, "LINE"),
                        new TypedValue((int)DxfCode.Operator, "<and"),
                            new TypedValue(0, "LWPOLYLINE" ),
                            new TypedValue( 70, noClosedPolyLine),
                        new TypedValue((int)DxfCode.Operator, "and>"),
                        new TypedValue((int)DxfCode.Operator, "<and"),
                            new TypedValue(0, "POLYLINE" ),
                        new TypedValue((int)DxfCode.Operator, "<or"),
                            new TypedValue( 70, noClosedPolyLine),
                            new TypedValue( 70, 8 | noClosedPolyLine),
                        new TypedValue((int)DxfCode.Operator, "or>"),
                    new TypedValue((int)DxfCode.Operator, "and>"),
                    new TypedValue((int)DxfCode.Operator, "or>"),
             };         
            return new SelectionFilter(types);
        }
        public double PerformCalculation(TransactionData data,IEnumerable<ObjectId> objects)
        {
            double length = 0d;
            foreach (var id in objects)
            {
                var o = data.Tr.GetObjectRead<DBObject>(id);
                var curve = o as Curve;
                // The distance from the start to the end parameter is the full path length. For
                // example, a line from (0,0) to (3,4) adds 5.
                length += curve.GetDistanceAtParameter(curve.EndParam);
            }
            return length;
        }

        public string DisplayMessage { get; } = "Select Line and Polyline objects for length calculation:";
    }
}
