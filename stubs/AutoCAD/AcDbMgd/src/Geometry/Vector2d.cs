// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Vector2d: an immutable plane vector, every operation computed.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector2d : IEquatable<Vector2d>
    {
        public Vector2d(double x, double y) { X = x; Y = y; }

        public double X { get; }
        public double Y { get; }

        public static Vector2d XAxis => new Vector2d(1, 0);
        public static Vector2d YAxis => new Vector2d(0, 1);

        public double Length => Math.Sqrt(X * X + Y * Y);
        public double LengthSqrd => X * X + Y * Y;

        /// <summary>Angle from the X axis, counterclockwise, in [0, 2π).</summary>
        public double Angle
        {
            get
            {
                double a = Math.Atan2(Y, X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        public Vector2d Add(Vector2d v) => new Vector2d(X + v.X, Y + v.Y);
        public Vector2d Subtract(Vector2d v) => new Vector2d(X - v.X, Y - v.Y);
        public Vector2d MultiplyBy(double f) => new Vector2d(X * f, Y * f);
        public Vector2d DivideBy(double f) => new Vector2d(X / f, Y / f);
        public Vector2d Negate() => new Vector2d(-X, -Y);
        public double DotProduct(Vector2d v) => X * v.X + Y * v.Y;

        public Vector2d GetNormal()
        {
            double l = Length;
            return l == 0 ? this : new Vector2d(X / l, Y / l);
        }

        public Vector2d GetNormal(Tolerance tolerance) => GetNormal();

        /// <summary>This vector turned 90° counterclockwise.</summary>
        public Vector2d GetPerpendicularVector() => new Vector2d(-Y, X);

        public Vector2d RotateBy(double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Vector2d(X * c - Y * s, X * s + Y * c);
        }

        public Vector2d TransformBy(Matrix2d m) => m.Transform(this);

        /// <summary>Unsigned angle between the two vectors, in [0, π].</summary>
        public double GetAngleTo(Vector2d v)
        {
            double l = Length * v.Length;
            if (l == 0) return 0;
            double c = DotProduct(v) / l;
            return Math.Acos(Math.Max(-1, Math.Min(1, c)));
        }

        public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
        public bool IsZeroLength(Tolerance t) => Length <= t.EqualVector;

        public bool IsParallelTo(Vector2d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector2d v, Tolerance t)
        {
            if (IsZeroLength(t) || v.IsZeroLength(t)) return false;
            Vector2d a = GetNormal(), b = v.GetNormal();
            return Math.Abs(a.X * b.Y - a.Y * b.X) <= t.EqualVector;
        }

        public bool IsCodirectionalTo(Vector2d v) => IsCodirectionalTo(v, Tolerance.Global);
        public bool IsCodirectionalTo(Vector2d v, Tolerance t) => IsParallelTo(v, t) && DotProduct(v) > 0;

        public bool IsPerpendicularTo(Vector2d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector2d v, Tolerance t)
        {
            if (IsZeroLength(t) || v.IsZeroLength(t)) return false;
            return Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= t.EqualVector;
        }

        public bool IsEqualTo(Vector2d v) => IsEqualTo(v, Tolerance.Global);
        public bool IsEqualTo(Vector2d v, Tolerance t) => Subtract(v).Length <= t.EqualVector;

        public double[] ToArray() => new[] { X, Y };

        public static Vector2d operator +(Vector2d a, Vector2d b) => a.Add(b);
        public static Vector2d operator -(Vector2d a, Vector2d b) => a.Subtract(b);
        public static Vector2d operator -(Vector2d a) => a.Negate();
        public static Vector2d operator *(Vector2d a, double f) => a.MultiplyBy(f);
        public static Vector2d operator *(double f, Vector2d a) => a.MultiplyBy(f);
        public static Vector2d operator /(Vector2d a, double f) => a.DivideBy(f);
        public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);

        public bool Equals(Vector2d other) => this == other;
        public override bool Equals(object obj) => obj is Vector2d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => "(" + Fmt.D(X) + "," + Fmt.D(Y) + ")";
    }

    /// <summary>Number text of the stand-in's ToString (invariant culture).</summary>
    internal static class Fmt
    {
        public static string D(double d) => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
    }
}
