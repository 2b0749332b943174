/*
 * Samples a clothoid in its own local frame. Apply walks the arc-length parameter from StartL to
 * EndL in fixed steps. Each point's x and y are the integrals from 0 to l of cos and sin of t
 * squared over 2A squared, evaluated with SimpsonIntegrator.
 */
using System.Collections.Generic;
using FileConverter.Axis.Models;
using FileConverter.Clothoide.Calculations.Stages;
using FileConverter.Models.LandXML.Calculations.Stages;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using static System.Math;

namespace FileConverter.Models.LandXML.Calculations
{
    internal class Stage3_Calculation
    {
        public ClothoideResult Apply(ClothoideStageData data, double interval)
        {
            var vertices = new List<Point3d>();

            var l = data.StartL;
            // Neither end is emitted, and the loop stops once l passes EndL minus half an
            // interval; e.g. StartL 0, EndL 10 and interval 3 give points at 3 and 6 only. With
            // interval 0, l never grows, so the loop does not end.
            while (true)
            {
                l += interval;
                if (l > data.EndL - 0.5 * interval) break;
                var x2 = GetPointInClothoideSpace(data.A, l);
                vertices.Add(x2.To3d(0));
            }

            return new ClothoideResult(vertices);
        }

        public static Point2d GetPointInClothoideSpace(double A, double length)
        {
            double x = CalculatePositionX(A, length);
            double y = CalculatePositionY(A, length);

            return new Point2d(x, y);
        }

        private static double CalculatePositionX(double A, double length)
        {
            double A2 = A * A;
            double desiredRelativeError = 1e-08; // double has 15 significant digits
            return SimpsonIntegrator.Integrate(f: (x) => Cos(x * x / (2.0 * A2)), a: 0.0, b: length, desiredRelativeError);
        }

        private static double CalculatePositionY(double A, double length)
        {
            double A2 = A * A;
            double desiredRelativeError = 1e-08; // double has 15 significant digits
            return SimpsonIntegrator.Integrate(f: (x) => Sin(x * x / (2.0 * A2)), a: 0.0, b: length, desiredRelativeError);
        }
    }
}
