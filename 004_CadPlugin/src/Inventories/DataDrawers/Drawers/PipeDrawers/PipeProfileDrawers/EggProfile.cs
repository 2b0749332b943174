/*
 * Builds egg-shaped pipe cross-sections as closed polylines for a given inner diameter.
 * `CreateProfile` makes a solid profile from the outer outline with the inner outline added as its
 * hole. Both outlines are four-vertex polylines whose bulges turn the edges into arcs, shifted
 * upward so the inner invert sits at y = 0.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System.Windows;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class EggProfile
    {
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            Entity outerProfile = CreateBaseOuter(diameter);
            Entity innerProfile = CreateBaseInner(diameter);
            ComplexSolidProfile profile = new ComplexSolidProfile(outerProfile);
            profile.InnerEntities.Add(innerProfile);
            return profile;
        }

        /// <summary>
        /// Builds a throwaway outer outline, measures its bounding-box width and disposes it; for
        /// diameter 2 this is about 2.41, slightly over 1.2 × diameter, because the top arc is more
        /// than a semicircle.
        /// </summary>
        public static double GetOuterDiameter(double diameter)
        {
            Entity prof = CreateBaseOuter(diameter);
            var extents = prof.GeometricExtents;
            var result = extents.MaxPoint.X - extents.MinPoint.X;
            prof.Dispose();
            return result;
        }

        /// <summary>
        /// Worked for diameter 2 (radius 1): height 3, free bottom radius 0.5, _a 1.5, height1 0.1,
        /// height2 -0.25, giving vertices (-1,-0.1), (1,-0.1), (0.5,-1.75) and (-0.5,-1.75).
        /// </summary>
        public static Entity CreateBaseInner(double diameter)
        {
            double radius = diameter / 2;
            double topScaling = 1.10;
            double bottomScaling = 0.5;
            double bottomWallScaling = 0.1;
            double height1 = (topScaling - 1) * radius;
            double height = radius * 1.5 * 2;
            double freeBottomRadius = radius / 2.0;
            double _a = height - radius - freeBottomRadius;
            double height2 = (bottomScaling - 1) * freeBottomRadius;

            Point2d center = new Point2d(0, 0);
            Point2d[] points = new Point2d[]{
                new Point2d(-radius, -height1),
                new Point2d(radius, -height1),
                new Point2d(freeBottomRadius, -(_a - height2)),
                new Point2d(-freeBottomRadius,  -(_a + -height2))};
            Polyline pl = new Polyline();
            pl.Closed = true;
            // Negative bulges run clockwise: bulge -1.1 over the 2-unit chord rises 1.1, so the
            // crown reaches y = 1.0; -0.1 slightly bows the side walls outward, and -0.5 drops the
            // invert 0.25 to y = -2.0.
            pl.AddVertexAt(0, points[0], topScaling * -1, 0, 0);
            pl.AddVertexAt(1, points[1], bottomWallScaling * -1, 0, 0);
            pl.AddVertexAt(2, points[2], bottomScaling * -1, 0, 0);
            pl.AddVertexAt(3, points[3], bottomWallScaling * -1, 0, 0);

            // Shifting by (0, 2) for diameter 2 moves the outline to span y = 0 to 3, so the inner
            // height is 1.5 × diameter with the invert on the x-axis.
            Point2d insertPoint = new Point2d(0, _a + freeBottomRadius);
            pl.TransformBy(Matrix3d.Displacement(insertPoint.GetAs3d().GetAsVector()));
            return pl;
        }
        /// <summary>
        /// The same construction widened by 1.2 at the crown and 1.5 at the base; for diameter 2
        /// the vertices are (±1.2,-0.1) and (±0.75,-2.25).
        /// </summary>
        public static Entity CreateBaseOuter(double diameter)
        {
            double radius = diameter / 2;
            double topScaling = 1.10;
            double bottomScaling = 0.5;
            double bottomWallScaling = 0.05;
            double height1 = (topScaling - 1) * radius;
            double height = radius * 1.5 * 2;
            double freeBottomRadius = radius / 2.0;
            double _a = height - radius - freeBottomRadius;
            double height2 = (bottomScaling - 1) * freeBottomRadius;

            Point2d center = new Point2d(0, 0);
            Point2d[] points = new Point2d[]{
                new Point2d(-radius * 1.2, -height1),
                new Point2d(radius * 1.2, -height1),
                new Point2d(freeBottomRadius * 1.5,  -(height - radius + 0.5 * freeBottomRadius)),
                new Point2d(-freeBottomRadius * 1.5 ,  -(height - radius + 0.5 * freeBottomRadius))};
            Polyline pl = new Polyline();
            pl.Closed = true;
            pl.AddVertexAt(0, points[0], topScaling * -1, 0, 0);
            pl.AddVertexAt(1, points[1], bottomWallScaling * -1, 0, 0);
            // A zero bulge makes the base a straight line; after the same (0, 2) shift it lies at
            // y = -0.25 for diameter 2, below the inner invert, and the crown rises to about 3.22.
            pl.AddVertexAt(2, points[2],  0, 0, 0);
            pl.AddVertexAt(3, points[3], bottomWallScaling * -1, 0, 0);

            Point2d insertPoint = new Point2d(0, _a + freeBottomRadius);
            pl.TransformBy(Matrix3d.Displacement(insertPoint.GetAs3d().GetAsVector()));
            return pl;
        }
    }
}
