/*
 * Builds a mouth-shaped profile from two closed polylines with arced edges, defined in fixed base
 * units where the reference height is 5.5486 and scaled by diameter / 5.5486. CreateBaseInner
 * computes how far its lowest point lies below the origin and hands it out through the ref
 * parameter. CreateBaseOuter needs that value to shift by the same amount, so the inner shape must
 * be built first. GetOuterDiameter builds both only to measure the outer width, then disposes
 * them.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class MouthProfile
    {
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            double bottomHeightPart = 0;

            var innerProfile = CreateBaseInner(diameter, ref bottomHeightPart);
            var outerProfile = CreateBaseOuter(diameter, bottomHeightPart);

            ComplexSolidProfile csp = new ComplexSolidProfile(outerProfile);
            csp.InnerEntities.Add(innerProfile);
            return csp;
        }

        public static double GetOuterDiameter(double diameter)
        {
            double dummy = 0;
            var inner = CreateBaseInner(diameter, ref dummy);
            var outer = CreateBaseOuter(diameter, dummy);

            // The side edges are arcs, so the width is read from the extents rather than from the
            // vertex x-coordinates.
            double width = outer.GeometricExtents.MaxPoint.X - outer.GeometricExtents.MinPoint.X;
            inner.Dispose();
            outer.Dispose();
            return width;
        }

        public static Entity CreateBaseInner(double diameter, ref double bottomHeightPart)
        {
            double heightOfBase = 5.5486;
            double width = 2.52;
            double heightOfTopPart = 0.56;
            double lowerPart = 2.5;
            double wallT = 0.79; // thickness
            double minorPart = 0.5;
            double majorPart = 0.3;
            double wallT2 = 0.35;

            // points of tunnel profile
            var profileBasePoints = new Point2d[4];
            profileBasePoints[0] = new Point2d(-width, heightOfTopPart);
            profileBasePoints[1] = new Point2d(+width, heightOfTopPart);
            profileBasePoints[2] = new Point2d(+lowerPart, -wallT);
            profileBasePoints[3] = new Point2d(-lowerPart, -wallT);

            Polyline p = new Polyline();
            p.Closed = true;
            // Each bulge arcs the segment from its vertex to the next; the polyline is closed, so
            // the last bulge arcs the edge back to vertex 0.
            p.AddVertexAt(0, profileBasePoints[0], -minorPart, 0, 0);
            p.AddVertexAt(1, profileBasePoints[1], -wallT2, 0, 0);
            p.AddVertexAt(2, profileBasePoints[2], -majorPart, 0, 0);
            p.AddVertexAt(3, profileBasePoints[3], -wallT2, 0, 0);

            // Depth of the lowest point below the origin in base units: the bottom chord at -0.79
            // plus the arc's depth, which is half the chord times the bulge, i.e. 0.79 + 2.5 * 0.3
            // = 1.54.
            bottomHeightPart = wallT + (profileBasePoints[2].GetVectorTo(profileBasePoints[3]).Length / 2) * majorPart;


            double factor = diameter / heightOfBase;
            double factor2 = factor;
            // Scaling is about the origin and comes before the shift, so the shift must use the
            // scaled amount; for diameter 1.0 the factor is about 0.180 and the shift about 0.278,
            // which lifts the inner bottom to y = 0.
            p.TransformBy(Matrix3d.Scaling(factor2, new Point3d()));

            // move so that profile's top is at path
            Point2d dis = new Point2d(0, bottomHeightPart * factor);
            p.TransformBy(Matrix3d.Displacement(dis.GetAs3d().GetAsVector()));

            return p;
        }

        public static Entity CreateBaseOuter(double diameter, double bottomHeightPart)
        {
            double heightOfBase = 5.5486;
            double lower = 3.1228;
            double rectHeight = 0.5;
            double upper = 3.1228;
            double hPart = 0.787;
            double innerC = 2.5; // in cornes
            double innerCH = 2.16; // in corner height
            double wallT = 0.5;
            double wallT2 = 0.35;

            var profileBasePoints = new Point2d[6];
            profileBasePoints[0] = new Point2d(-lower, rectHeight);
            profileBasePoints[1] = new Point2d(+upper, rectHeight);
            profileBasePoints[2] = new Point2d(+upper, -hPart);
            profileBasePoints[3] = new Point2d(+innerC, -innerCH);
            profileBasePoints[4] = new Point2d(-innerC, -innerCH);
            profileBasePoints[5] = new Point2d(-upper, -hPart);

            Polyline p = new Polyline();
            p.Closed = true;
            p.AddVertexAt(0, profileBasePoints[0], -wallT, 0, 0);
            p.AddVertexAt(1, profileBasePoints[1], -wallT2, 0, 0);
            p.AddVertexAt(2, profileBasePoints[2], 0, 0, 0);
            p.AddVertexAt(3, profileBasePoints[3], 0, 0, 0);
            p.AddVertexAt(4, profileBasePoints[4], 0, 0, 0);
            p.AddVertexAt(5, profileBasePoints[5], -wallT2, 0, 0);

            double factor = diameter / heightOfBase;
            double factor2 = factor;
            p.TransformBy(Matrix3d.Scaling(factor2, new Point3d()));


            // move so that profile's top is at path
            Point2d dis = new Point2d(0, bottomHeightPart * factor);
            // Reuses the inner shape's shift, so at factor 1 the straight outer bottom edge ends
            // at -2.16 + 1.54 = -0.62, below the inner bottom at 0.
            p.TransformBy(Matrix3d.Displacement(dis.GetAs3d().GetAsVector()));

            return p;
        }

    }
}
