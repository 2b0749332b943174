/*
 * Builds a ring profile from two concentric circles: the inner one has the given diameter and the
 * outer one is 20% larger, and both are centred half the given diameter above the origin. For
 * diameter 1.0 the centre is (0, 0.5), the inner circle touches the origin and the outer one
 * reaches down to y = -0.1. GetOuterDiameter returns the same enlarged diameter the outer circle
 * gets.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class CircleRingProfile
    {
        private static double WallThicknessPercent = 0.2;

        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var outerProfile = CreateBaseOuter(diameter);
            var innerProfile = CreateBaseInner(diameter);

            ComplexSolidProfile csp = new ComplexSolidProfile(outerProfile);
            csp.InnerEntities.Add(innerProfile);
            return csp;
        }

        public static double GetOuterDiameter(double diameter)
        {
            return diameter * (1 + WallThicknessPercent);
        }

        public static Entity CreateBaseInner(double diameter)
        {
            var inner = new Circle();

            if (diameter < 0.001) // ensure that the displacement of the circle works
                diameter = 0.01;

            inner.Diameter = diameter;
            inner.Center = inner.Center.Add(new Vector3d(0, diameter / 2, 0));
            return inner;
        }

        public static Entity CreateBaseOuter(double diameter)
        {
            var outer = new Circle();
            if (diameter < 0.001) // ensure that the displacement of the circle works
                diameter = 0.01;

            outer.Diameter = diameter * (1 + WallThicknessPercent);
            // The offset uses the unenlarged diameter so the outer circle stays concentric with
            // the inner one.
            outer.Center = outer.Center.Add(new Vector3d(0, diameter / 2, 0));
            return outer;
        }
    }
}
