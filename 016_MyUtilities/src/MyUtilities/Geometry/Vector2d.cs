using MyUtilities.Helpers;
using System;
using System.Linq;
using System.Windows;

namespace MyUtilities.Geometry
{
    /// <summary>
    /// Immutable wrapper over the WPF Vector; every operation returns a new value.
    /// </summary>
    public struct Vector2d
    {
        public static Vector2d XAxis { get; } = new Vector2d(1, 0);
        public static Vector2d YAxis { get; } = new Vector2d(0, 1);

        private Vector source;

        /// <summary>
        /// Lenght of the vector from 0,0 point.
        /// </summary>
        public double Length { get => source.Length; }
        public double LengthSquared { get => source.LengthSquared; }

        public double X { get => source.X; }
        public double Y { get => source.Y; }

        //CONSTRUCTORS
        public Vector2d(double x, double y)
        {
            source = new Vector(x, y);
        }
        private Vector2d(Vector v)
        {
            source = v;
        }

        //METHODS
        /// <summary>
        /// Add two vectors.
        /// </summary>
        public Vector2d Add(Vector2d v) { return new Vector2d(Vector.Add(source, v.source)); }
        /// <summary>
        /// Subtract one vector from another.
        /// </summary>
        public Vector2d Subtract(Vector2d v) { return new Vector2d(Vector.Subtract(source, v.source)); }
        /// <summary>
        /// Negate the vector.
        /// </summary>
        /// <returns></returns>
        public Vector2d Negate() { return new Vector2d(Vector.Multiply(-1, source)); }
        /// <summary>
        /// Multiply vector times a scalar.
        /// </summary>
        /// <returns></returns>
        public Vector2d Multiply(double scalar) { return new Vector2d(Vector.Multiply(source, scalar)); }
        /// <summary>
        /// Rotates this vector.
        /// </summary>
        public Vector2d Rotate(double angleDeg) { return Matrix2d.CreateRotation(angleDeg).Transform(this); }
        /// <summary>
        /// Normalizing a zero vector yields NaN components rather than throwing, so callers can
        /// check IsZeroLength first.
        /// </summary>
        public Vector2d GetUnitVector()
        {
            var v = source;
            v.Normalize();
            return new Vector2d(v);
        }

        /// <summary>
        /// Is Length lower than 0.0000001. Used to see if program got bad vector.
        /// </summary>
        public bool IsZeroLength() { return Length < 1e-7; }
        /// <summary>
        /// Is Length equal to 1.0. This is commonly used vector setup.
        /// </summary>
        public bool IsUnitVector() { return Math.Abs(Length - 1d) < 1e-7; }

        /// <summary>
        /// This is a signed angle in degrees from this vector to endVector, in the range (-180,
        /// 180]. Example: XAxis to YAxis gives 90. Opposite vectors give 180 (Atan2 gives -180 for
        /// them when the cross product is -0).
        /// </summary>
        public double GetAngleDeg(Vector2d endVector) { double angle = Calculations.RadiansToDegrees(Math.Atan2(Vector.CrossProduct(source, endVector.source), source * endVector.source)); return angle <= -180 ? 180 : angle; }
        public double GetAngleRad(Vector2d endVector) { return GetAngleDeg(endVector).DegreesToRadians(); }
        public Point2d GetAsPoint() { return new Point2d(X, Y); }

        public Vector3d GetAs3d() { return GetAs3d(0); }

        public Vector3d GetAs3d(double z)
        {
            return new Vector3d(X,Y,z);
        }

        public override string ToString()
        {
            return "X = " + X.ToString(formatString) + " , Y = " + Y.ToString(formatString);
        }
        private const string formatString = "0.0000";


        #region operators
        public static Vector2d operator +(Vector2d v1, Vector2d v2)
        {
            return v1.Add(v2);
        }

        public static Vector2d operator -(Vector2d v1, Vector2d v2)
        {
            return v1.Subtract(v2);
        }

        public static Vector2d operator *(Vector2d v1, double scalar)
        {
            return v1.Multiply(scalar);
        }

        //Devide
        public static Vector2d operator /(Vector2d v1, double scalar)
        {
            // Division multiplies by the reciprocal, so dividing by zero gives infinite or NaN
            // components instead of an exception.
            return v1.Multiply(1 / scalar);
        }

        /// <summary>
        /// Equality allows a tolerance of 1e-7 per component, so two vectors can be equal while
        /// their hash codes differ. Avoid using Vector2d as a dictionary or set key.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Vector2d other)
            {
                var precsision = 1e-7;
                return X.AreEqual(other.X, precsision) && Y.AreEqual(other.Y, precsision);
            }
            return false;
        }
        /// <summary>
        /// Compare that two base vector objects are equal (using a precision of 1e-7)
        /// </summary>
        public static bool operator ==(Vector2d p1, Vector2d p2)
        {
            // This boxes both structs and delegates to the tolerant Equals.
            return object.Equals(p1, p2);
        }
        /// <summary>
        /// Compare that two base vector objects are not equal (using a precision of 1e-7)
        /// </summary>
        public static bool operator !=(Vector2d p1, Vector2d p2)
        {
            return !(p1 == p2);
        }
        #endregion
        public override int GetHashCode()
        {
            return source.GetHashCode();
        }
    }
}
