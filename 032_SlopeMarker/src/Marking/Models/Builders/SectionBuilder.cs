/*
 * Splits a pair of curves into matched sections wherever they cross in plan view. CreateSections
 * intersects the two curves in the XY plane. AdjustStartAndEnd then drops a crossing that lies
 * within 1 cm of either curve's start or end. The remaining crossings mark span boundaries, and
 * each span yields one section of type T on each curve, paired as Higher (pl1) and Lower (pl2). T
 * is built by reflection, so it needs a public constructor taking a TransactionWrapper, ObjectId,
 * two Point3d values and an int index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Linq;

using SlopeMarker.Marking.Models.PlSections.Core;
using static System.Net.Mime.MediaTypeNames;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Marking.Models.Builders
{
    internal class SectionBuilder : ISectionBuilder
    {
        public List<SlopeSection> CreateSections<T>(TransactionWrapper tw, Curve pl1, Curve pl2)
            where T : PlSection
        {
            var slopeSections = new List<SlopeSection>();
            var points = new Point3dCollection();
            var plane = new Plane(default, Vector3d.ZAxis);
            pl1.IntersectWith(pl2, Intersect.OnBothOperands, plane, points, IntPtr.Zero, IntPtr.Zero);

            var intersectionPoints = points.Cast<Point3d>().ToList();
            AdjustStartAndEnd(pl1, pl2, intersectionPoints);

            // An extra placeholder entry makes the loop run once more for the last span; its value
            // is replaced by the curve end points below. For example, two crossings p0 and p1 give
            // three sections: start to p0, p0 to p1, and p1 to end.
            intersectionPoints.Add(default);

            var start1 = pl1.StartPoint;
            var start2 = pl2.StartPoint;

            for (int i = 0; i < intersectionPoints.Count; i++)
            {
                var end1 = intersectionPoints[i];
                // On pl2 the boundary is the point closest to the crossing, taken along the Z
                // direction, so a height difference between the curves does not shift it.
                var end2 = (i + 1) == intersectionPoints.Count
                    ? intersectionPoints[i]
                    : pl2.GetClosestPointTo(intersectionPoints[i], Vector3d.ZAxis, false);

                if ((i + 1) == intersectionPoints.Count)
                {
                    end1 = pl1.EndPoint;
                    end2 = pl2.EndPoint;
                }

                // The index is the number of sections built so far, so the pairs are numbered 0,
                // 1, 2 in order along the curves.
                var section1 = (T)Activator.CreateInstance(typeof(T), tw, pl1.Id, start1, end1, slopeSections.Count);
                var section2 = (T)Activator.CreateInstance(typeof(T), tw, pl2.Id, start2, end2, slopeSections.Count);

                var slopeSection = new SlopeSection { Higher = section1, Lower = section2 };
                slopeSections.Add(slopeSection);
                // Each span starts where the previous one ended, so the sections of one curve are
                // contiguous with no gaps.
                start1 = end1;
                start2 = end2;
            }

            return slopeSections;
        }

        /// <summary>
        /// At most one point is removed at each end: the first point if it lies within eps of
        /// either curve's start, and the last point if it lies within eps of either curve's end.
        /// </summary>
        private static void AdjustStartAndEnd(Curve pl1, Curve pl2, List<Point3d> intersectionPoints)
        {
            var eps = 1E-2; //1 cm

            if (intersectionPoints.Any())
            {
                var first = intersectionPoints.First();
                if (pl1.GetDistAtPoint(first) < eps || pl2.GetDistAtPoint(pl2.GetClosestPointTo(first, Vector3d.ZAxis, false)) < eps)
                {
                    intersectionPoints.RemoveAt(0);
                }
            }

            if (intersectionPoints.Any())
            {
                var last = intersectionPoints.Last();
                // The remaining length is the total length minus the distance at the point; for
                // example, 50.000 total and 49.995 at the point leaves 0.005, which is below 0.01.
                if ((-pl1.GetDistAtPoint(last) + pl1.GetDistanceAtParameter(pl1.EndParam)) < eps ||
                    (-pl2.GetDistAtPoint(pl2.GetClosestPointTo(last, Vector3d.ZAxis, false)) + pl2.GetDistanceAtParameter(pl2.EndParam)) < eps)
                {
                    intersectionPoints.RemoveAt(intersectionPoints.Count - 1);
                }
            }
        }
    }
}
