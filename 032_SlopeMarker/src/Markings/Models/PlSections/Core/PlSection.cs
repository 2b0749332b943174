/*
 * Abstract base for a polyline section. It stores the index and endpoints and derives the 2D
 * extents and Z range from the two endpoints. Subclasses supply the conversions between distances
 * and points and the intersections. Direction comes from sampling two points 0.01 apart along the
 * section.
 */
using SlopeMarker.Markings.Models.Core;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings.Models.PlSections.Core
{
    abstract class PlSection : IPlSection
    {
        protected PlSection(int index, Point3d startPoint, Point3d endPoint)
        {
            SectionIndex = index;
            StartPoint = startPoint;
            EndPoint = endPoint;
            // Built from the start and end points only, so geometry between them does not widen
            // these bounds.
            Extents = new Extents2d(
                Math.Min(StartPoint.X, EndPoint.X),
                Math.Min(StartPoint.Y, EndPoint.Y),
                Math.Max(StartPoint.X, EndPoint.X),
                Math.Max(StartPoint.Y, EndPoint.Y)
            );

            MinZ = Math.Min(startPoint.Z, endPoint.Z);
            MaxZ = Math.Max(startPoint.Z, endPoint.Z);
        }

        public ObjectId SourceId { get; protected set; }

        public abstract Point3d GetSlopePointAtDistance(double distance);

        public Extents2d Extents { get; }

        public double MinZ { get; }
        public double MaxZ { get; }
        public double StartDistance { get; protected set; }

        public double EndDistance { get; protected set; }

        public int SectionIndex { get; set; }

        public double TotalDistance { get; protected set; }

        /// <summary>
        /// Converts the point to a distance with the subclass mapping, so its range check applies
        /// to that distance.
        /// </summary>
        public Vector2d GetDirectionAtPoint(Point3d pt)
        {
            var distance = GetSlopeDistanceAtPoint(pt);
            return GetDirectionAtDistance(distance);
        }

        public Vector2d GetDirectionAtDistance(double distance)
        {
            // Only the upper bound is checked. For example, distance 6 on a section of length 5
            // throws PlSectionException.
            if (distance > TotalDistance)
            {
                throw new Markings.Exceptions.PlSectionException($"Distance of {distance:0.000} is larger than section's {SectionIndex} length {TotalDistance:0.000}");
            }

            var full = 0.01;
            // Shifts the sample back so the second point stays within length. For example, with
            // length 5 and distance 4.995, the points at 4.985 and 4.995 are sampled.
            if (distance + full > TotalDistance)
            {
                distance -= full;
            }

            var ptMain = GetSlopePointAtDistance(distance);
            var ptOther = GetSlopePointAtDistance(distance + full);
            // Uses only X and Y, so slope height does not affect the direction, and the result is
            // normalized.
            return ptMain.GetAs2d().GetVectorTo(ptOther.GetAs2d()).GetNormal();
        }

        public abstract void IntersectWith(IPlSection other, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        public abstract void IntersectWith(IPlSection other, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        public abstract void IntersectWith(Entity entity, Plane plane, Point3dCollection collection, Intersect intersect = Intersect.OnBothOperands);

        public abstract double GetSlopeDistanceAtPoint(Point3d point);

        protected Point3d StartPoint { get; }

        protected Point3d EndPoint { get; }

        /// <summary>
        /// Does nothing here; subclasses can override it to release their own resources.
        /// </summary>
        public virtual void Dispose()
        {

        }
    }
}
