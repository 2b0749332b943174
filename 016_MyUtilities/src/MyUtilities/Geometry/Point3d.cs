/*
 * Immutable 3D point wrapping a WPF Point3D, with distance, vector offsets, a drop to Point2d and
 * a copy on another Z. Equality allows each coordinate to differ by less than 0.0000001, and
 * Equals(object), == and != all end in the typed Equals.
 */
namespace MyUtilities.Geometry
{
    using System;
    using System.Windows.Media.Media3D;

    public struct Point3d
    {
        #region Fields

        private Point3D source;

        #endregion Fields

        #region Properties

        public double X => source.X;
        public double Y => source.Y;
        public double Z => source.Z;

        #endregion Properties

        #region Constructors

        public Point3d(double x, double y, double z)
        {
            this.source = new Point3D(x,y,z);
        }

        private Point3d(Point3D v)
        {
            source = v;
        }

        #endregion Constructors

        #region Methods

        public double GetDistanceTo(Point3d p)
        {
            double x = X - p.X;
            double y = Y - p.Y;
            double z = Z - p.Z;

            return System.Math.Sqrt(x * x + y * y + z * z);
        }

        public Point3d Add(Vector3d v)
        {
            return new Point3d(Point3D.Add(source, new Vector3D(v.X, v.Y, v.Z)));
        }

        /// <summary>
        /// Returns p minus this point, so the vector runs from here to p.
        /// </summary>
        public Vector3d GetVectorTo(Point3d p)
        {
            var v = GetAsVector();
            var v2 = p.GetAsVector();
            v = v.Negate();

            return v + v2;
        }

        public Vector3d GetAsVector()
        {
            return new Vector3d(X, Y, Z);
        }

        public Point2d GetAs2d()
        {
            return new Point2d(X, Y);
        }

        /// <summary>
        /// Keeps X and Y and replaces Z, which defaults to 0.
        /// </summary>
        public Point3d GetOnZ(double z = 0)
        {
            return new Point3d(X,Y,z);
        }

        public override string ToString()
        {
            return $"X = {X:0.0000} , Y = {Y:0.0000} , Z = {Z:0.0000}";
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Point3d))
            {
                return false;
            }

            Point3d other = (Point3d) obj;

            // Because other is a Point3d, overload resolution calls the typed Equals(Point3d)
            // below, not this override.
            return Equals(other);
        }

        public static bool operator ==(Point3d p1, Point3d p2)
        {
            // Object.Equals boxes both points and reaches Equals(object), which forwards to the
            // typed check.
            return Object.Equals(p1, p2);
        }

        public static bool operator !=(Point3d p1, Point3d p2)
        {
            return !(p1 == p2);
        }

        public override int GetHashCode()
        {
            return source.GetHashCode();
        }

        /// <summary>
        /// Each coordinate must differ by strictly less than 0.0000001, ten times tighter than
        /// Point2d.
        /// </summary>
        public bool Equals(Point3d other)
        {
            double delta = 0.0000001;

            return X.AreEqual(other.X, delta) && Y.AreEqual(other.Y, delta) && Z.AreEqual(other.Z, delta);
        }
        #endregion Methods
    }
}
