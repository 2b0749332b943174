// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's plane curves: Entity2d, Curve2d, LinearEntity2d, Line2d (unbounded), LineSegment2d,
// CircularArc2d, PolylineCurve2d, PointOnCurve2d. Intersections (line/line, line/arc, arc/arc),
// closest points, distances and parameters are computed; IntersectWith gives null when nothing meets.
// Arc angles run from ReferenceVector, counterclockwise, or clockwise when IsClockWise; EndAngle > StartAngle.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract class Entity2d : RXObject
    {
        /// <summary>Transforms this entity in place and returns it.</summary>
        public abstract Entity2d TransformBy(Matrix2d transform);
    }

    public abstract class Curve2d : Entity2d
    {
        public abstract Point2d StartPoint { get; }
        public abstract Point2d EndPoint { get; }

        /// <summary>Closest point of the bounded curve and its parameter.</summary>
        public abstract PointOnCurve2d GetClosestPointTo(Point2d point);
        public abstract double GetParameterOf(Point2d point);
        public abstract double GetLength(double fromParameter, double toParameter);
        public abstract bool IsClosed();
        internal abstract bool IsOn(Point2d pointOnCarrier, double tol);

        public double GetDistanceTo(Point2d point) => GetClosestPointTo(point).Point.GetDistanceTo(point);
        /// <summary>
        /// Here a point counts as on the curve up to 1000 times Tolerance.Global.EqualPoint away.
        /// The host's IsOn(Point2d) uses the global tolerance as it is.
        /// </summary>
        public bool IsOn(Point2d point) => GetDistanceTo(point) <= Tolerance.Global.EqualPoint * 1000;

        /// <summary>Shortest distance between the two curves; 0 when they meet.</summary>
        public double GetDistanceTo(Curve2d other)
        {
            if (IntersectWith(other) != null) return 0;
            double best = Math.Min(Side(this, other), Side(other, this));
            return best;
        }

        // Distances from this curve's candidate nearest points (ends; for an arc, toward the other's
        // nearest point to its center) to the other curve.
        private static double Side(Curve2d a, Curve2d b)
        {
            var cands = new List<Point2d>();
            if (!(a is Line2d)) { cands.Add(a.StartPoint); cands.Add(a.EndPoint); }
            if (a is LinearEntity2d la) cands.Add(la.GetClosestPointTo(b is CircularArc2d bc ? bc.Center : b.StartPoint).Point);
            if (a is CircularArc2d ca) cands.Add(ca.GetClosestPointTo(b.GetClosestPointTo(ca.Center).Point).Point);
            double best = double.MaxValue;
            foreach (Point2d p in cands) best = Math.Min(best, b.GetDistanceTo(p));
            return best;
        }

        public Point2d[] IntersectWith(Curve2d other) => IntersectWith(other, Tolerance.Global);

        public Point2d[] IntersectWith(Curve2d other, Tolerance tolerance)
        {
            List<Point2d> raw = Intersect2d.Carriers(this, other);
            var res = new List<Point2d>();
            double tol = Math.Max(tolerance.EqualPoint, 1e-9);
            foreach (Point2d p in raw)
                if (IsOn(p, tol) && other.IsOn(p, tol) && !res.Exists(q => q.GetDistanceTo(p) <= tol)) res.Add(p);
            return res.Count == 0 ? null : res.ToArray();
        }
    }

    public class PointOnCurve2d : RXObject
    {
        public PointOnCurve2d(Curve2d curve, double parameter, Point2d point) { Curve = curve; Parameter = parameter; Point = point; }
        public Curve2d Curve { get; }
        public double Parameter { get; }
        public Point2d Point { get; }
    }

    /// <summary>Points P + t·D; bounded entities keep t in [0, 1] (D = end − start).</summary>
    public abstract class LinearEntity2d : Curve2d
    {
        protected Point2d P;
        protected Vector2d D;

        protected LinearEntity2d(Point2d p, Vector2d d)
        {
            if (d.IsZeroLength()) throw new Runtime.Exception(ErrorStatus.DegenerateGeometry, "Zero-length direction");
            P = p;
            D = d;
        }

        internal virtual double MinT => double.NegativeInfinity;
        internal virtual double MaxT => double.PositiveInfinity;
        internal Point2d Origin => P;
        internal Vector2d Vector => D;

        public Point2d PointOnLine => P;
        public Vector2d Direction => D.GetNormal();

        public override Point2d StartPoint => double.IsInfinity(MinT) ? P : P + D * MinT;
        public override Point2d EndPoint => double.IsInfinity(MaxT) ? P : P + D * MaxT;

        internal double ParamOf(Point2d p) => P.GetVectorTo(p).DotProduct(D) / D.LengthSqrd;

        public override PointOnCurve2d GetClosestPointTo(Point2d point)
        {
            double t = Math.Max(MinT, Math.Min(MaxT, ParamOf(point)));
            return new PointOnCurve2d(this, t, P + D * t);
        }

        public override double GetParameterOf(Point2d point) => ParamOf(point);
        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * D.Length;
        public override bool IsClosed() => false;

        internal override bool IsOn(Point2d p, double tol)
        {
            double t = ParamOf(p), slack = tol / D.Length;
            return t >= MinT - slack && t <= MaxT + slack;
        }

        public bool IsParallelTo(LinearEntity2d other) => D.IsParallelTo(other.D, new Tolerance(1e-9, 1e-9));
        public bool IsPerpendicularTo(LinearEntity2d other) => D.IsPerpendicularTo(other.D, new Tolerance(1e-9, 1e-9));

        public bool IsColinearTo(LinearEntity2d other) => IsColinearTo(other, Tolerance.Global);
        public bool IsColinearTo(LinearEntity2d other, Tolerance tolerance)
        {
            if (!IsParallelTo(other)) return false;
            Point2d foot = P + D * ParamOf(other.P);
            return foot.GetDistanceTo(other.P) <= Math.Max(tolerance.EqualPoint, 1e-9);
        }

        public override Entity2d TransformBy(Matrix2d transform)
        {
            Point2d a = P.TransformBy(transform), b = (P + D).TransformBy(transform);
            P = a;
            D = a.GetVectorTo(b);
            return this;
        }
    }

    public class Line2d : LinearEntity2d
    {
        public Line2d() : base(Point2d.Origin, Vector2d.XAxis) { }
        public Line2d(Point2d point1, Point2d point2) : base(point1, point1.GetVectorTo(point2)) { }
        public Line2d(Point2d point, Vector2d direction) : base(point, direction) { }
    }

    public class LineSegment2d : LinearEntity2d
    {
        public LineSegment2d(Point2d startPoint, Point2d endPoint) : base(startPoint, startPoint.GetVectorTo(endPoint)) { }
        public LineSegment2d(Point2d startPoint, Vector2d vector) : base(startPoint, vector) { }

        internal override double MinT => 0;
        internal override double MaxT => 1;

        public double Length => D.Length;
        public Point2d MidPoint => P + D * 0.5;
    }

    public class CircularArc2d : Curve2d
    {
        private Point2d center;
        private double radius, startAngle, endAngle;
        private Vector2d refVec;
        private bool clockwise;

        /// <summary>Full circle.</summary>
        public CircularArc2d(Point2d center, double radius) : this(center, radius, 0, 2 * Math.PI, Vector2d.XAxis, false) { }

        public CircularArc2d(Point2d center, double radius, double startAngle, double endAngle, Vector2d referenceVector, bool isClockWise)
        {
            if (radius <= 0) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Radius must be positive");
            this.center = center;
            this.radius = radius;
            refVec = referenceVector.GetNormal();
            clockwise = isClockWise;
            this.startAngle = startAngle;
            while (endAngle <= startAngle) endAngle += 2 * Math.PI;
            this.endAngle = endAngle;
        }

        /// <summary>The arc from startPoint through pointOnArc to endPoint.</summary>
        public CircularArc2d(Point2d startPoint, Point2d pointOnArc, Point2d endPoint)
        {
            Vector2d a = startPoint.GetVectorTo(pointOnArc), b = pointOnArc.GetVectorTo(endPoint);
            double cross = a.X * b.Y - a.Y * b.X;
            if (Math.Abs(cross) <= 1e-12 * Math.Max(1, a.LengthSqrd + b.LengthSqrd))
                throw new Runtime.Exception(ErrorStatus.DegenerateGeometry, "The three points are collinear");
            center = Circumcenter(startPoint, pointOnArc, endPoint);
            radius = center.GetDistanceTo(startPoint);
            refVec = Vector2d.XAxis;
            clockwise = cross < 0;
            startAngle = AngleOf(startPoint);
            endAngle = AngleOf(endPoint);
            while (endAngle <= startAngle) endAngle += 2 * Math.PI;
        }

        private static Point2d Circumcenter(Point2d a, Point2d b, Point2d c)
        {
            double d = 2 * (a.X * (b.Y - c.Y) + b.X * (c.Y - a.Y) + c.X * (a.Y - b.Y));
            double a2 = a.X * a.X + a.Y * a.Y, b2 = b.X * b.X + b.Y * b.Y, c2 = c.X * c.X + c.Y * c.Y;
            return new Point2d((a2 * (b.Y - c.Y) + b2 * (c.Y - a.Y) + c2 * (a.Y - b.Y)) / d,
                               (a2 * (c.X - b.X) + b2 * (a.X - c.X) + c2 * (b.X - a.X)) / d);
        }

        public Point2d Center => center;
        public double Radius => radius;
        public double StartAngle => startAngle;
        public double EndAngle => endAngle;
        public Vector2d ReferenceVector => refVec;
        public bool IsClockWise => clockwise;

        /// <summary>Angle of the point as this arc measures it, in [0, 2π).</summary>
        private double AngleOf(Point2d p)
        {
            double a = refVec.GetAngleTo(center.GetVectorTo(p));
            Vector2d v = center.GetVectorTo(p);
            double cross = refVec.X * v.Y - refVec.Y * v.X;
            if (cross < 0) a = 2 * Math.PI - a;
            if (clockwise) a = 2 * Math.PI - a;
            return a >= 2 * Math.PI ? a - 2 * Math.PI : a;
        }

        internal Point2d PointAt(double angle) => center + refVec.RotateBy(clockwise ? -angle : angle) * radius;

        public override Point2d StartPoint => PointAt(startAngle);
        public override Point2d EndPoint => PointAt(endAngle);

        public override bool IsClosed() => endAngle - startAngle >= 2 * Math.PI - 1e-12;

        /// <summary>Angle parameter of the point, in [StartAngle, StartAngle + 2π).</summary>
        public override double GetParameterOf(Point2d point)
        {
            double a = AngleOf(point);
            while (a < startAngle - 1e-12) a += 2 * Math.PI;
            while (a >= startAngle + 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        public override double GetLength(double fromParameter, double toParameter) => Math.Abs(toParameter - fromParameter) * radius;

        internal override bool IsOn(Point2d p, double tol)
        {
            if (IsClosed()) return true;
            double a = GetParameterOf(p), slack = tol / radius;
            return a <= endAngle + slack || a >= startAngle + 2 * Math.PI - slack;
        }

        public override PointOnCurve2d GetClosestPointTo(Point2d point)
        {
            if (center.GetDistanceTo(point) > 0)
            {
                Point2d onCircle = center + center.GetVectorTo(point).GetNormal() * radius;
                if (IsOn(onCircle, 0)) return new PointOnCurve2d(this, GetParameterOf(onCircle), onCircle);
            }
            Point2d s = StartPoint, e = EndPoint;
            return s.GetDistanceTo(point) <= e.GetDistanceTo(point)
                ? new PointOnCurve2d(this, startAngle, s)
                : new PointOnCurve2d(this, endAngle, e);
        }

        /// <summary>The tangent line at the point of the arc nearest the given point, in the arc's direction.</summary>
        public Line2d GetTangent(Point2d point)
        {
            Point2d p = PointAt(GetParameterOf(point));
            Vector2d radial = center.GetVectorTo(p);
            Vector2d dir = clockwise ? new Vector2d(radial.Y, -radial.X) : radial.GetPerpendicularVector();
            return new Line2d(p, dir.GetNormal());
        }

        public override Entity2d TransformBy(Matrix2d transform)
        {
            Point2d s = StartPoint.TransformBy(transform), c = center.TransformBy(transform);
            Vector2d r = refVec.TransformBy(transform);
            Vector2d x = Vector2d.XAxis.TransformBy(transform), y = Vector2d.YAxis.TransformBy(transform);
            if (x.X * y.Y - x.Y * y.X < 0) clockwise = !clockwise;
            radius = c.GetDistanceTo(s);
            center = c;
            refVec = r.GetNormal();
            return this;
        }
    }

    /// <summary>A chain of straight segments through the points.</summary>
    public class PolylineCurve2d : Curve2d
    {
        private readonly List<LineSegment2d> segments = new List<LineSegment2d>();
        private readonly Point2d[] points;

        public PolylineCurve2d(Point2dCollection fitPoints)
        {
            points = fitPoints.ToArray();
            for (int i = 0; i + 1 < points.Length; i++)
                if (!points[i].IsEqualTo(points[i + 1])) segments.Add(new LineSegment2d(points[i], points[i + 1]));
        }

        public int NumFitPoints => points.Length;
        public override Point2d StartPoint => points[0];
        public override Point2d EndPoint => points[points.Length - 1];
        internal IEnumerable<LineSegment2d> Segments => segments;

        public override bool IsClosed() => points.Length > 2 && StartPoint.IsEqualTo(EndPoint);

        public override PointOnCurve2d GetClosestPointTo(Point2d point)
        {
            PointOnCurve2d best = null;
            for (int i = 0; i < segments.Count; i++)
            {
                PointOnCurve2d c = segments[i].GetClosestPointTo(point);
                if (best == null || c.Point.GetDistanceTo(point) < best.Point.GetDistanceTo(point))
                    best = new PointOnCurve2d(this, i + c.Parameter, c.Point);
            }
            return best ?? new PointOnCurve2d(this, 0, StartPoint);
        }

        /// <summary>Parameter i + t on segment i.</summary>
        public override double GetParameterOf(Point2d point) => GetClosestPointTo(point).Parameter;

        public override double GetLength(double fromParameter, double toParameter)
        {
            double a = Math.Min(fromParameter, toParameter), b = Math.Max(fromParameter, toParameter), len = 0;
            for (int i = 0; i < segments.Count; i++)
            {
                double lo = Math.Max(a, i), hi = Math.Min(b, i + 1);
                if (hi > lo) len += (hi - lo) * segments[i].Length;
            }
            return len;
        }

        internal override bool IsOn(Point2d p, double tol) => GetDistanceTo(p) <= tol;

        public override Entity2d TransformBy(Matrix2d transform)
        {
            for (int i = 0; i < points.Length; i++) points[i] = points[i].TransformBy(transform);
            foreach (var s in segments) s.TransformBy(transform);
            return this;
        }
    }

    /// <summary>Crossings of the unbounded carriers (line or full circle) of two curves.</summary>
    internal static class Intersect2d
    {
        public static List<Point2d> Carriers(Curve2d a, Curve2d b)
        {
            var res = new List<Point2d>();
            if (a is PolylineCurve2d pa)
            {
                foreach (var s in pa.Segments) { var r = s.IntersectWith(b); if (r != null) res.AddRange(r); }
            }
            else if (b is PolylineCurve2d pb)
            {
                foreach (var s in pb.Segments) { var r = a.IntersectWith(s); if (r != null) res.AddRange(r); }
            }
            else if (a is LinearEntity2d la && b is LinearEntity2d lb) LineLine(la, lb, res);
            else if (a is LinearEntity2d l1 && b is CircularArc2d c1) LineCircle(l1, c1, res);
            else if (a is CircularArc2d c2 && b is LinearEntity2d l2) LineCircle(l2, c2, res);
            else if (a is CircularArc2d c3 && b is CircularArc2d c4) CircleCircle(c3, c4, res);
            return res;
        }

        private static void LineLine(LinearEntity2d a, LinearEntity2d b, List<Point2d> res)
        {
            Vector2d d1 = a.Vector, d2 = b.Vector;
            double cross = d1.X * d2.Y - d1.Y * d2.X;
            if (Math.Abs(cross) <= 1e-12 * d1.Length * d2.Length) return; // parallel or collinear: no single crossing
            Vector2d w = a.Origin.GetVectorTo(b.Origin);
            double t = (w.X * d2.Y - w.Y * d2.X) / cross;
            res.Add(a.Origin + d1 * t);
        }

        private static void LineCircle(LinearEntity2d l, CircularArc2d c, List<Point2d> res)
        {
            Vector2d d = l.Vector;
            Vector2d f = c.Center.GetVectorTo(l.Origin);
            double A = d.LengthSqrd, B = 2 * f.DotProduct(d), C = f.LengthSqrd - c.Radius * c.Radius;
            double disc = B * B - 4 * A * C;
            double eps = 1e-10 * B * B + 1e-12 * A * c.Radius * c.Radius;
            if (disc < -eps) return;
            if (Math.Abs(disc) <= eps)
            {
                res.Add(l.Origin + d * (-B / (2 * A)));
                return;
            }
            double sq = Math.Sqrt(disc);
            res.Add(l.Origin + d * ((-B - sq) / (2 * A)));
            res.Add(l.Origin + d * ((-B + sq) / (2 * A)));
        }

        private static void CircleCircle(CircularArc2d a, CircularArc2d b, List<Point2d> res)
        {
            Vector2d v = a.Center.GetVectorTo(b.Center);
            double d = v.Length, r0 = a.Radius, r1 = b.Radius;
            if (d <= 1e-12) return; // concentric
            double eps = 1e-9 * Math.Max(1, Math.Max(r0, r1));
            if (d > r0 + r1 + eps || d < Math.Abs(r0 - r1) - eps) return;
            double x = (d * d + r0 * r0 - r1 * r1) / (2 * d);
            double h2 = r0 * r0 - x * x;
            Vector2d u = v / d;
            Point2d m = a.Center + u * x;
            if (h2 <= eps * eps || h2 <= 0)
            {
                res.Add(m);
                return;
            }
            double h = Math.Sqrt(h2);
            Vector2d n = u.GetPerpendicularVector();
            res.Add(m + n * h);
            res.Add(m - n * h);
        }
    }
}
