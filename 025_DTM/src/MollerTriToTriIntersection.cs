using System;

namespace DTM
{
    /// <summary>
    /// Triangle–triangle intersection after Möller ("A fast triangle-triangle intersection test",
    /// 1997), in the form that also returns the intersection segment: each triangle is cut with
    /// the other's plane, and the two cut segments, lying on the planes' common line, overlap in
    /// the intersection segment.
    /// </summary>
    public class MollerTriToTriIntersection
    {
        private const double Epsilon = 1e-12;

        /// <summary>
        /// Returns 1 and sets intersectionExists with the segment in isectpt1/isectpt2 when the
        /// triangles V and U intersect; 0 otherwise. Triangles in one plane set coplanar to 1 and
        /// give no segment.
        /// </summary>
        public int tri_tri_intersect_with_isectline(double[] v0, double[] v1, double[] v2, double[] u0, double[] u1, double[] u2,
            ref int coplanar, double[] isectpt1, double[] isectpt2, ref bool intersectionExists)
        {
            intersectionExists = false;
            coplanar = 0;

            double[] n1 = Cross(Sub(v1, v0), Sub(v2, v0));
            double d1 = -Dot(n1, v0);
            double du0 = Clean(Dot(n1, u0) + d1), du1 = Clean(Dot(n1, u1) + d1), du2 = Clean(Dot(n1, u2) + d1);
            if ((du0 > 0 && du1 > 0 && du2 > 0) || (du0 < 0 && du1 < 0 && du2 < 0))
                return 0;

            double[] n2 = Cross(Sub(u1, u0), Sub(u2, u0));
            double d2 = -Dot(n2, u0);
            double dv0 = Clean(Dot(n2, v0) + d2), dv1 = Clean(Dot(n2, v1) + d2), dv2 = Clean(Dot(n2, v2) + d2);
            if ((dv0 > 0 && dv1 > 0 && dv2 > 0) || (dv0 < 0 && dv1 < 0 && dv2 < 0))
                return 0;

            if (du0 == 0 && du1 == 0 && du2 == 0)
            {
                coplanar = 1;
                return 0;
            }

            double[] direction = Cross(n1, n2);
            if (!CutWithPlane(v0, v1, v2, dv0, dv1, dv2, out double[] a0, out double[] a1) ||
                !CutWithPlane(u0, u1, u2, du0, du1, du2, out double[] b0, out double[] b1))
                return 0;

            double ta0 = Dot(direction, a0), ta1 = Dot(direction, a1);
            double tb0 = Dot(direction, b0), tb1 = Dot(direction, b1);
            if (ta0 > ta1) { Swap(ref a0, ref a1); Swap(ref ta0, ref ta1); }
            if (tb0 > tb1) { Swap(ref b0, ref b1); Swap(ref tb0, ref tb1); }
            if (ta1 < tb0 || tb1 < ta0)
                return 0;

            double[] start = ta0 > tb0 ? a0 : b0;
            double[] end = ta1 < tb1 ? a1 : b1;
            Array.Copy(start, isectpt1, 3);
            Array.Copy(end, isectpt2, 3);
            intersectionExists = true;
            return 1;
        }

        /// <summary>The segment where the triangle (signed plane distances d0..d2) meets the plane.</summary>
        private static bool CutWithPlane(double[] p0, double[] p1, double[] p2, double d0, double d1, double d2, out double[] s0, out double[] s1)
        {
            double[][] p = { p0, p1, p2 };
            double[] d = { d0, d1, d2 };
            var points = new System.Collections.Generic.List<double[]>();
            for (int i = 0; i < 3; i++)
            {
                int j = (i + 1) % 3;
                if (d[i] == 0)
                    points.Add(p[i]);
                if ((d[i] < 0 && d[j] > 0) || (d[i] > 0 && d[j] < 0))
                {
                    double t = d[i] / (d[i] - d[j]);
                    points.Add(new[] { p[i][0] + t * (p[j][0] - p[i][0]), p[i][1] + t * (p[j][1] - p[i][1]), p[i][2] + t * (p[j][2] - p[i][2]) });
                }
            }
            s0 = points.Count > 0 ? points[0] : null;
            s1 = points.Count > 1 ? points[1] : s0;
            return points.Count > 0;
        }

        private static double Clean(double d)
        {
            return Math.Abs(d) < Epsilon ? 0 : d;
        }

        private static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }

        private static double[] Sub(double[] a, double[] b) => new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] };

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static double[] Cross(double[] a, double[] b) =>
            new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    }
}
