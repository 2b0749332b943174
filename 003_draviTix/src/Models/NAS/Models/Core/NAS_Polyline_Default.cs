using System.Collections.Generic;
using System.Linq;
using MyUtilities.Geometry;

namespace _draviTix.Models.NAS.Models.Core
{
    /// <summary>
    /// One piece of an outline as the file gives it: a straight line string through its points, or
    /// an arc through three points (start, a point on the arc, end).
    /// </summary>
    public class NASSegment
    {
        public NASSegment(bool isArc, IEnumerable<Point2d> points)
        {
            IsArc = isArc;
            Points = points.ToList();
        }

        public bool IsArc { get; }
        public List<Point2d> Points { get; }
    }

    /// <summary> A NAS object with a line or area geometry, drawn as a polyline (and hatched). </summary>
    public class NAS_Polyline_Default : NASItemNode
    {
        public List<NASSegment> Segments { get; } = new List<NASSegment>();

        /// <summary>
        /// Whether the general polyline drawing draws this object: it has a geometry. Parcels and
        /// buildings have drawers of their own.
        /// </summary>
        public virtual bool HasDrawControl => Segments.Any();
    }
}
