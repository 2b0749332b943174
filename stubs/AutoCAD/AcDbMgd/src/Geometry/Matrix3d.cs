// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Matrix3d, CoordinateSystem3d and Scale3d: a 4x4 affine transform
// acting on column vectors (p' = M·p); A.PreMultiplyBy(B) = B·A (A applied first, then B).
// A default (never assigned) matrix acts as the identity.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Matrix3d : IEquatable<Matrix3d>
    {
        private readonly double[] m; // row-major 4x4, null = identity

        public Matrix3d(double[] data)
        {
            if (data == null || data.Length != 16) throw new ArgumentException("16 values expected");
            m = (double[])data.Clone();
        }

        /// <summary>
        /// A default Matrix3d reads as the identity here. In AutoCAD a Matrix3d that was never
        /// assigned holds all zeros, so use Matrix3d.Identity there.
        /// </summary>
        private double[] M => m ?? IdentityData;
        private static readonly double[] IdentityData = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        public static Matrix3d Identity => new Matrix3d(IdentityData);

        public double this[int row, int column] => M[row * 4 + column];
        public double ElementAt(int row, int column) => this[row, column];
        public double[] ToArray() => (double[])M.Clone();

        public Vector3d Translation => new Vector3d(M[3], M[7], M[11]);
        public CoordinateSystem3d CoordinateSystem3d => new CoordinateSystem3d(
            new Point3d(M[3], M[7], M[11]), new Vector3d(M[0], M[4], M[8]), new Vector3d(M[1], M[5], M[9]));
        public double GetScale() => Math.Pow(Math.Abs(Det3()), 1.0 / 3.0);
        private double Det3()
        {
            double[] a = M;
            return a[0] * (a[5] * a[10] - a[6] * a[9]) - a[1] * (a[4] * a[10] - a[6] * a[8]) + a[2] * (a[4] * a[9] - a[5] * a[8]);
        }

        internal Point3d Transform(Point3d p)
        {
            double[] a = M;
            return new Point3d(a[0] * p.X + a[1] * p.Y + a[2] * p.Z + a[3],
                               a[4] * p.X + a[5] * p.Y + a[6] * p.Z + a[7],
                               a[8] * p.X + a[9] * p.Y + a[10] * p.Z + a[11]);
        }

        internal Vector3d Transform(Vector3d v)
        {
            double[] a = M;
            return new Vector3d(a[0] * v.X + a[1] * v.Y + a[2] * v.Z,
                                a[4] * v.X + a[5] * v.Y + a[6] * v.Z,
                                a[8] * v.X + a[9] * v.Y + a[10] * v.Z);
        }

        public static Matrix3d Multiply(Matrix3d left, Matrix3d right)
        {
            double[] a = left.M, b = right.M, r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a[i * 4 + k] * b[k * 4 + j];
                    r[i * 4 + j] = s;
                }
            return new Matrix3d(r);
        }

        public static Matrix3d operator *(Matrix3d left, Matrix3d right) => Multiply(left, right);

        /// <summary>leftSide · this: this transform first, then leftSide.</summary>
        public Matrix3d PreMultiplyBy(Matrix3d leftSide) => Multiply(leftSide, this);
        /// <summary>this · rightSide: rightSide first, then this transform.</summary>
        public Matrix3d PostMultiplyBy(Matrix3d rightSide) => Multiply(this, rightSide);

        public Matrix3d Inverse()
        {
            double[] a = (double[])M.Clone(), inv = (double[])IdentityData.Clone();
            for (int c = 0; c < 4; c++)
            {
                int p = c;
                for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r * 4 + c]) > Math.Abs(a[p * 4 + c])) p = r;
                if (Math.Abs(a[p * 4 + c]) < 1e-300) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "Matrix is singular");
                if (p != c)
                    for (int k = 0; k < 4; k++)
                    {
                        double t = a[c * 4 + k]; a[c * 4 + k] = a[p * 4 + k]; a[p * 4 + k] = t;
                        t = inv[c * 4 + k]; inv[c * 4 + k] = inv[p * 4 + k]; inv[p * 4 + k] = t;
                    }
                double d = a[c * 4 + c];
                for (int k = 0; k < 4; k++) { a[c * 4 + k] /= d; inv[c * 4 + k] /= d; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == c) continue;
                    double f = a[r * 4 + c];
                    if (f == 0) continue;
                    for (int k = 0; k < 4; k++) { a[r * 4 + k] -= f * a[c * 4 + k]; inv[r * 4 + k] -= f * inv[c * 4 + k]; }
                }
            }
            return new Matrix3d(inv);
        }

        public static Matrix3d Displacement(Vector3d v) =>
            new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });

        public static Matrix3d Scaling(double s, Point3d center) =>
            new Matrix3d(new double[] { s, 0, 0, center.X * (1 - s), 0, s, 0, center.Y * (1 - s), 0, 0, s, center.Z * (1 - s), 0, 0, 0, 1 });

        /// <summary>Rotation by angle (radians, right-hand rule) about the axis through center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = u.X, y = u.Y, z = u.Z;
            double[] r =
            {
                t * x * x + c, t * x * y - s * z, t * x * z + s * y, 0,
                t * x * y + s * z, t * y * y + c, t * y * z - s * x, 0,
                t * x * z - s * y, t * y * z + s * x, t * z * z + c, 0,
                0, 0, 0, 1
            };
            var rot = new Matrix3d(r);
            Point3d moved = rot.Transform(center);
            r[3] = center.X - moved.X; r[7] = center.Y - moved.Y; r[11] = center.Z - moved.Z;
            return new Matrix3d(r);
        }

        /// <summary>Maps the frame's local coordinates to world coordinates.</summary>
        internal static Matrix3d FromFrame(Point3d o, Vector3d x, Vector3d y, Vector3d z) =>
            new Matrix3d(new double[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });

        /// <summary>Plane coordinates (x, y, 0) to world; the plane's axes follow the arbitrary-axis rule for its normal.</summary>
        public static Matrix3d PlaneToWorld(Vector3d normal) => PlaneToWorld(new Plane(Point3d.Origin, normal));

        public static Matrix3d PlaneToWorld(Plane plane)
        {
            Vector3d x = plane.XAxis, y = plane.YAxis;
            return FromFrame(plane.PointOnPlane, x, y, x.CrossProduct(y).GetNormal());
        }

        public static Matrix3d WorldToPlane(Vector3d normal) => PlaneToWorld(normal).Inverse();
        public static Matrix3d WorldToPlane(Plane plane) => PlaneToWorld(plane).Inverse();

        /// <summary>X axis of the frame the arbitrary-axis rule gives for a normal.</summary>
        internal static Vector3d ArbitraryXAxis(Vector3d normal)
        {
            Vector3d n = normal.GetNormal();
            Vector3d ax = Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64 ? Vector3d.YAxis.CrossProduct(n) : Vector3d.ZAxis.CrossProduct(n);
            return ax.GetNormal();
        }

        public bool IsEqualTo(Matrix3d other) => IsEqualTo(other, Tolerance.Global);
        public bool IsEqualTo(Matrix3d other, Tolerance t)
        {
            for (int i = 0; i < 16; i++) if (Math.Abs(M[i] - other.M[i]) > t.EqualPoint) return false;
            return true;
        }

        public static bool operator ==(Matrix3d a, Matrix3d b) => a.IsEqualTo(b, new Tolerance(0, 0));
        public static bool operator !=(Matrix3d a, Matrix3d b) => !(a == b);
        public bool Equals(Matrix3d other) => this == other;
        public override bool Equals(object obj) => obj is Matrix3d o && this == o;
        public override int GetHashCode() => M[3].GetHashCode() ^ M[7].GetHashCode() ^ M[0].GetHashCode();
        public override string ToString() =>
            "(" + string.Join(",", Array.ConvertAll(M, Fmt.D)) + ")";
    }

    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis)
        {
            Origin = origin;
            Xaxis = xAxis;
            Yaxis = yAxis;
        }

        public Point3d Origin { get; }
        public Vector3d Xaxis { get; }
        public Vector3d Yaxis { get; }
        public Vector3d Zaxis => Xaxis.CrossProduct(Yaxis).GetNormal();
    }

    public struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static Scale3d operator *(Scale3d s, double f) => new Scale3d(s.X * f, s.Y * f, s.Z * f);
        public double[] ToArray() => new[] { X, Y, Z };
        public override string ToString() => "(" + Fmt.D(X) + "," + Fmt.D(Y) + "," + Fmt.D(Z) + ")";
    }
}
