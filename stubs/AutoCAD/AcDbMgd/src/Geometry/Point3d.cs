// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Point3d: an immutable space point, every operation computed.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public Point3d(double[] xyz) { X = xyz[0]; Y = xyz[1]; Z = xyz.Length > 2 ? xyz[2] : 0; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        public Point3d Add(Vector3d v) => new Point3d(X + v.X, Y + v.Y, Z + v.Z);
        public Point3d Subtract(Vector3d v) => new Point3d(X - v.X, Y - v.Y, Z - v.Z);
        public Vector3d GetVectorTo(Point3d p) => new Vector3d(p.X - X, p.Y - Y, p.Z - Z);
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public double DistanceTo(Point3d p) => GetVectorTo(p).Length;
        public double GetDistanceTo(Point3d p) => DistanceTo(p);
        public Point2d GetAs2d() => new Point2d(X, Y);
        public Point2d Convert2d(Plane plane)
        {
            Point3d q = TransformBy(Matrix3d.WorldToPlane(plane));
            return new Point2d(q.X, q.Y);
        }
        public Point3d TransformBy(Matrix3d m) => m.Transform(this);
        public Point3d MultiplyBy(double f) => new Point3d(X * f, Y * f, Z * f);
        public Point3d DivideBy(double f) => new Point3d(X / f, Y / f, Z / f);

        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;

        public double[] ToArray() => new[] { X, Y, Z };

        public static Point3d operator +(Point3d p, Vector3d v) => p.Add(v);
        public static Point3d operator -(Point3d p, Vector3d v) => p.Subtract(v);
        public static Vector3d operator -(Point3d a, Point3d b) => b.GetVectorTo(a);
        public static Point3d operator *(Matrix3d m, Point3d p) => m.Transform(p);
        public static Point3d operator *(double f, Point3d p) => p.MultiplyBy(f);
        public static Point3d operator *(Point3d p, double f) => p.MultiplyBy(f);
        public static Point3d operator /(Point3d p, double f) => p.DivideBy(f);
        public static bool operator ==(Point3d a, Point3d b) => a.IsEqualTo(b);
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);

        public bool Equals(Point3d other) => this == other;
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => "(" + Fmt.D(X) + "," + Fmt.D(Y) + "," + Fmt.D(Z) + ")";
    }
}
