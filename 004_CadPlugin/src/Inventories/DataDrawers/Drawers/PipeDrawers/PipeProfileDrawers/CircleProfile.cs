/*
 * Builds a circular profile outline: CreateBase makes a Circle of the given diameter moved up by
 * half that diameter, so its lowest point sits at the origin, and CreateProfile wraps it in a
 * ComplexSolidProfile with no inner entity added.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System;

namespace CadPlugin.Inventories.DataDrawers.Drawers.PipeDrawers.PipeProfileDrawers
{
    class CircleProfile
    {
        public static ComplexSolidProfile CreateProfile(double diameter)
        {
            var profile = CreateBase(diameter);

            return new ComplexSolidProfile(profile);
        }

        public static Entity CreateBase(double diameter)
        {
            var circle = new Circle();

            // Diameters below 0.001 are drawn as 0.01.
            if (diameter < 0.001) // ensure that the displacement of the circle works
                diameter = 0.01;

            circle.Diameter = diameter;
            circle.Center = circle.Center.Add(new Vector3d(0, diameter / 2, 0));

            Matrix3d matr = Matrix3d.Rotation(Math.PI, Vector3d.ZAxis, new Point3d(0, 0, 0));
            return circle;
        }

    }
}
