/*
 * Keeps only the points lying on one side of the source polyline, judged at a given distance along
 * it. All vectors are flattened to Z = 0. A Left source keeps points to the right of its travel
 * direction, and a Right source keeps points to its left. Points exactly on the direction line are
 * dropped, and kept points stay in input order.
 */
using SlopeMarker.Markings.Extensions;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.Core
{
    /// <summary>
    /// Checks from which side of the section is the point.
    /// </summary>
    class PointSideManager : IPointSideCheckManager
    {
        public PathSection Section { get; }

        public PathSectionSide FromSide { get; }

        public PointSideManager(PathSection section, PathSectionSide fromSide)
        {
            this.Section = section;
            this.FromSide = fromSide;
        }

        public List<Point3d> GetValidPoints(double sourceDistance, List<Point3d> testPoints)
        {
            var plFrom = this.Section.GetSourcePlSection(this.FromSide);
            var direction = plFrom.GetDirectionAtDistance(sourceDistance).To3d();
            var rotated = direction.RotateBy(-System.Math.PI / 2, Vector3d.ZAxis);
            if (this.FromSide == PathSectionSide.Right)
            {
                rotated = -rotated;
            }

            // For example, with direction (1,0) and Left, the rotated vector is (0,-1) and cross
            // is 1. A point at (0,-5) gives cross2.Z = 5 and is kept. For Right, cross is -1, so
            // only points with positive y pass.
            var cross = rotated.CrossProduct(direction).Z;

            var res = new List<Point3d>();
            var sourcePoint = plFrom.GetSlopePointAtDistance(sourceDistance).GetOnZ(0);
            foreach (var item in testPoints)
            {
                var toDir = sourcePoint.GetVectorTo(item).GetWithZ(0);
                var cross2 = toDir.CrossProduct(direction);
                if (cross2.Z > 0 && cross > 0 || cross2.Z < 0 && cross < 0)
                {
                    res.Add(item);
                }
            }

            return res;
        }
    }
}
