/*
 * Immutable 2D point wrapping a WPF Point, with distance, offset by a vector, rotation about a
 * center and lifts to Point3d. Equality is tolerant: each coordinate must differ by less than
 * 0.000001, and == and != route through Equals.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace MyUtilities.Geometry
{
    public struct Point2d
    {
        #region Fields

        private System.Windows.Point source;

        #endregion Fields

        #region Properties

        public double X => source.X;

        public double Y => source.Y;

        #endregion Properties

        #region Constructors

        public Point2d(double x, double y)
        {
            source = new System.Windows.Point(x, y);
        }

        private Point2d(System.Windows.Point v)
        {
            source = v;
        }

        #endregion Constructors

        #region Methods

        public double GetDistanceTo(Point2d p)
        {
            var x = X - p.X;
            var y = Y - p.Y;

            return Math.Sqrt(x*x + y*y);
        }

        public Point2d Add(Vector2d v)
        {
            return new Point2d(System.Windows.Point.Add(source, new Vector(v.X, v.Y)));
        }

        /// <summary>
        /// Returns p minus this point, so the vector runs from here to p.
        /// </summary>
        public Vector2d GetVectorTo(Point2d p)
        {
            var v = GetAsVector();
            var v2 = p.GetAsVector();
            v = v.Negate();

            return v + v2;
        }

        public Vector2d GetAsVector()
        {
            return new Vector2d(X, Y);
        }

        public Point3d GetAsPoint3d()
        {
            return GetWithHeight(0);
        }

        public Point3d GetWithHeight(double z)
        {
            return new Point3d(X,Y,z);
        }

        /// <summary>
        /// Turns the offset from center by Vector2d.Rotate and adds it back, so center itself stays
        /// fixed.
        /// </summary>
        public Point2d Rotate(double angleDeg, Point2d center)
        {
            var v = center.GetVectorTo(this);
            var rotatedVector = v.Rotate(angleDeg);

            return center.Add(rotatedVector);
        }

        public override string ToString()
        {
            // Four decimals in the current culture, e.g. "X = 1.5000 , Y = 2.0000" where that
            // culture uses '.'.
            return $"X = {X:0.0000} , Y = {Y:0.0000}";
        }

        public override bool Equals(object obj)
        {
            // Any other type, including a null object, compares unequal.
            if (!(obj is Point2d))
            {
                return false;
            }

            var other = (Point2d)obj;

            var delta = 0.000001;

            return X.AreEqual(other.X, delta) && Y.AreEqual(other.Y, delta);
        }

        public static bool operator ==(Point2d p1, Point2d p2)
        {
            // Object.Equals boxes both values and calls the tolerant Equals override above.
            return Object.Equals(p1, p2);
        }

        public static bool operator !=(Point2d p1, Point2d p2)
        {
            return !(p1 == p2);
        }

        public override int GetHashCode()
        {
            return source.GetHashCode();
        }
        #endregion Methods
    }
}
