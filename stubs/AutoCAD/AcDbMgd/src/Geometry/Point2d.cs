// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Point2d: an immutable plane point, every operation computed.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d : IEquatable<Point2d>
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public Point2d(double[] xy) { X = xy[0]; Y = xy[1]; }

        public double X { get; }
        public double Y { get; }

        public static Point2d Origin => new Point2d(0, 0);

        public Point2d Add(Vector2d v) => new Point2d(X + v.X, Y + v.Y);
        public Point2d Subtract(Vector2d v) => new Point2d(X - v.X, Y - v.Y);
        public Vector2d GetVectorTo(Point2d p) => new Vector2d(p.X - X, p.Y - Y);
        public Vector2d GetAsVector() => new Vector2d(X, Y);
        public double GetDistanceTo(Point2d p) => GetVectorTo(p).Length;
        public Point3d GetAs3d() => new Point3d(X, Y, 0);
        public Point3d GetAs3d(double z) => new Point3d(X, Y, z);
        public Point2d TransformBy(Matrix2d m) => m.Transform(this);
        public Point2d MultiplyBy(double f) => new Point2d(X * f, Y * f);

        public bool IsEqualTo(Point2d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point2d p, Tolerance t) => GetDistanceTo(p) <= t.EqualPoint;

        public double[] ToArray() => new[] { X, Y };

        public static Point2d operator +(Point2d p, Vector2d v) => p.Add(v);
        public static Point2d operator -(Point2d p, Vector2d v) => p.Subtract(v);
        public static Vector2d operator -(Point2d a, Point2d b) => b.GetVectorTo(a);
        public static bool operator ==(Point2d a, Point2d b) => a.IsEqualTo(b);
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);

        public bool Equals(Point2d other) => this == other;
        public override bool Equals(object obj) => obj is Point2d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => "(" + Fmt.D(X) + "," + Fmt.D(Y) + ")";
    }
}
