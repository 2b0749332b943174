/*
 * Runs Polyline.IntersectWith under one lock shared by all callers of this helper and returns the
 * points found in a new collection.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;

namespace Autotrack.Helpers
{
    public static class PolylineIntersection
    {
        /// <summary>
        /// Static, so calls made through this helper from any thread run one at a time.
        /// </summary>
        private static object sharedLock = new object();

        /// <summary>
        /// Points where the two polylines cross (in plan).
        /// </summary>
        public static Point3dCollection IntersectWith(Polyline pl1, Polyline pl2, Intersect intersectType)
        {
            var points = new Point3dCollection();
            lock (sharedLock)
                pl1.IntersectWith(pl2, intersectType, points, IntPtr.Zero, IntPtr.Zero);
            return points;
        }
    }
}
