/*
 * Takes short lines in drawing order and anchors on the last line that crossed nothing. Each later
 * line that crosses that anchor is queued instead of kept. When the next non-crossing line
 * arrives, the queued lines get their end points spread evenly along the second curve, between the
 * anchor's end and the new line's end. They are also moved to the fix layer, and the new line
 * becomes the anchor. Add must be called in the order the lines were drawn.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace SlopeMarker.Marking.Services
{
    internal class IntersectionFixService
    {
        private static string Layer = "1234_Intersection_fix";


        /// <summary>
        /// Reports only the most recent Add: true means that line crossed the anchor and was
        /// queued.
        /// </summary>
        public bool IsLastIntersected { get; private set; }
        private Curve _pl1 { get; }
        private Curve _pl2 { get; }
        private LineWrapper _shortLine = null;
        private readonly List<LineWrapper> _intersectLines = new List<LineWrapper>();
        private Point3dCollection _intersectionPoints = new Point3dCollection();


        public IntersectionFixService(TransactionWrapper tw, Curve pl1, Curve pl2)
        {
            _pl1 = pl1;
            _pl2 = pl2;
            tw.Db.AddLayerIfDoesntExist(Layer);
        }


        public void Add(LineWrapper newShortLine)
        {
            // A line is checked only against the anchor, not against the lines already queued.
            var intersectFirst = DoesIntersectFirst(newShortLine);
            if (intersectFirst)
            {
                _intersectLines.Add(newShortLine);
            }
            else
            {
                // The spacing uses the old anchor, so the anchor may only be replaced after
                // FixLines.
                FixLines(newShortLine);
                _shortLine = newShortLine;
            }

            IsLastIntersected = intersectFirst;
        }

        /// <summary>
        /// Returns false while there is no anchor yet, so the first line always becomes the anchor.
        /// Intersect.OnBothOperands counts only crossings that lie within both segments, not on
        /// their extensions.
        /// </summary>
        private bool DoesIntersectFirst(LineWrapper line)
        {
            if (_shortLine == null)
            {
                return false;
            }

            _intersectionPoints.Clear();
            _shortLine.Line.IntersectWith(line, Intersect.OnBothOperands, _intersectionPoints, System.IntPtr.Zero, System.IntPtr.Zero);

            if (_intersectionPoints.Count == 0)
            {
                return false;
            }

            _intersectionPoints.Clear();
            return true;
        }

        private void FixLines(Line newShortLine)
        {
            if (!_intersectLines.Any())
            {
                return;
            }

            var start = _pl1.GetDistAtPoint(((Curve)_shortLine.Line).StartPoint);
            var start1 = _pl1.GetDistAtPoint(newShortLine.StartPoint);

            var end = _pl2.GetDistAtPoint(_shortLine.Line.EndPoint);
            var end1 = _pl2.GetDistAtPoint(newShortLine.EndPoint);
            var length = end1 - end;
            // The span is split into count + 2 steps, and the loop places only count ends. For
            // example, end 10, end1 22 and two queued lines give step 3, which puts the ends at 13
            // and 16. If end1 is less than end, the step is negative and the ends move backwards
            // along the curve.
            var step = length / (_intersectLines.Count + 2);

            var current = end + step;
            for (int i = 0; i < _intersectLines.Count; i++)
            {
                var line = _intersectLines[i];
                line.Line.Layer = Layer;
                line.Line.EndPoint = _pl2.GetPointAtDist(current);
                current += step;
            }

            // The queue is emptied so these lines are not moved again by a later fix.
            _intersectLines.Clear();
        }
    }
}
