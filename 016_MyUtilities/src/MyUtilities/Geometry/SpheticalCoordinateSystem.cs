/*
 * Converts points between Cartesian coordinates and spherical coordinates (R, Theta, Phi) about a
 * chosen center. Theta is the azimuth in the XY plane and Phi is the angle from the +Z axis. The
 * center is subtracted before converting to spherical and added back after converting to
 * Cartesian, so the two Convert methods round-trip.
 */
using System;

namespace MyUtilities.Geometry
{
    public struct SphericalPoint
    {
        public double R { get; set; }
        public double Theta { get; set; }
        public double Phi { get; set; }

        public SphericalPoint(double r, double theta, double phi)
        {
            Phi = phi;
            Theta = theta;
            R = r;
        }
    }
    public class SphericalCoordinateSystem
    {   //https://mathworld.wolfram.com/SphericalCoordinates.html

        /// <summary>
        /// A shared instance built with no argument, so its center is the default Point3d.
        /// </summary>
        public static SphericalCoordinateSystem Origin { get; } = new SphericalCoordinateSystem();

        public Point3d Center { get; private set; }
        public Vector3d CenterVector { get; private set; }

        public SphericalCoordinateSystem(Point3d? center = null)
        {
            if (center != null) Center = center.Value;
            else Center = new Point3d();
            CenterVector = Center.GetAsVector();
        }


        public SphericalPoint Convert(Point3d pt)
        {
            pt = pt.Add(CenterVector.Negate());
            // Points within 1e-8 of the center return an all-default SphericalPoint, because Phi
            // would need a division by R.
            if (pt.GetAsVector().Length < 1e-8)
            {
                return new SphericalPoint();
            }

            var sp = new SphericalPoint();
            sp.R = pt.GetAsVector().Length;
            // Atan2 puts Theta in (-π, π] and Acos puts Phi in [0, π]. For example, with the
            // center at (0,0,0), the point (0,0,2) gives R 2, Theta 0 and Phi 0.
            sp.Theta = Math.Atan2(pt.Y, pt.X);
            sp.Phi = Math.Acos(pt.Z / sp.R);

            return sp;
        }
        public Point3d Convert(SphericalPoint sp)
        {
            // sin Phi scales the radius down to its projection on the XY plane. For example, R 2,
            // Theta 0 and Phi π/2 give (2,0,0) before the center is added.
            var t = Math.Sin(sp.Phi);
            var x = sp.R * t * Math.Cos(sp.Theta);
            var y = sp.R * t * Math.Sin(sp.Theta);
            var z = sp.R * Math.Cos(sp.Phi);

            return new Point3d(x, y, z).Add(CenterVector);
        }

    }
}
