/*
 * Splits a pair of polylines into PathSections at the points where they cross as seen along the Z
 * axis. Crossings within 0.01 along either curve of its start or end are dropped, and the
 * remaining ones become section boundaries. The last section always ends at both polylines' end
 * points. Each section pairs a left and a right PlSection of the type chosen by the overload,
 * which are created by reflection.
 */
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Core;
using SlopeMarker.Markings.Models.PlSections;
using SlopeMarker.Markings.Models.PlSections.Core;
using SlopeMarker.Trace;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Services
{
    class SectionBuilderService : ISectionBuilder
    {
        [Trace]
        public List<PathSection> Execute(TransactionMediator entitiesManager, Polyline2d left, Polyline2d right)
        {
            // Both 2D polyline kinds use PlSection2d, parameterized by the concrete curve type.
            return CreateSections<PlSection2d<Polyline2d>>(entitiesManager, left, right);
        }

        [Trace]
        public List<PathSection> Execute(TransactionMediator entitiesManager, Polyline left, Polyline right)
        {
            return CreateSections<PlSection2d<Polyline>>(entitiesManager, left, right);
        }

        [Trace]
        public List<PathSection> Execute(TransactionMediator entitiesManager, Polyline3d left, Polyline3d right)
        {
            // 3D polylines use PlSection3dParam for both sides.
            return CreateSections<PlSection3dParam>(entitiesManager, left, right);
        }

        private static List<PathSection> CreateSections<T>(TransactionMediator entitiesManager, Curve leftPl, Curve rightPl) where T : PlSection
        {
            var result = new List<PathSection>();

            Point3dCollection points = new Point3dCollection();
            // Intersections are found with no extension and are projected onto the XY plane, so
            // polylines at different elevations still cross in plan.
            leftPl.IntersectWith(rightPl, Intersect.ExtendNone, new Plane(new Point3d(), Vector3d.ZAxis), points, IntPtr.Zero, IntPtr.Zero);
            var intersectionPoints = points.Cast<Point3d>().ToList();
            AdjustStartAndEnd(leftPl, rightPl, intersectionPoints);

            // The appended point is a sentinel that adds one more loop pass for the final section.
            // Its value is never used because that pass replaces it with the end points; e.g. 2
            // crossings yield 3 sections.
            intersectionPoints.Add(new Point3d());

            Point3d lastLeftPoint = leftPl.StartPoint;
            Point3d lastRightPoint = rightPl.StartPoint;

            for (int i = 0; i < intersectionPoints.Count; i++)
            {
                var leftStart = intersectionPoints[i];
                // The right boundary is the right polyline's closest point to the crossing along
                // Z, so both sides split at the same place in plan even at different heights.
                var rightEnd = i + 1 == intersectionPoints.Count
                    ? intersectionPoints[i]
                    : rightPl.GetClosestPointTo(intersectionPoints[i], Vector3d.ZAxis, false);

                if (i + 1 == intersectionPoints.Count)
                {
                    leftStart = leftPl.EndPoint;
                    rightEnd = rightPl.EndPoint;

                    // When the final section would have zero length, for example on a closed
                    // polyline with no crossings, the end is pulled 0.01 back along the curve.
                    if (leftStart.DistanceTo(lastLeftPoint) < 0.0001)
                    {
                        // We have start == end, I need a point little bit off so we're able to catch the entity in base class... I think so.
                        double l = leftPl.GetDistanceAtParameter(leftPl.EndParam);
                        leftStart = leftPl.GetPointAtDist(l - 0.01);
                    }

                    if (rightEnd.DistanceTo(lastRightPoint) < 0.0001)
                    {
                        // We have start == end, I need a point little bit off so we're able to catch the entity in base class... I think so.
                        double l = rightPl.GetDistanceAtParameter(rightPl.EndParam);
                        rightEnd = rightPl.GetPointAtDist(l - 0.01);
                    }
                }

                // The arguments must match a constructor of T (mediator, curve id, start, end,
                // section index) or Activator throws. result.Count equals i here.
                var left = (T)Activator.CreateInstance(typeof(T), entitiesManager, leftPl.Id, lastLeftPoint, leftStart, result.Count);
                var right = (T)Activator.CreateInstance(typeof(T),entitiesManager, rightPl.Id, lastRightPoint, rightEnd, result.Count);

                var section = new PathSection(i, left, right);

                result.Add(section);

                // The next section starts where this one ended on each side.
                lastLeftPoint = leftStart;
                lastRightPoint = rightEnd;
            }

            return result;
        }

        /// <summary>
        /// Removes a first crossing that lies at either curve's start and a last crossing that lies
        /// at either curve's end. A single crossing is checked by both tests.
        /// </summary>
        private static void AdjustStartAndEnd(Curve pl1, Curve pl2, List<Point3d> intersectionPoints)
        {
            // So we don't receive some strange intersection for section start, which it's actually whole polyline.
            const double tolerance = 0.01;

            if (intersectionPoints.Any())
            {
                var ip = intersectionPoints.First();
                if (pl1.GetDistAtPoint(ip) < tolerance || pl2.GetDistAtPoint(pl2.GetClosestPointTo(ip, Vector3d.ZAxis, false)) < tolerance)
                {
                    intersectionPoints.RemoveAt(0);
                }
            }

            if (intersectionPoints.Any())
            {
                // Start of the section is only at the end of the first line. Hence here we want to know it's distance from start, not end.
                var ip = intersectionPoints.Last();
                // Distance to the end is the curve's total length minus the distance at the
                // crossing; e.g. length 10 and a crossing at 9.995 gives 0.005, so the crossing is
                // removed.
                if (-pl1.GetDistAtPoint(ip) + pl1.GetDistanceAtParameter(pl1.EndParam) < tolerance ||
                    -pl2.GetDistAtPoint(pl2.GetClosestPointTo(ip, Vector3d.ZAxis, false)) + pl2.GetDistanceAtParameter(pl2.EndParam) < tolerance)
                {
                    intersectionPoints.RemoveAt(intersectionPoints.Count - 1);
                }
            }
        }
    }
}
