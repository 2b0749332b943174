using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using MyUtilities.Helpers;

namespace MyUtilities.Geometry
{
    /// <summary>
    /// Immutable wrapper over the WPF Vector3D; every operation returns a new value.
    /// </summary>
    public struct Vector3d
    {
        public static Vector3d XAxis { get; } = new Vector3d(1, 0, 0);
        public static Vector3d YAxis { get; } = new Vector3d(0, 1, 0);
        public static Vector3d ZAxis { get; } = new Vector3d(0, 0, 1);

        private Vector3D source;
        /// <summary>
        /// Lenght of the vector from 0,0 point.
        /// </summary>
        public double Length { get => source.Length; }
        public double LengthSquared { get => source.LengthSquared; }

        public double X { get => source.X; }
        public double Y { get => source.Y; }
        public double Z { get => source.Z; }

        //CONSTRUCTORS
        public Vector3d(double x, double y, double z)
        {
            source = new Vector3D(x, y, z);
        }
        private Vector3d(Vector3D v)
        {
            source = v;
        }

        //METHODS...
        /// <summary>
        /// Add two vectors.
        /// </summary>
        public Vector3d Add(Vector3d v) { return new Vector3d(Vector3D.Add(source, v.source)); }
        /// <summary>
        /// Subtract one vector from another.
        /// </summary>
        public Vector3d Subtract(Vector3d v) { return new Vector3d(Vector3D.Subtract(source, v.source)); }
        /// <summary>
        /// Negate the vector.
        /// </summary>
        /// <returns></returns>
        public Vector3d Negate() { return new Vector3d(Vector3D.Multiply(-1, source)); }
        /// <summary>
        /// Multiply vector times a scalar.
        /// </summary>
        /// <returns></returns>
        public Vector3d Multiply(double scalar) { return new Vector3d(Vector3D.Multiply(source, scalar)); }
        /// <summary>
        /// Rotates this vector around the given axis.
        /// </summary>
        public Vector3d Rotate(Vector3d axis, double angleDeg) { return Matrix3d.CreateRotation(axis, angleDeg).Transform(this); }
        /// <summary>
        /// Normalizing a zero vector yields NaN components; check IsZeroLength before calling.
        /// </summary>
        public Vector3d GetUnitVector()
        {
            var v = source;
            v.Normalize();
            return new Vector3d(v);
        }
        public Point3d GetAsPoint() { return new Point3d(X, Y, Z); }
        /// <summary>
        /// Z is dropped on both vectors, so this is the angle between their projections onto the XY
        /// plane.
        /// </summary>
        public double GetAngleDegXY(Vector3d endVector) { return GetAs2d().GetAngleDeg(endVector.GetAs2d()); }
        public double GetAngleRadXY(Vector3d endVector) { return GetAs2d().GetAngleRad(endVector.GetAs2d()); }
        public Vector2d GetAs2d() { return new Vector2d(X, Y); }
        public Vector3d GetWithZ(double z = 0) { return new Vector3d(X, Y, z); }
        /// <summary>
        /// Right-handed cross product. Example: XAxis × YAxis = ZAxis.
        /// </summary>
        public Vector3d CrossProduct(Vector3d v) { return new Vector3d(Vector3D.CrossProduct(source, v.source)); }
        public double DotProduct(Vector3d v) { return Vector3D.DotProduct(source, v.source); }

        /// <summary>
        /// Is Length lower than Precision. Used to see if program got bad vector.
        /// </summary>
        public bool IsZeroLength() { return Length < 1e-7; }

        public override string ToString()
        {
            return "X = " + X.ToString(formatString) + " , Y = " + Y.ToString(formatString) + " , Z = " + Z.ToString(formatString);
        }
        private const string formatString = "0.0000";

        #region operators
        public static Vector3d operator +(Vector3d v1, Vector3d v2)
        {
            return v1.Add(v2);
        }

        public static Vector3d operator -(Vector3d v1, Vector3d v2)
        {
            return v1.Subtract(v2);
        }

        public static Vector3d operator *(Vector3d v1, double scalar)
        {
            return v1.Multiply(scalar);
        }

        //Devide
        public static Vector3d operator /(Vector3d v1, double scalar)
        {
            // Division multiplies by the reciprocal; a zero divisor gives infinite or NaN
            // components.
            return v1.Multiply(1 / scalar);
        }

        /// <summary>
        /// Each component is compared within 1e-7. Hash codes come from the exact values, so nearly
        /// equal vectors can hash differently.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Vector3d other)
            {
                var precsision = 1e-7;
                return X.AreEqual(other.X,precsision) && Y.AreEqual(other.Y, precsision) && Z.AreEqual(other.Z, precsision);
            }
            return false;
        }
        /// <summary>
        /// Compare that two base vector objects are equal (using a precision of 1e-7)
        /// </summary>
        public static bool operator ==(Vector3d p1, Vector3d p2)
        {
            return object.Equals(p1, p2);
        }
        /// <summary>
        /// Compare that two base vector objects are not equal (using a precision of 1e-7)
        /// </summary>
        public static bool operator !=(Vector3d p1, Vector3d p2)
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
