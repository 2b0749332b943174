using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace SlopeMarker.Marking.Services
{
    /// <summary>
    /// Holds basic info for <see cref="LineDrawerService"/>.
    /// </summary>
    public class ShortLineDrawParams
    {
        /// <summary>
        /// Index of the source point.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Original source point before any adjustments.
        /// </summary>
        public Point3d Point { get; set; }

        /// <summary>
        /// Determins the end point of the line.
        /// </summary>
        public Point3d? EndPoint { get; set; }

        /// <summary>
        /// List of 3rd points which were calculated but not used in any way.
        /// </summary>
        public List<IgnoredPoint> IgnoredPoints { get; set; }
    }

    /// <summary>
    /// A calculated point that was not used, together with the reason it was set aside.
    /// </summary>
    public class IgnoredPoint
    {
        public Point3d Point { get; set; }
        public string Reason { get; set; }
    }
}
