// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's curve entities: Curve (the queries by parameter, distance and point, closest
// point, splitting, intersections, area), Line, Arc, Circle, Polyline (vertices with bulges and widths),
// Polyline2d/Polyline3d with their vertex objects, and Spline (through its fit points).
// Every curve is a chain of line and arc pieces (class Seg); arcs lie in planes parallel to XY.
// Parameters: Line 0..length, Arc start..end angle, Circle 0..2π, polylines vertex index (i + fraction).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A line piece (P0→P1) or an arc piece (centre Cx,Cy, radius R, start angle A0, signed sweep;
    /// its z runs linearly from P0.Z to P1.Z). Position along it: t in [0, 1].</summary>
    internal sealed class Seg
    {
        internal bool IsArc;
        internal Point3d P0, P1;
        internal double Cx, Cy, R, A0, Sweep;
        internal const double Eps = 1e-9;

        internal static Seg Line(Point3d a, Point3d b) => new Seg { P0 = a, P1 = b };

        internal static Seg Arc(double cx, double cy, double r, double a0, double sweep, double z0, double z1) => new Seg
        {
            IsArc = true, Cx = cx, Cy = cy, R = r, A0 = a0, Sweep = sweep,
            P0 = new Point3d(cx + r * Math.Cos(a0), cy + r * Math.Sin(a0), z0),
            P1 = new Point3d(cx + r * Math.Cos(a0 + sweep), cy + r * Math.Sin(a0 + sweep), z1)
        };

        /// <summary>The piece between two polyline vertices: bulge = tan(sweep / 4), positive counter-clockwise.</summary>
        internal static Seg FromBulge(Point3d a, Point3d b, double bulge)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            if (Math.Abs(bulge) < 1e-12 || dx * dx + dy * dy < 1e-24) return Line(a, b);
            double f = (1 - bulge * bulge) / (4 * bulge);
            double cx = (a.X + b.X) / 2 - dy * f, cy = (a.Y + b.Y) / 2 + dx * f;
            double sweep = 4 * Math.Atan(bulge);
            var s = Arc(cx, cy, Math.Sqrt((a.X - cx) * (a.X - cx) + (a.Y - cy) * (a.Y - cy)), Math.Atan2(a.Y - cy, a.X - cx), sweep, a.Z, b.Z);
            s.P0 = a; s.P1 = b;
            return s;
        }

        internal double Bulge => IsArc ? Math.Tan(Sweep / 4) : 0;
        internal double Length => IsArc ? Math.Sqrt(Math.Pow(R * Sweep, 2) + Math.Pow(P1.Z - P0.Z, 2)) : P0.DistanceTo(P1);

        internal Point3d PointAt(double t)
        {
            if (!IsArc) return new Point3d(P0.X + t * (P1.X - P0.X), P0.Y + t * (P1.Y - P0.Y), P0.Z + t * (P1.Z - P0.Z));
            double a = A0 + t * Sweep;
            return new Point3d(Cx + R * Math.Cos(a), Cy + R * Math.Sin(a), P0.Z + t * (P1.Z - P0.Z));
        }

        /// <summary>d(point)/dt.</summary>
        internal Vector3d DerivAt(double t)
        {
            if (!IsArc) return P0.GetVectorTo(P1);
            double a = A0 + t * Sweep;
            return new Vector3d(-R * Math.Sin(a) * Sweep, R * Math.Cos(a) * Sweep, P1.Z - P0.Z);
        }

        /// <summary>t of an angle on the arc's circle, measured from A0 in the sweep's direction (in [0, 2π/|sweep|)).</summary>
        internal double TOfAngle(double ang)
        {
            double d = Sweep >= 0 ? ang - A0 : A0 - ang;
            d %= 2 * Math.PI;
            if (d < 0) d += 2 * Math.PI;
            return d / Math.Abs(Sweep);
        }

        /// <summary>t of the point nearest p (in XY for arcs); may leave [0,1] on the sides allowed.</summary>
        internal double ClosestT(Point3d p, bool extStart, bool extEnd)
        {
            double t;
            if (!IsArc)
            {
                Vector3d d = P0.GetVectorTo(P1);
                double l2 = d.DotProduct(d);
                t = l2 < 1e-24 ? 0 : P0.GetVectorTo(p).DotProduct(d) / l2;
            }
            else
            {
                // beyond the arc's ends: the nearer end (an arc extended at both ends is its whole circle)
                t = TOfAngle(Math.Atan2(p.Y - Cy, p.X - Cx));
                if (t > 1 && !(extStart && extEnd)) t = p.DistanceTo(PointAt(1)) <= p.DistanceTo(PointAt(0)) ? 1 : 0;
                return t;
            }
            if (!extStart && t < 0) t = 0;
            if (!extEnd && t > 1) t = 1;
            return t;
        }

        internal Seg Sub(double t0, double t1)
        {
            Point3d a = PointAt(t0), b = PointAt(t1);
            if (!IsArc) return Line(a, b);
            var s = Arc(Cx, Cy, R, A0 + t0 * Sweep, (t1 - t0) * Sweep, a.Z, b.Z);
            return s;
        }

        internal Seg Reversed() => IsArc ? Arc(Cx, Cy, R, A0 + Sweep, -Sweep, P1.Z, P0.Z) : Line(P1, P0);

        internal IEnumerable<Point3d> BoxPoints()
        {
            yield return P0;
            yield return P1;
            if (!IsArc) yield break;
            for (int k = -8; k <= 8; k++)
            {
                double t = TOfAngle(k * Math.PI / 2);
                if (t <= 1) yield return PointAt(t);
            }
        }

        /// <summary>Intersections in XY of two chains; ext* lets the chain's ends run on (lines: on along
        /// their direction; a single arc: the whole circle). The points are those on chain a.</summary>
        internal static List<Point3d> Intersections(Seg[] a, bool extA, Seg[] b, bool extB)
        {
            var res = new List<Point3d>();
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++)
                {
                    bool aS = extA && i == 0, aE = extA && i == a.Length - 1, bS = extB && j == 0, bE = extB && j == b.Length - 1;
                    foreach (var tu in Cross(a[i], b[j]))
                        if (InRange(a[i], tu.Item1, aS, aE) && InRange(b[j], tu.Item2, bS, bE))
                        {
                            Point3d p = a[i].PointAt(tu.Item1);
                            if (!res.Any(q => q.DistanceTo(p) < 1e-8)) res.Add(p);
                        }
                }
            return res;
        }

        private static bool InRange(Seg s, double t, bool extS, bool extE)
        {
            if (s.IsArc && extS && extE) return true;
            return (extS || t >= -Eps) && (extE || t <= 1 + Eps) || (s.IsArc && t >= 2 * Math.PI / Math.Abs(s.Sweep) - Eps);
        }

        /// <summary>Candidate (t on s, u on o) pairs where the two pieces' carriers (line / circle) cross.</summary>
        private static IEnumerable<Tuple<double, double>> Cross(Seg s, Seg o)
        {
            if (!s.IsArc && !o.IsArc)
            {
                double dx = s.P1.X - s.P0.X, dy = s.P1.Y - s.P0.Y, ex = o.P1.X - o.P0.X, ey = o.P1.Y - o.P0.Y;
                double den = dx * ey - dy * ex;
                if (Math.Abs(den) < 1e-14 * Math.Max(1, Math.Sqrt((dx * dx + dy * dy) * (ex * ex + ey * ey)))) yield break;
                double fx = o.P0.X - s.P0.X, fy = o.P0.Y - s.P0.Y;
                yield return Tuple.Create((fx * ey - fy * ex) / den, (fx * dy - fy * dx) / den);
            }
            else if (!s.IsArc || !o.IsArc)
            {
                Seg l = s.IsArc ? o : s, c = s.IsArc ? s : o;
                double dx = l.P1.X - l.P0.X, dy = l.P1.Y - l.P0.Y, fx = l.P0.X - c.Cx, fy = l.P0.Y - c.Cy;
                double A = dx * dx + dy * dy, B = 2 * (fx * dx + fy * dy), C = fx * fx + fy * fy - c.R * c.R;
                double disc = B * B - 4 * A * C;
                if (A < 1e-24 || disc < -1e-12 * A * c.R * c.R) yield break;
                disc = Math.Sqrt(Math.Max(0, disc));
                foreach (double t in disc == 0 ? new[] { -B / (2 * A) } : new[] { (-B - disc) / (2 * A), (-B + disc) / (2 * A) })
                {
                    double u = c.TOfAngle(Math.Atan2(l.P0.Y + t * dy - c.Cy, l.P0.X + t * dx - c.Cx));
                    yield return s.IsArc ? Tuple.Create(u, t) : Tuple.Create(t, u);
                }
            }
            else
            {
                double dx = o.Cx - s.Cx, dy = o.Cy - s.Cy, d = Math.Sqrt(dx * dx + dy * dy);
                if (d < 1e-12 || d > s.R + o.R + 1e-9 || d < Math.Abs(s.R - o.R) - 1e-9) yield break;
                double a = (s.R * s.R - o.R * o.R + d * d) / (2 * d), h = Math.Sqrt(Math.Max(0, s.R * s.R - a * a));
                double mx = s.Cx + a * dx / d, my = s.Cy + a * dy / d;
                foreach (int sign in h < 1e-12 ? new[] { 1 } : new[] { 1, -1 })
                {
                    double px = mx + sign * h * -dy / d, py = my + sign * h * dx / d;
                    yield return Tuple.Create(s.TOfAngle(Math.Atan2(py - s.Cy, px - s.Cx)), o.TOfAngle(Math.Atan2(py - o.Cy, px - o.Cx)));
                }
            }
        }
    }

    public abstract class Curve : Entity
    {
        /// <summary>The curve's pieces in parameter order.</summary>
        internal abstract Seg[] Segs();
        internal override Seg[] IntersectionSegs() => Segs();
        internal override IEnumerable<Point3d> ExtentPoints() => Segs().SelectMany(s => s.BoxPoints());

        internal virtual double SegToParam(Seg[] segs, int i, double t) => i + t;

        internal virtual void ParamToSeg(Seg[] segs, double p, out int i, out double t)
        {
            i = Math.Max(0, Math.Min(segs.Length - 1, (int)Math.Floor(p)));
            t = p - i;
        }

        public virtual double StartParam => 0;
        public virtual double EndParam => Segs().Length;
        public virtual Point3d StartPoint => GetPointAtParameter(StartParam);
        public virtual Point3d EndPoint => GetPointAtParameter(EndParam);
        public bool Closed => ClosedCore;
        internal virtual bool ClosedCore => false;

        private Seg[] CheckedSegs()
        {
            Seg[] s = Segs();
            if (s.Length == 0) throw new Runtime.Exception(Runtime.ErrorStatus.DegenerateGeometry, "the curve has no segments");
            return s;
        }

        private void CheckParam(double p)
        {
            double tol = 1e-9 * Math.Max(1, Math.Abs(EndParam - StartParam));
            if (p < StartParam - tol || p > EndParam + tol) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "parameter out of range");
        }

        public Point3d GetPointAtParameter(double value)
        {
            Seg[] s = CheckedSegs();
            CheckParam(value);
            ParamToSeg(s, value, out int i, out double t);
            return s[i].PointAt(t);
        }

        public double GetDistanceAtParameter(double value)
        {
            Seg[] s = CheckedSegs();
            CheckParam(value);
            ParamToSeg(s, value, out int i, out double t);
            double d = 0;
            for (int k = 0; k < i; k++) d += s[k].Length;
            return d + t * s[i].Length;
        }

        public double GetParameterAtDistance(double value)
        {
            Seg[] s = CheckedSegs();
            double total = s.Sum(x => x.Length), tol = 1e-9 * Math.Max(1, total);
            if (value < -tol || value > total + tol) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "distance out of range");
            for (int k = 0; k < s.Length; k++)
            {
                double l = s[k].Length;
                if (value <= l || k == s.Length - 1) return SegToParam(s, k, l <= 0 ? 0 : Math.Max(0, Math.Min(1, value / l)));
                value -= l;
            }
            return EndParam;
        }

        public Point3d GetPointAtDist(double value) => GetPointAtParameter(GetParameterAtDistance(value));
        public double GetDistAtPoint(Point3d point) => GetDistanceAtParameter(GetParameterAtPoint(point));

        private void Closest(Point3d p, bool extend, out int seg, out double t, out Point3d q)
        {
            Seg[] s = CheckedSegs();
            seg = 0; t = 0; q = s[0].P0;
            double best = double.MaxValue;
            bool ext = extend && !ClosedCore;
            for (int k = 0; k < s.Length; k++)
            {
                double tk = s[k].ClosestT(p, ext && k == 0, ext && k == s.Length - 1);
                Point3d qk = s[k].PointAt(tk);
                double d = qk.DistanceTo(p);
                if (d < best - 1e-12) { best = d; seg = k; t = tk; q = qk; }
            }
        }

        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            Closest(givenPoint, extend, out _, out _, out Point3d q);
            return q;
        }

        /// <summary>Closest point seen along direction (the curve and the point projected on the plane normal to it).</summary>
        public Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend)
        {
            Vector3d n = direction.GetNormal();
            Seg[] s = CheckedSegs();
            Point3d best = s[0].P0;
            double bestD = double.MaxValue;
            foreach (Seg k in s)
                for (int j = 0; j <= 200; j++)
                {
                    Point3d q = k.PointAt(j / 200.0);
                    Vector3d v = givenPoint.GetVectorTo(q);
                    double d = (v - n * v.DotProduct(n)).Length;
                    if (d < bestD) { bestD = d; best = q; }
                }
            return best;
        }

        /// <summary>The parameter of a point on the curve (eInvalidInput when it is not on the curve).</summary>
        public double GetParameterAtPoint(Point3d point)
        {
            Closest(point, false, out int i, out double t, out Point3d q);
            if (q.DistanceTo(point) > 1e-6 + 1e-11 * (Math.Abs(point.X) + Math.Abs(point.Y) + Math.Abs(point.Z)))
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "the point is not on the curve");
            return SegToParam(Segs(), i, t);
        }

        public Vector3d GetFirstDerivative(double value)
        {
            Seg[] s = CheckedSegs();
            CheckParam(value);
            ParamToSeg(s, value, out int i, out double t);
            double dp = SegToParam(s, i, 1) - SegToParam(s, i, 0);
            return s[i].DerivAt(t) / (dp == 0 ? 1 : dp);
        }

        public Vector3d GetFirstDerivative(Point3d point) => GetFirstDerivative(GetParameterAtPoint(point));

        /// <summary>Enclosed area of the curve closed by its chord (shoelace plus the arc caps).</summary>
        public double Area
        {
            get
            {
                double a = 0;
                foreach (Seg s in Segs())
                {
                    a += (s.P0.X * s.P1.Y - s.P1.X * s.P0.Y) / 2;
                    if (s.IsArc) a += s.R * s.R / 2 * (s.Sweep - Math.Sin(s.Sweep));
                }
                Seg[] all = Segs();
                if (all.Length > 0 && !ClosedCore)
                {
                    Point3d e = all[all.Length - 1].P1, b = all[0].P0;
                    a += (e.X * b.Y - b.X * e.Y) / 2;
                }
                return Math.Abs(a);
            }
        }

        /// <summary>The curve cut at the given points (sorted along it).</summary>
        public DBObjectCollection GetSplitCurves(Point3dCollection points)
        {
            var ps = points.Cast<Point3d>().Select(GetParameterAtPoint).ToList();
            return SplitAt(ps);
        }

        public DBObjectCollection GetSplitCurves(DoubleCollection parameters) => SplitAt(parameters.Cast<double>().ToList());

        private DBObjectCollection SplitAt(List<double> ps)
        {
            double s0 = StartParam, s1 = EndParam, tol = 1e-9 * Math.Max(1, s1 - s0);
            var cuts = ps.Where(p => p > s0 + tol && p < s1 - tol).Distinct().OrderBy(p => p).ToList();
            var res = new DBObjectCollection();
            if (ClosedCore)
            {
                if (ps.Any(p => p <= s0 + tol || p >= s1 - tol) && !cuts.Contains(s0)) cuts.Insert(0, s0);
                if (cuts.Count == 0) { res.Add((DBObject)Clone()); return res; }
                for (int k = 0; k < cuts.Count; k++)
                {
                    double a = cuts[k], b = k + 1 < cuts.Count ? cuts[k + 1] : cuts[0];
                    res.Add(CopyPropsTo(SubCurve(a, b)));
                }
                return res;
            }
            var bounds = new List<double> { s0 };
            bounds.AddRange(cuts);
            bounds.Add(s1);
            for (int k = 0; k + 1 < bounds.Count; k++) res.Add(CopyPropsTo(SubCurve(bounds[k], bounds[k + 1])));
            return res;
        }

        /// <summary>The part of the curve between two parameters (for closed curves b may lie before a: it wraps).</summary>
        internal virtual Curve SubCurve(double a, double b) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be split");

        /// <summary>Pieces of the curve between two parameters, wrapping round for closed curves.</summary>
        internal List<Seg> PiecesBetween(double a, double b)
        {
            Seg[] s = Segs();
            var res = new List<Seg>();
            if (b < a)
            {
                res.AddRange(PiecesBetween(a, EndParam));
                res.AddRange(PiecesBetween(StartParam, b));
                return res;
            }
            ParamToSeg(s, a, out int i0, out double t0);
            ParamToSeg(s, b, out int i1, out double t1);
            for (int k = i0; k <= i1; k++)
            {
                double ta = k == i0 ? t0 : 0, tb = k == i1 ? t1 : 1;
                if (tb - ta > 1e-12) res.Add(s[k].Sub(ta, tb));
            }
            return res;
        }

        /// <summary>A spline through the curve's points (arcs sampled every 5 degrees).</summary>
        public Spline Spline
        {
            get
            {
                var pts = new List<Point3d>();
                foreach (Seg s in Segs())
                {
                    int n = s.IsArc ? Math.Max(2, (int)Math.Ceiling(Math.Abs(s.Sweep) / (Math.PI / 36))) : 1;
                    for (int k = pts.Count == 0 ? 0 : 1; k <= n; k++) pts.Add(s.PointAt((double)k / n));
                }
                return CopyPropsTo(new Spline { fitPoints = pts });
            }
        }

        /// <summary>
        /// Spline and Ellipse reach this fallback and throw; AutoCAD offsets both of them.
        /// </summary>
        public virtual DBObjectCollection GetOffsetCurves(double offsetDist) => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be offset");

        public virtual void ReverseCurve() => throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, GetType().Name + " cannot be reversed");

        internal static Point3d Tx(Matrix3d m, Point3d p) => p.TransformBy(m);

        /// <summary>True when the transform mirrors (its XY part turns the other way).</summary>
        internal static bool Mirrors(Matrix3d m)
        {
            Vector3d x = Vector3d.XAxis.TransformBy(m), y = Vector3d.YAxis.TransformBy(m);
            return x.X * y.Y - x.Y * y.X < 0;
        }
    }

    public class Line : Curve
    {
        internal Point3d startPoint, endPoint;
        internal Vector3d normal = Vector3d.ZAxis;
        internal double thickness;

        public Line() { }
        public Line(Point3d pointer1, Point3d pointer2) { startPoint = pointer1; endPoint = pointer2; }

        public new Point3d StartPoint { get => startPoint; set { Touch(); startPoint = value; } }
        public new Point3d EndPoint { get => endPoint; set { Touch(); endPoint = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        public double Length => startPoint.DistanceTo(endPoint);
        public Vector3d Delta => startPoint.GetVectorTo(endPoint);

        public double Angle
        {
            get
            {
                double a = Math.Atan2(endPoint.Y - startPoint.Y, endPoint.X - startPoint.X);
                return a < 0 ? a + 2 * Math.PI : a;
            }
        }

        internal override Seg[] Segs() => new[] { Seg.Line(startPoint, endPoint) };
        public override double EndParam => Length;
        internal override double SegToParam(Seg[] s, int i, double t) => t * Length;
        internal override void ParamToSeg(Seg[] s, double p, out int i, out double t) { i = 0; t = Length == 0 ? 0 : p / Length; }
        internal override void DoTransform(Matrix3d m) { startPoint = Tx(m, startPoint); endPoint = Tx(m, endPoint); }
        internal override Curve SubCurve(double a, double b) => new Line(GetPointAtParameter(a), GetPointAtParameter(b));
        public override void ReverseCurve() { Touch(); var p = startPoint; startPoint = endPoint; endPoint = p; }

        /// <summary>The line moved sideways: a positive distance moves it to the right of its direction.</summary>
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            Vector3d d = Delta;
            if (d.Length == 0) throw new Runtime.Exception(Runtime.ErrorStatus.DegenerateGeometry);
            Vector3d side = new Vector3d(d.Y, -d.X, 0).GetNormal() * offsetDist;
            return new DBObjectCollection { CopyPropsTo(new Line(startPoint + side, endPoint + side)) };
        }
    }

    public class Arc : Curve
    {
        internal Point3d center;
        internal double radius, startAngle, endAngle, thickness;
        internal Vector3d normal = Vector3d.ZAxis;

        public Arc() { }
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
        {
            this.center = center; this.radius = radius; this.startAngle = startAngle; this.endAngle = endAngle;
        }
        public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
            : this(center, radius, startAngle, endAngle) { this.normal = normal; }

        public Point3d Center { get => center; set { Touch(); center = value; } }
        public double Radius { get => radius; set { Touch(); radius = value; } }
        public double StartAngle { get => startAngle; set { Touch(); startAngle = value; } }
        public double EndAngle { get => endAngle; set { Touch(); endAngle = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }

        /// <summary>Counter-clockwise sweep from start to end angle, in (0, 2π].</summary>
        public double TotalAngle
        {
            get
            {
                double s = (endAngle - startAngle) % (2 * Math.PI);
                if (s <= 1e-15) s += 2 * Math.PI;
                return s;
            }
        }

        public double Length => radius * TotalAngle;
        /// <summary>
        /// The normal is stored but never used, so the arc always lies in a plane parallel to XY.
        /// In AutoCAD, a normal other than Z tilts the arc, and its angles are then measured in
        /// that plane.
        /// </summary>
        internal override Seg[] Segs() => new[] { Seg.Arc(center.X, center.Y, radius, startAngle, TotalAngle, center.Z, center.Z) };
        public override double StartParam => startAngle;
        public override double EndParam => startAngle + TotalAngle;
        internal override double SegToParam(Seg[] s, int i, double t) => startAngle + t * TotalAngle;
        internal override void ParamToSeg(Seg[] s, double p, out int i, out double t) { i = 0; t = (p - startAngle) / TotalAngle; }

        internal override void DoTransform(Matrix3d m)
        {
            Point3d s = Tx(m, StartPoint), e = Tx(m, EndPoint);
            radius *= Vector3d.XAxis.TransformBy(m).Length;
            center = Tx(m, center);
            if (Mirrors(m)) { var x = s; s = e; e = x; }
            startAngle = Math.Atan2(s.Y - center.Y, s.X - center.X);
            endAngle = Math.Atan2(e.Y - center.Y, e.X - center.X);
        }

        internal override Curve SubCurve(double a, double b) => new Arc(center, normal, radius, a, b);

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            if (radius + offsetDist <= 0) throw new Runtime.Exception(Runtime.ErrorStatus.DegenerateGeometry);
            return new DBObjectCollection { CopyPropsTo(new Arc(center, normal, radius + offsetDist, startAngle, endAngle)) };
        }
    }

    public class Circle : Curve
    {
        internal Point3d center;
        internal double radius, thickness;
        internal Vector3d normal = Vector3d.ZAxis;

        public Circle() { }
        public Circle(Point3d center, Vector3d normal, double radius) { this.center = center; this.normal = normal; this.radius = radius; }

        public Point3d Center { get => center; set { Touch(); center = value; } }
        public double Radius { get => radius; set { Touch(); radius = value; } }
        public double Diameter { get => 2 * radius; set => Radius = value / 2; }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        internal override bool ClosedCore => true;

        /// <summary>
        /// As with Arc, the normal is ignored here, while AutoCAD places the circle in the plane
        /// normal to it.
        /// </summary>
        internal override Seg[] Segs() => new[] { Seg.Arc(center.X, center.Y, radius, 0, 2 * Math.PI, center.Z, center.Z) };
        public override double EndParam => 2 * Math.PI;
        internal override double SegToParam(Seg[] s, int i, double t) => t * 2 * Math.PI;
        internal override void ParamToSeg(Seg[] s, double p, out int i, out double t) { i = 0; t = p / (2 * Math.PI); }

        internal override void DoTransform(Matrix3d m)
        {
            radius *= Vector3d.XAxis.TransformBy(m).Length;
            center = Tx(m, center);
        }

        internal override Curve SubCurve(double a, double b) => new Arc(center, normal, radius, a, b);

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            if (radius + offsetDist <= 0) throw new Runtime.Exception(Runtime.ErrorStatus.DegenerateGeometry);
            return new DBObjectCollection { CopyPropsTo(new Circle(center, normal, radius + offsetDist)) };
        }
    }

    /// <summary>The lightweight polyline: 2D vertices (with bulge and widths) at one elevation.</summary>
    public class Polyline : Curve
    {
        internal List<PlVertex> vertices = new List<PlVertex>();
        internal bool closed;
        internal double elevation, thickness;
        internal Vector3d normal = Vector3d.ZAxis;

        internal struct PlVertex
        {
            internal double X, Y, Bulge, StartWidth, EndWidth;
        }

        public Polyline() { }
        public Polyline(int vertices) { }

        public int NumberOfVertices => vertices.Count;
        public new bool Closed { get => closed; set { Touch(); closed = value; } }
        internal override bool ClosedCore => closed;
        public double Elevation { get => elevation; set { Touch(); elevation = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }
        public bool HasBulges => vertices.Any(v => v.Bulge != 0);

        public double ConstantWidth
        {
            get => vertices.Count == 0 ? 0 : vertices[0].StartWidth;
            set
            {
                Touch();
                for (int i = 0; i < vertices.Count; i++) { var v = vertices[i]; v.StartWidth = v.EndWidth = value; vertices[i] = v; }
            }
        }

        public double Length => Segs().Sum(s => s.Length);

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= vertices.Count) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidIndex, "vertex index " + index);
        }

        private void Change(int index, Func<PlVertex, PlVertex> f)
        {
            CheckIndex(index);
            Touch();
            vertices[index] = f(vertices[index]);
        }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            if (index < 0 || index > vertices.Count) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidIndex, "vertex index " + index);
            Touch();
            vertices.Insert(index, new PlVertex { X = pt.X, Y = pt.Y, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public void AddVertexAt(int index, Point2d pt) => AddVertexAt(index, pt, 0, 0, 0);

        public void RemoveVertexAt(int index)
        {
            CheckIndex(index);
            Touch();
            vertices.RemoveAt(index);
        }

        public void Reset(bool reuse, int vertices)
        {
            Touch();
            if (!reuse) this.vertices.Clear();
            else if (vertices < this.vertices.Count) this.vertices.RemoveRange(vertices, this.vertices.Count - vertices);
        }

        public Point2d GetPoint2dAt(int index) { CheckIndex(index); return new Point2d(vertices[index].X, vertices[index].Y); }
        public Point3d GetPoint3dAt(int index) { CheckIndex(index); return new Point3d(vertices[index].X, vertices[index].Y, elevation); }
        public void SetPointAt(int index, Point2d pt) => Change(index, v => { v.X = pt.X; v.Y = pt.Y; return v; });
        public double GetBulgeAt(int index) { CheckIndex(index); return vertices[index].Bulge; }
        public void SetBulgeAt(int index, double bulge) => Change(index, v => { v.Bulge = bulge; return v; });
        public double GetStartWidthAt(int index) { CheckIndex(index); return vertices[index].StartWidth; }
        public double GetEndWidthAt(int index) { CheckIndex(index); return vertices[index].EndWidth; }
        public void SetStartWidthAt(int index, double width) => Change(index, v => { v.StartWidth = width; return v; });
        public void SetEndWidthAt(int index, double width) => Change(index, v => { v.EndWidth = width; return v; });

        private int SegmentCount => vertices.Count < 2 ? 0 : closed ? vertices.Count : vertices.Count - 1;

        private Seg SegAt(int i)
        {
            PlVertex a = vertices[i], b = vertices[(i + 1) % vertices.Count];
            return Seg.FromBulge(new Point3d(a.X, a.Y, elevation), new Point3d(b.X, b.Y, elevation), a.Bulge);
        }

        /// <summary>
        /// Normal plays no part here and the vertices always lie in XY at the elevation; AutoCAD
        /// reads vertices and elevation in the plane set by the normal.
        /// </summary>
        internal override Seg[] Segs()
        {
            if (vertices.Count == 1) return new[] { Seg.Line(GetPoint3dAt(0), GetPoint3dAt(0)) };
            return Enumerable.Range(0, SegmentCount).Select(SegAt).ToArray();
        }

        public override double EndParam => vertices.Count < 2 ? 0 : SegmentCount;

        public SegmentType GetSegmentType(int index)
        {
            CheckIndex(index);
            if (index >= SegmentCount) return SegmentType.Empty;
            PlVertex a = vertices[index], b = vertices[(index + 1) % vertices.Count];
            if (a.X == b.X && a.Y == b.Y) return SegmentType.Coincident;
            return a.Bulge == 0 ? SegmentType.Line : SegmentType.Arc;
        }

        private Seg CheckedSeg(int index, SegmentType type)
        {
            if (index < 0 || index >= SegmentCount || GetSegmentType(index) != type)
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidIndex, "segment " + index + " is not a " + type);
            return SegAt(index);
        }

        public LineSegment3d GetLineSegmentAt(int index) { Seg s = CheckedSeg(index, SegmentType.Line); return new LineSegment3d(s.P0, s.P1); }
        public LineSegment2d GetLineSegment2dAt(int index) { Seg s = CheckedSeg(index, SegmentType.Line); return new LineSegment2d(new Point2d(s.P0.X, s.P0.Y), new Point2d(s.P1.X, s.P1.Y)); }
        public CircularArc3d GetArcSegmentAt(int index) { Seg s = CheckedSeg(index, SegmentType.Arc); return new CircularArc3d(s.P0, s.PointAt(0.5), s.P1); }

        public CircularArc2d GetArcSegment2dAt(int index)
        {
            Seg s = CheckedSeg(index, SegmentType.Arc);
            Point3d m = s.PointAt(0.5);
            return new CircularArc2d(new Point2d(s.P0.X, s.P0.Y), new Point2d(m.X, m.Y), new Point2d(s.P1.X, s.P1.Y));
        }

        internal override void DoTransform(Matrix3d m)
        {
            bool mirror = Mirrors(m);
            double z = elevation;
            for (int i = 0; i < vertices.Count; i++)
            {
                var v = vertices[i];
                Point3d p = Tx(m, new Point3d(v.X, v.Y, elevation));
                if (i == 0) z = p.Z;
                v.X = p.X; v.Y = p.Y;
                if (mirror) v.Bulge = -v.Bulge;
                double f = Vector3d.XAxis.TransformBy(m).Length;
                v.StartWidth *= f; v.EndWidth *= f;
                vertices[i] = v;
            }
            if (vertices.Count == 0) z = Tx(m, new Point3d(0, 0, elevation)).Z;
            elevation = z;
        }

        internal override Curve SubCurve(double a, double b)
        {
            var pl = new Polyline { elevation = elevation, normal = normal };
            List<Seg> pieces = PiecesBetween(a, b);
            foreach (Seg s in pieces) pl.vertices.Add(new PlVertex { X = s.P0.X, Y = s.P0.Y, Bulge = s.Bulge });
            if (pieces.Count > 0) pl.vertices.Add(new PlVertex { X = pieces[pieces.Count - 1].P1.X, Y = pieces[pieces.Count - 1].P1.Y });
            return pl;
        }

        public override void ReverseCurve()
        {
            Touch();
            int n = vertices.Count;
            var rev = new List<PlVertex>();
            for (int i = n - 1; i >= 0; i--)
            {
                var v = vertices[i];
                // the bulge of the segment ending at vertex i (now starting there) changes sign
                int prev = i - 1 >= 0 ? i - 1 : (closed ? n - 1 : -1);
                v.Bulge = prev >= 0 && (i > 0 || closed) ? -vertices[prev].Bulge : 0;
                double w = v.StartWidth; v.StartWidth = prev >= 0 ? vertices[prev].EndWidth : v.EndWidth; v.EndWidth = prev >= 0 ? vertices[prev].StartWidth : w;
                rev.Add(v);
            }
            vertices = rev;
        }

        /// <summary>Appends lines, arcs and polylines that continue at one of this polyline's ends.</summary>
        public override void JoinEntities(Entity[] otherEntities)
        {
            Touch();
            var pending = otherEntities.OfType<Curve>().ToList();
            bool joined = true;
            while (pending.Count > 0 && joined && !closed)
            {
                joined = false;
                foreach (Curve c in pending.ToList())
                {
                    Seg[] segs = c.Segs();
                    if (segs.Length == 0) { pending.Remove(c); continue; }
                    if (vertices.Count == 0)
                    {
                        foreach (Seg s in segs) vertices.Add(new PlVertex { X = s.P0.X, Y = s.P0.Y, Bulge = s.Bulge });
                        vertices.Add(new PlVertex { X = segs[segs.Length - 1].P1.X, Y = segs[segs.Length - 1].P1.Y });
                        elevation = segs[0].P0.Z;
                    }
                    else if (Near(EndPoint, segs[0].P0) || Near(EndPoint, segs[segs.Length - 1].P1))
                    {
                        if (!Near(EndPoint, segs[0].P0)) segs = segs.Reverse().Select(s => s.Reversed()).ToArray();
                        var last = vertices[vertices.Count - 1];
                        last.Bulge = segs[0].Bulge;
                        vertices[vertices.Count - 1] = last;
                        for (int k = 0; k < segs.Length; k++)
                            vertices.Add(new PlVertex { X = segs[k].P1.X, Y = segs[k].P1.Y, Bulge = k + 1 < segs.Length ? segs[k + 1].Bulge : 0 });
                    }
                    else if (Near(StartPoint, segs[segs.Length - 1].P1) || Near(StartPoint, segs[0].P0))
                    {
                        if (!Near(StartPoint, segs[segs.Length - 1].P1)) segs = segs.Reverse().Select(s => s.Reversed()).ToArray();
                        for (int k = segs.Length - 1; k >= 0; k--)
                            vertices.Insert(0, new PlVertex { X = segs[k].P0.X, Y = segs[k].P0.Y, Bulge = segs[k].Bulge });
                    }
                    else continue;
                    pending.Remove(c);
                    joined = true;
                }
                if (vertices.Count > 2 && Near(GetPoint3dAt(0), GetPoint3dAt(vertices.Count - 1)))
                {
                    vertices.RemoveAt(vertices.Count - 1);
                    closed = true;
                }
            }
            if (pending.Count > 0) throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "an entity does not touch the polyline's ends");
        }

        private static bool Near(Point3d a, Point3d b) => Math.Abs(a.X - b.X) < 1e-6 && Math.Abs(a.Y - b.Y) < 1e-6;

        internal override void DoExplode(DBObjectCollection entitySet)
        {
            foreach (Seg s in Segs())
                entitySet.Add(CopyPropsTo<Curve>(s.IsArc
                    ? (Curve)(s.Sweep > 0 ? new Arc(new Point3d(s.Cx, s.Cy, elevation), s.R, s.A0, s.A0 + s.Sweep) : new Arc(new Point3d(s.Cx, s.Cy, elevation), s.R, s.A0 + s.Sweep, s.A0))
                    : new Line(s.P0, s.P1)));
        }

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            // AutoCAD also offsets polylines that have arc segments; this stub throws for any
            // bulge.
            if (HasBulges) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable, "offset of polylines with arcs");
            // each segment moved to its right by offsetDist, neighbours joined at their crossing
            int n = SegmentCount;
            var lines = Enumerable.Range(0, n).Select(i =>
            {
                Seg s = SegAt(i);
                var d = s.P0.GetVectorTo(s.P1);
                var side = new Vector3d(d.Y, -d.X, 0).GetNormal() * offsetDist;
                return Seg.Line(s.P0 + side, s.P1 + side);
            }).ToList();
            var pl = CopyPropsTo(new Polyline { elevation = elevation, closed = closed });
            for (int i = 0; i < vertices.Count; i++)
            {
                Point3d p;
                int before = i - 1 >= 0 ? i - 1 : (closed ? n - 1 : -1), after = i < n ? i : -1;
                if (before >= 0 && after >= 0)
                {
                    var x = Seg.Intersections(new[] { lines[before] }, true, new[] { lines[after] }, true);
                    p = x.Count > 0 ? x[0] : lines[after].P0;
                }
                else p = after >= 0 ? lines[after].P0 : lines[before].P1;
                pl.vertices.Add(new PlVertex { X = p.X, Y = p.Y });
            }
            return new DBObjectCollection { pl };
        }
    }

    /// <summary>Base of the vertex objects of the old-style polylines and meshes.</summary>
    public abstract class Vertex : Entity
    {
        internal Point3d position;
        public Point3d Position { get => position; set { Touch(); position = value; } }
        internal override void DoTransform(Matrix3d m) => position = position.TransformBy(m);
        internal override IEnumerable<Point3d> ExtentPoints() { yield return position; }
    }

    public class PolylineVertex3d : Vertex
    {
        public PolylineVertex3d() { }
        public PolylineVertex3d(Point3d position) { this.position = position; }
    }

    public class Vertex2d : Vertex
    {
        internal double bulge, startWidth, endWidth, tangent;
        public Vertex2d() { }
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent)
        {
            this.position = position; this.bulge = bulge; this.startWidth = startWidth; this.endWidth = endWidth; this.tangent = tangent;
        }
        public double Bulge { get => bulge; set { Touch(); bulge = value; } }
        public double StartWidth { get => startWidth; set { Touch(); startWidth = value; } }
        public double EndWidth { get => endWidth; set { Touch(); endWidth = value; } }
        public double Tangent { get => tangent; set { Touch(); tangent = value; } }
    }

    /// <summary>Polylines whose vertices are objects of their own (ids in the database once the polyline is there).</summary>
    public abstract class VertexPolyline<TV> : Curve, System.Collections.IEnumerable where TV : Vertex
    {
        internal List<TV> vertexList = new List<TV>();
        internal bool closed;

        internal override IEnumerable<DBObject> SubObjects() => vertexList;
        internal override void CopySubObjects() => vertexList = vertexList.Select(v => (TV)v.Clone()).ToList();
        internal List<TV> LiveVertices => vertexList.Where(v => !v.IsErased).ToList();
        internal override bool ClosedCore => closed;
        public new bool Closed { get => closed; set { Touch(); closed = value; } }
        public double Length => Segs().Sum(s => s.Length);

        public ObjectId AppendVertex(TV vertexToAppend) => InsertAfter(vertexList.Count, vertexToAppend);

        public ObjectId InsertVertexAt(ObjectId indexVertexId, TV newVertex)
        {
            int i = indexVertexId.IsNull ? 0 : vertexList.FindIndex(v => v.ObjectId == indexVertexId) + 1;
            return InsertAfter(i, newVertex);
        }

        public ObjectId InsertVertexAt(TV indexVertex, TV newVertex) => InsertAfter(indexVertex == null ? 0 : vertexList.IndexOf(indexVertex) + 1, newVertex);

        private ObjectId InsertAfter(int index, TV v)
        {
            if (v == null) throw new Runtime.Exception(Runtime.ErrorStatus.NullObjectPointer);
            Touch();
            vertexList.Insert(index, v);
            v.layer = layer;
            return Slot == null ? ObjectId.Null : Slot.Db.AddObject(v, ObjectId);
        }

        internal abstract Seg VertexSeg(TV a, TV b);

        internal override Seg[] Segs()
        {
            var vs = LiveVertices;
            int n = vs.Count < 2 ? 0 : closed ? vs.Count : vs.Count - 1;
            if (vs.Count == 1) return new[] { Seg.Line(vs[0].position, vs[0].position) };
            return Enumerable.Range(0, n).Select(i => VertexSeg(vs[i], vs[(i + 1) % vs.Count])).ToArray();
        }

        internal override void DoTransform(Matrix3d m)
        {
            foreach (TV v in vertexList) { v.Touch(); v.DoTransform(m); }
        }

        public override void ReverseCurve()
        {
            Touch();
            vertexList.Reverse();
        }

        /// <summary>The ids of the vertices (as the host enumerates them: untyped).</summary>
        public System.Collections.IEnumerator GetEnumerator() => LiveVertices.Select(v => v.ObjectId).ToList().GetEnumerator();
    }

    public class Polyline3d : VertexPolyline<PolylineVertex3d>
    {
        internal Poly3dType polyType;

        public Polyline3d() { }

        public Polyline3d(Poly3dType type, Point3dCollection vertices, bool closed)
        {
            polyType = type;
            this.closed = closed;
            foreach (Point3d p in vertices) vertexList.Add(new PolylineVertex3d(p));
        }

        public Poly3dType PolyType { get => polyType; set { Touch(); polyType = value; } }
        internal override Seg VertexSeg(PolylineVertex3d a, PolylineVertex3d b) => Seg.Line(a.position, b.position);

        internal override Curve SubCurve(double a, double b)
        {
            var pl = new Polyline3d { polyType = polyType };
            List<Seg> pieces = PiecesBetween(a, b);
            foreach (Seg s in pieces) pl.vertexList.Add(new PolylineVertex3d(s.P0));
            if (pieces.Count > 0) pl.vertexList.Add(new PolylineVertex3d(pieces[pieces.Count - 1].P1));
            return pl;
        }

        internal override void DoExplode(DBObjectCollection entitySet)
        {
            foreach (Seg s in Segs()) entitySet.Add(CopyPropsTo(new Line(s.P0, s.P1)));
        }
    }

    public class Polyline2d : VertexPolyline<Vertex2d>
    {
        internal double elevation, defaultStartWidth, defaultEndWidth, thickness;
        internal Poly2dType polyType;
        internal Vector3d normal = Vector3d.ZAxis;

        public Polyline2d() { }

        public Polyline2d(Poly2dType type, Point3dCollection vertices, double elevation, bool closed, double startWidth, double endWidth, DoubleCollection bulges)
        {
            polyType = type;
            this.elevation = elevation;
            this.closed = closed;
            defaultStartWidth = startWidth;
            defaultEndWidth = endWidth;
            for (int i = 0; i < vertices.Count; i++)
                vertexList.Add(new Vertex2d(new Point3d(vertices[i].X, vertices[i].Y, elevation), bulges != null && i < bulges.Count ? bulges[i] : 0, startWidth, endWidth, 0));
        }

        public double Elevation
        {
            get => elevation;
            set
            {
                Touch();
                elevation = value;
                foreach (Vertex2d v in vertexList) { v.Touch(); v.position = new Point3d(v.position.X, v.position.Y, value); }
            }
        }

        public Poly2dType PolyType { get => polyType; set { Touch(); polyType = value; } }
        public double Thickness { get => thickness; set { Touch(); thickness = value; } }
        public Vector3d Normal { get => normal; set { Touch(); normal = value; } }

        internal override Seg VertexSeg(Vertex2d a, Vertex2d b) =>
            Seg.FromBulge(new Point3d(a.position.X, a.position.Y, elevation), new Point3d(b.position.X, b.position.Y, elevation), a.bulge);

        internal override void DoTransform(Matrix3d m)
        {
            base.DoTransform(m);
            if (Mirrors(m)) foreach (Vertex2d v in vertexList) v.bulge = -v.bulge;
            if (vertexList.Count > 0) elevation = vertexList[0].position.Z;
        }

        internal override Curve SubCurve(double a, double b)
        {
            var pl = new Polyline2d { elevation = elevation, polyType = polyType };
            List<Seg> pieces = PiecesBetween(a, b);
            foreach (Seg s in pieces) pl.vertexList.Add(new Vertex2d(s.P0, s.Bulge, 0, 0, 0));
            if (pieces.Count > 0) pl.vertexList.Add(new Vertex2d(pieces[pieces.Count - 1].P1, 0, 0, 0, 0));
            return pl;
        }
    }

    /// <summary>A spline kept by its fit points; its shape here is the chain of straight pieces through them.</summary>
    public class Spline : Curve
    {
        internal List<Point3d> fitPoints = new List<Point3d>();
        internal int degree = 3;

        public Spline() { }
        public Spline(Point3dCollection fitPoints, int order, double fitTolerance) { this.fitPoints.AddRange(fitPoints.Cast<Point3d>()); degree = order; }
        /// <summary>
        /// The tangents and fitTolerance are ignored here; AutoCAD uses them to shape the spline's
        /// ends and how closely it follows the fit points.
        /// </summary>
        public Spline(Point3dCollection fitPoints, Vector3d startTangent, Vector3d endTangent, int order, double fitTolerance) : this(fitPoints, order, fitTolerance) { }

        public int NumFitPoints => fitPoints.Count;
        public int Degree => degree;
        public void SetFitPointAt(int index, Point3d point) { Touch(); fitPoints[index] = point; }
        public void InsertFitPointAt(int index, Point3d point) { Touch(); fitPoints.Insert(index, point); }

        /// <summary>
        /// AutoCAD's spline is a smooth curve, not straight pieces between the fit points. Its
        /// length, closest points, parameters and derivatives therefore differ from these, which
        /// step by one per fit point.
        /// </summary>
        internal override Seg[] Segs() => Enumerable.Range(0, Math.Max(0, fitPoints.Count - 1)).Select(i => Seg.Line(fitPoints[i], fitPoints[i + 1])).ToArray();
        internal override void DoTransform(Matrix3d m) => fitPoints = fitPoints.Select(p => p.TransformBy(m)).ToList();

        /// <summary>The chain through the fit points: a polyline when they share one z, else a 3D polyline.</summary>
        public Curve ToPolyline()
        {
            if (fitPoints.All(p => p.Z == fitPoints[0].Z))
            {
                var pl = new Polyline { elevation = fitPoints.Count > 0 ? fitPoints[0].Z : 0 };
                foreach (Point3d p in fitPoints) pl.vertices.Add(new Polyline.PlVertex { X = p.X, Y = p.Y });
                return CopyPropsTo(pl);
            }
            var p3 = new Polyline3d();
            foreach (Point3d p in fitPoints) p3.vertexList.Add(new PolylineVertex3d(p));
            return CopyPropsTo(p3);
        }
    }

    public class Ellipse : Curve
    {
        internal Point3d center;
        internal Vector3d majorAxis = Vector3d.XAxis;
        internal double radiusRatio = 1, startAngle, endAngle = 2 * Math.PI;

        public Ellipse() { }
        public Ellipse(Point3d center, Vector3d unitNormal, Vector3d majorAxis, double radiusRatio, double startAngle, double endAngle)
        {
            this.center = center; this.majorAxis = majorAxis; this.radiusRatio = radiusRatio; this.startAngle = startAngle; this.endAngle = endAngle;
        }

        public Point3d Center => center;

        /// <summary>The ellipse as 72 straight pieces per turn.</summary>
        internal override Seg[] Segs()
        {
            // The constructor never stores unitNormal, so the minor axis is always the major axis
            // turned a quarter turn in XY. In AutoCAD it lies in the plane normal to unitNormal.
            // The straight pieces only approximate the exact ellipse AutoCAD computes.
            Vector3d minor = new Vector3d(-majorAxis.Y, majorAxis.X, 0) * radiusRatio;
            double sweep = endAngle - startAngle;
            if (sweep <= 0) sweep += 2 * Math.PI;
            int n = Math.Max(4, (int)(sweep / (Math.PI / 36)));
            Point3d P(int k) { double a = startAngle + sweep * k / n; return center + majorAxis * Math.Cos(a) + minor * Math.Sin(a); }
            return Enumerable.Range(0, n).Select(k => Seg.Line(P(k), P(k + 1))).ToArray();
        }

        internal override void DoTransform(Matrix3d m)
        {
            center = center.TransformBy(m);
            majorAxis = majorAxis.TransformBy(m);
        }
    }
}
