/*
 * Holds the outcome of one cross-line calculation: the source point, the chosen hit if any, the
 * hits skipped and used, and actions to run against the drawn Line. IsPointFound defaults to false
 * until a caller sets it.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Markings.Models.Calculations
{
    class LinePointResult
    {
        public bool IsPointFound { get; set; }
        
        public int PointIndex { get; set; }

        public CalculationPoint SourcePoint { get; set; }

        public CalculationPoint IntersectionPoint { get; set; }

        public CalculationPoint OriginalIntersectionPoint { get; private set; }

        public IList<CalculationPoint> IgnoredIntersectionPoints { get; } = new List<CalculationPoint>();

        public IList<CalculationPoint> UsedIntersectionPoints { get; } = new List<CalculationPoint>();

        public List<Action<LinePointResult, Line>> PostDrawAction { get; } = new List<Action<LinePointResult, Line>>();

        /// <summary>
        /// Keeps the replaced point in OriginalIntersectionPoint. A second override stores the
        /// first override there, so the very first point is then lost.
        /// </summary>
        public void OverrideIntersectionPoint(CalculationPoint point)
        {
            this.OriginalIntersectionPoint = this.IntersectionPoint;
            this.IntersectionPoint = point;
        }

        public void AddPostDrawAction(Action<LinePointResult, Line> action)
        {
            this.PostDrawAction.Add(action);
        }
    }
}
