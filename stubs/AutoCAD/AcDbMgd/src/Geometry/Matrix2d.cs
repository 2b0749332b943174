// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Matrix2d: a 3x3 affine plane transform on column vectors.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Matrix2d
    {
        private readonly double[] m; // row-major 3x3, null = identity
        private static readonly double[] IdentityData = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

        public Matrix2d(double[] data) { m = (double[])data.Clone(); }

        /// <summary>
        /// A default Matrix2d reads as the identity here, unlike AutoCAD, where a Matrix2d that was
        /// never assigned holds all zeros.
        /// </summary>
        private double[] M => m ?? IdentityData;

        public static Matrix2d Identity => new Matrix2d(IdentityData);

        public double this[int row, int column] => M[row * 3 + column];

        internal Point2d Transform(Point2d p)
        {
            double[] a = M;
            return new Point2d(a[0] * p.X + a[1] * p.Y + a[2], a[3] * p.X + a[4] * p.Y + a[5]);
        }

        internal Vector2d Transform(Vector2d v)
        {
            double[] a = M;
            return new Vector2d(a[0] * v.X + a[1] * v.Y, a[3] * v.X + a[4] * v.Y);
        }

        public static Matrix2d operator *(Matrix2d left, Matrix2d right)
        {
            double[] a = left.M, b = right.M, r = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i * 3 + j] = a[i * 3] * b[j] + a[i * 3 + 1] * b[3 + j] + a[i * 3 + 2] * b[6 + j];
            return new Matrix2d(r);
        }

        public Matrix2d PreMultiplyBy(Matrix2d leftSide) => leftSide * this;
        public Matrix2d PostMultiplyBy(Matrix2d rightSide) => this * rightSide;

        public Matrix2d Inverse()
        {
            double[] a = M;
            double det = a[0] * a[4] - a[1] * a[3];
            if (Math.Abs(det) < 1e-300) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "Matrix is singular");
            double i0 = a[4] / det, i1 = -a[1] / det, i3 = -a[3] / det, i4 = a[0] / det;
            return new Matrix2d(new[] { i0, i1, -(i0 * a[2] + i1 * a[5]), i3, i4, -(i3 * a[2] + i4 * a[5]), 0, 0, 1 });
        }

        public static Matrix2d Displacement(Vector2d v) => new Matrix2d(new[] { 1, 0, v.X, 0, 1, v.Y, 0, 0, 1.0 });

        /// <summary>Counterclockwise rotation by angle (radians) about center.</summary>
        public static Matrix2d Rotation(double angle, Point2d center)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return new Matrix2d(new[] { c, -s, center.X - (c * center.X - s * center.Y), s, c, center.Y - (s * center.X + c * center.Y), 0, 0, 1.0 });
        }

        public static Matrix2d Scaling(double s, Point2d center) =>
            new Matrix2d(new[] { s, 0, center.X * (1 - s), 0, s, center.Y * (1 - s), 0, 0, 1.0 });
    }
}
