/*
 * Holds the outcome of one source point: whether an intersection was found, its running index, the
 * source and chosen intersection points, the candidate lists, and any callbacks that receive this
 * result together with a Line.
 */
using CadPlugin.Common;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace SlopeMarker.Marking.Services
{
    internal class Result
    {
        public List<Action<Result, Line>> PostDrawAction { get; } = new List<Action<Result, Line>>();

        public bool IsPointFound { get; set; }

        public int PointIndex { get; set; }

        public CalculationPoint SourcePoint { get; set; }

        public CalculationPoint IntersectionPoint { get; set; }
        public CalculationPoint OriginalIntersectionPoint { get; private set; }

        public IList<CalculationPoint> IgnoredIntersectionPoints { get; } = new List<CalculationPoint>();
        public IList<CalculationPoint> UsedIntersectionPoints { get; } = new List<CalculationPoint>();


        /// <summary>
        /// Keeps the replaced point in OriginalIntersectionPoint. A second override overwrites it,
        /// so only the point before the latest override survives.
        /// </summary>
        public void OverrideIntersectionPoint(CalculationPoint point)
        {
            OriginalIntersectionPoint = IntersectionPoint;
            IntersectionPoint = point;
        }

        /// <summary>
        /// Shortcut for adding to PostDrawAction, which is also writable directly through its list.
        /// </summary>
        public void AddPostDrawAction(Action<Result, Line> action) => PostDrawAction.Add(action);
    }
}
