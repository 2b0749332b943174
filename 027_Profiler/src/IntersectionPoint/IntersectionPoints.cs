using System.Collections.Generic;
using System.Linq;
using Profiler.Construction;
using Profiler.Enums;

namespace Profiler.IntersectionPoint
{
    /// <summary>
    /// The registry of the project's intersection points, one per name and side.
    /// </summary>
    public class IntersectionPoints
    {
        /// <summary>
        /// Created on first use of Instance; Dispose clears it, so the next access starts with an
        /// empty registry.
        /// </summary>
        private static IntersectionPoints instance;

        private readonly Dictionary<DisplaySide, SortedDictionary<string, IntersectionPointSingle>> points;

        private IntersectionPoints()
        {
            // Each served side gets its map here, so points[side] never misses for LEFT, RIGHT or
            // MIDDLE; any other DisplaySide value throws KeyNotFoundException.
            points = new Dictionary<DisplaySide, SortedDictionary<string, IntersectionPointSingle>>();
            points[DisplaySide.LEFT] = new SortedDictionary<string, IntersectionPointSingle>();
            points[DisplaySide.RIGHT] = new SortedDictionary<string, IntersectionPointSingle>();
            points[DisplaySide.MIDDLE] = new SortedDictionary<string, IntersectionPointSingle>();
        }

        public static IntersectionPoints Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new IntersectionPoints();
                }
                return instance;
            }
        }

        public static void Dispose()
        {
            instance = null;
        }

        public void AddIntersectionPoint(IntersectionPointData data)
        {
            // Adding a name that already exists on the same side replaces that point instead of
            // throwing.
            points[data.Side][data.Name] = new IntersectionPointSingle(data.Name, data.Side, data.FirstLine, data.SecondLine);
        }

        public void EditIntersectionPoint(IntersectionPointData data)
        {
            // The point must already exist under this name and side; otherwise the lookup gives
            // null.
            GetIntersectionPoint(data.Name, data.Side).EditIntersectionPoint(data.Name, data.Side, data.FirstLine, data.SecondLine);
        }

        public void DeleteIntersectionPoint(string name, DisplaySide side)
        {
            // Removing a name that is not there does nothing.
            points[side].Remove(name);
        }

        public IntersectionPointSingle GetIntersectionPoint(string name, DisplaySide side)
        {
            IntersectionPointSingle point;
            // Null is checked first because SortedDictionary throws on a null key.
            if (name == null || !points[side].TryGetValue(name, out point))
            {
                return null;
            }
            return point;
        }

        internal List<IIntersectionPoint> GetAllIntersectionPoints()
        {
            // Order: all LEFT points, then RIGHT, then MIDDLE, each sorted by name.
            return points[DisplaySide.LEFT].Values.Concat(points[DisplaySide.RIGHT].Values).Concat(points[DisplaySide.MIDDLE].Values).Cast<IIntersectionPoint>().ToList();
        }

        public bool DoesIntersectionPointExist(string name, DisplaySide side)
        {
            return GetIntersectionPoint(name, side) != null;
        }

        /// <summary>
        /// True when an intersection point of this name is set up in the station (its lines and
        /// its point are there).
        /// </summary>
        public bool DoesIntersectionPointExistsInStation(string name, Station station)
        {
            foreach (SortedDictionary<string, IntersectionPointSingle> side in points.Values)
            {
                IntersectionPointSingle point;
                if (side.TryGetValue(name, out point) && point.DoesIntersectionPointExistInStation(station))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
