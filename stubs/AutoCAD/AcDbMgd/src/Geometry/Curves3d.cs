// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's space curves: Curve3d, LinearEntity3d, Line3d (unbounded), LineSegment3d,
// CircularArc3d, PointOnCurve3d, plus Rectangle3d. Line/line, line/plane, line/arc and coplanar arc/arc
// intersections and closest points are computed; IntersectWith gives null when nothing meets.
// Arc angles run counterclockwise about Normal from ReferenceVector; EndAngle > StartAngle.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract class Curve3d : Entity3d
    {
        public abstract Point3d StartPoint { get; }
        public abstract Point3d EndPoint { get; }
        public abstract PointOnCurve3d GetClosestPointTo(Point3d point);
        internal abstract bool IsOn(Point3d pointOnCarrier, double tol);

        public double GetDistanceTo(Point3d point) => GetClosestPointTo(point).Point.DistanceTo(point);

        /// <summary>Closest points of the two curves: [0] on this curve, [1] on the other.</summary>
        public virtual PointOnCurve3d[] GetClosestPointTo(Curve3d other)
        {
            // General case by sampling this curve, refined on the other; lines override it exactly.
            PointOnCurve3d bestA = null, bestB = null;
            double best = double.MaxValue;
            for (int i = 0; i <= 64; i++)
            {
                Point3d p = Sample(i / 64.0);
                PointOnCurve3d b = other.GetClosestPointTo(p);
                PointOnCurve3d a = GetClosestPointTo(b.Point);
                double d = a.Point.DistanceTo(b.Point);
                if (d < best) { best = d; bestA = a; bestB = b; }
            }
            return new[] { bestA, bestB };
        }

        internal abstract Point3d Sample(double fraction);

        public Point3d[] IntersectWith(Curve3d other) => IntersectWith(other, Tolerance.Global);

        public Point3d[] IntersectWith(Curve3d other, Tolerance tolerance)
        {
            double tol = Math.Max(tolerance.EqualPoint, 1e-9);
            var raw = new List<Point3d>();
            if (this is LinearEntity3d la && other is LinearEntity3d lb) Intersect3d.LineLine(la, lb, tol, raw);
            else if (this is LinearEntity3d l1 && other is CircularArc3d c1) Intersect3d.LineArc(l1, c1, raw);
            else if (this is CircularArc3d c2 && other is LinearEntity3d l2) Intersect3d.LineArc(l2, c2, raw);
            else if (this is CircularArc3d c3 && other is CircularArc3d c4) Intersect3d.ArcArc(c3, c4, tol, raw);
            var res = new List<Point3d>();
            foreach (Point3d p in raw)
                if (IsOn(p, tol) && other.IsOn(p, tol) && !res.Exists(q => q.DistanceTo(p) <= tol)) res.Add(p);
            return res.Count == 0 ? null : res.ToArray();
        }

        /// <summary>Crossing of the curve with a plane (lines only; an arc gives its crossings with the plane).</summary>
        public Point3d[] IntersectWith(Plane plane)
        {
            var res = new List<Point3d>();
            if (this is LinearEntity3d l)
            {
                double den = plane.Normal.DotProduct(l.Vector);
                if (Math.Abs(den) <= 1e-12 * l.Vector.Length) return null;
                double t = plane.Normal.DotProduct(l.Origin.GetVectorTo(plane.PointOnPlane)) / den;
                Point3d p = l.Origin + l.Vector * t;
                if (l.IsOn(p, 1e-9)) res.Add(p);
            }
            else if (this is CircularArc3d c)
            {
                Vector3d dir = c.Normal.CrossProduct(plane.Normal);
                if (dir.IsZeroLength()) return null;
                // Line common to both planes, then its crossings with the arc.
                Vector3d inArc = dir.CrossProduct(c.Normal).GetNormal();
                double den = plane.Normal.DotProduct(inArc);
                Point3d p0 = c.Center + inArc * (plane.Normal.DotProduct(c.Center.GetVectorTo(plane.PointOnPlane)) / den);
                var r = c.IntersectWith(new Line3d(p0, dir));
                if (r != null) res.AddRange(r);
            }
            return res.Count == 0 ? null : res.ToArray();
        }
    }

    public class PointOnCurve3d : RXObject
    {
        public PointOnCurve3d(Curve3d curve, double parameter, Point3d point) { Curve = curve; Parameter = parameter; Point = point; }
        public Curve3d Curve { get; }
        public double Parameter { get; }
        public Point3d Point { get; }
    }

    /// <summary>Points P + t·D; bounded entities keep t in [0, 1] (D = end − start).</summary>
    public abstract class LinearEntity3d : Curve3d
    {
        protected Point3d P;
        protected Vector3d D;

        protected LinearEntity3d(Point3d p, Vector3d d)
        {
            if (d.IsZeroLength()) throw new Runtime.Exception(ErrorStatus.DegenerateGeometry, "Zero-length direction");
            P = p;
            D = d;
        }

        internal virtual double MinT => double.NegativeInfinity;
        internal virtual double MaxT => double.PositiveInfinity;
        internal Point3d Origin => P;
        internal Vector3d Vector => D;

        public Point3d PointOnLine => P;
        public Vector3d Direction => D.GetNormal();
        public override Point3d StartPoint => double.IsInfinity(MinT) ? P : P + D * MinT;
        public override Point3d EndPoint => double.IsInfinity(MaxT) ? P : P + D * MaxT;

        internal double ParamOf(Point3d p) => P.GetVectorTo(p).DotProduct(D) / D.LengthSqrd;
        internal Point3d At(double t) => P + D * Math.Max(MinT, Math.Min(MaxT, t));

        public override PointOnCurve3d GetClosestPointTo(Point3d point)
        {
            double t = Math.Max(MinT, Math.Min(MaxT, ParamOf(point)));
            return new PointOnCurve3d(this, t, P + D * t);
        }

        internal override Point3d Sample(double fraction)
        {
            double lo = double.IsInfinity(MinT) ? -1e3 : MinT, hi = double.IsInfinity(MaxT) ? 1e3 : MaxT;
            return P + D * (lo + (hi - lo) * fraction);
        }

        internal override bool IsOn(Point3d p, double tol)
        {
            double t = ParamOf(p), slack = tol / D.Length;
            return t >= MinT - slack && t <= MaxT + slack;
        }

        public override PointOnCurve3d[] GetClosestPointTo(Curve3d other)
        {
            if (!(other is LinearEntity3d o)) return base.GetClosestPointTo(other);
            // Closest points of the two carriers, then clamped to the bounds alternately.
            Vector3d w = o.P.GetVectorTo(P);
            double a = D.DotProduct(D), b = D.DotProduct(o.D), c = o.D.DotProduct(o.D), d = D.DotProduct(w), e = o.D.DotProduct(w);
            double den = a * c - b * b, s, t;
            if (den <= 1e-12 * a * c) { s = 0; t = e / c; }
            else { s = (b * e - c * d) / den; t = (a * e - b * d) / den; }
            s = Math.Max(MinT, Math.Min(MaxT, s));
            t = Math.Max(o.MinT, Math.Min(o.MaxT, o.ParamOf(P + D * s)));
            s = Math.Max(MinT, Math.Min(MaxT, ParamOf(o.P + o.D * t)));
            return new[] { new PointOnCurve3d(this, s, P + D * s), new PointOnCurve3d(other, t, o.P + o.D * t) };
        }

        public bool IsParallelTo(LinearEntity3d other) => D.IsParallelTo(other.D, new Tolerance(1e-9, 1e-9));

        public bool IsColinearTo(LinearEntity3d other) => IsParallelTo(other) && (P + D * ParamOf(other.P)).DistanceTo(other.P) <= 1e-9;

        public LinearEntity3d TransformBy(Matrix3d transform)
        {
            Point3d a = P.TransformBy(transform), b = (P + D).TransformBy(transform);
            P = a;
            D = a.GetVectorTo(b);
            return this;
        }
    }

    public class Line3d : LinearEntity3d
    {
        public Line3d() : base(Point3d.Origin, Vector3d.XAxis) { }
        public Line3d(Point3d point1, Point3d point2) : base(point1, point1.GetVectorTo(point2)) { }
        public Line3d(Point3d point, Vector3d direction) : base(point, direction) { }
    }

    public class LineSegment3d : LinearEntity3d
    {
        public LineSegment3d(Point3d startPoint, Point3d endPoint) : base(startPoint, startPoint.GetVectorTo(endPoint)) { }

        internal override double MinT => 0;
        internal override double MaxT => 1;

        public double Length => D.Length;
        public Point3d MidPoint => P + D * 0.5;
    }

    public class CircularArc3d : Curve3d
    {
        private Point3d center;
        private Vector3d normal, refVec;
        private double radius, startAngle, endAngle;

        /// <summary>Full circle.</summary>
        public CircularArc3d(Point3d center, Vector3d normal, double radius)
            : this(center, normal, Matrix3d.ArbitraryXAxis(normal), radius, 0, 2 * Math.PI) { }

        public CircularArc3d(Point3d center, Vector3d normal, Vector3d referenceVector, double radius, double startAngle, double endAngle)
        {
            if (radius <= 0) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Radius must be positive");
            this.center = center;
            this.normal = normal.GetNormal();
            // Reference vector projected into the arc's plane.
            refVec = (referenceVector - this.normal * referenceVector.DotProduct(this.normal)).GetNormal();
            this.radius = radius;
            this.startAngle = startAngle;
            while (endAngle <= startAngle) endAngle += 2 * Math.PI;
            this.endAngle = endAngle;
        }

        /// <summary>The arc from startPoint through pointOnArc to endPoint.</summary>
        public CircularArc3d(Point3d startPoint, Point3d pointOnArc, Point3d endPoint)
        {
            Vector3d n = startPoint.GetVectorTo(pointOnArc).CrossProduct(pointOnArc.GetVectorTo(endPoint));
            if (n.IsZeroLength(new Tolerance(1e-12, 1e-12))) throw new Runtime.Exception(ErrorStatus.DegenerateGeometry, "The three points are collinear");
            normal = n.GetNormal();
            var frame = new Plane(startPoint, normal);
            Matrix3d toPlane = Matrix3d.WorldToPlane(frame);
            Point3d a = startPoint.TransformBy(toPlane), b = pointOnArc.TransformBy(toPlane), c = endPoint.TransformBy(toPlane);
            var arc2 = new CircularArc2d(new Point2d(a.X, a.Y), new Point2d(b.X, b.Y), new Point2d(c.X, c.Y));
            center = new Point3d(arc2.Center.X, arc2.Center.Y, 0).TransformBy(Matrix3d.PlaneToWorld(frame));
            radius = arc2.Radius;
            refVec = center.GetVectorTo(startPoint).GetNormal();
            startAngle = 0;
            endAngle = arc2.EndAngle - arc2.StartAngle;
        }

        public Point3d Center => center;
        public Vector3d Normal => normal;
        public Vector3d ReferenceVector => refVec;
        public double Radius => radius;
        public double StartAngle => startAngle;
        public double EndAngle => endAngle;

        internal Point3d PointAt(double angle) => center + refVec.RotateBy(angle, normal) * radius;
        public override Point3d StartPoint => PointAt(startAngle);
        public override Point3d EndPoint => PointAt(endAngle);
        public bool IsClosed() => endAngle - startAngle >= 2 * Math.PI - 1e-12;

        /// <summary>Angle parameter of the point (projected into the arc's plane), in [StartAngle, StartAngle + 2π).</summary>
        public double GetParameterOf(Point3d point)
        {
            Vector3d v = center.GetVectorTo(point);
            v -= normal * v.DotProduct(normal);
            double a = refVec.GetAngleTo(v, normal);
            while (a < startAngle - 1e-12) a += 2 * Math.PI;
            while (a >= startAngle + 2 * Math.PI) a -= 2 * Math.PI;
            return a;
        }

        internal override bool IsOn(Point3d p, double tol)
        {
            if (IsClosed()) return true;
            double a = GetParameterOf(p), slack = tol / radius;
            return a <= endAngle + slack || a >= startAngle + 2 * Math.PI - slack;
        }

        internal override Point3d Sample(double fraction) => PointAt(startAngle + (endAngle - startAngle) * fraction);

        public override PointOnCurve3d GetClosestPointTo(Point3d point)
        {
            Vector3d v = center.GetVectorTo(point);
            v -= normal * v.DotProduct(normal);
            if (!v.IsZeroLength())
            {
                Point3d onCircle = center + v.GetNormal() * radius;
                if (IsOn(onCircle, 0)) return new PointOnCurve3d(this, GetParameterOf(onCircle), onCircle);
            }
            Point3d s = StartPoint, e = EndPoint;
            return s.DistanceTo(point) <= e.DistanceTo(point) ? new PointOnCurve3d(this, startAngle, s) : new PointOnCurve3d(this, endAngle, e);
        }

        /// <summary>This arc in its own plane coordinates (center at the origin) and the matrix back to world.</summary>
        internal CircularArc2d ToPlane(out Matrix3d toWorld, out Matrix3d toPlane)
        {
            toWorld = Matrix3d.FromFrame(center, refVec, normal.CrossProduct(refVec), normal);
            toPlane = toWorld.Inverse();
            return new CircularArc2d(Point2d.Origin, radius, startAngle, endAngle, Vector2d.XAxis, false);
        }
    }

    internal static class Intersect3d
    {
        public static void LineLine(LinearEntity3d a, LinearEntity3d b, double tol, List<Point3d> res)
        {
            if (a.IsParallelTo(b)) return;
            var c = new Line3d(a.Origin, a.Vector).GetClosestPointTo(new Line3d(b.Origin, b.Vector));
            if (c[0].Point.DistanceTo(c[1].Point) <= tol) res.Add(c[0].Point);
        }

        public static void LineArc(LinearEntity3d l, CircularArc3d c, List<Point3d> res)
        {
            CircularArc2d circle = c.ToPlane(out Matrix3d toWorld, out Matrix3d toPlane);
            Point3d p = l.Origin.TransformBy(toPlane), q = (l.Origin + l.Vector).TransformBy(toPlane);
            if (Math.Abs(p.Z - q.Z) <= 1e-12 * l.Vector.Length)
            {
                // Line in (or parallel to) the arc's plane.
                if (Math.Abs(p.Z) > 1e-9) return;
                var r = Intersect2d.Carriers(new Line2d(new Point2d(p.X, p.Y), new Point2d(q.X, q.Y)), circle);
                foreach (Point2d x in r) res.Add(new Point3d(x.X, x.Y, 0).TransformBy(toWorld));
            }
            else
            {
                double t = -p.Z / (q.Z - p.Z);
                Point3d x = p + p.GetVectorTo(q) * t;
                if (Math.Abs(new Vector2d(x.X, x.Y).Length - c.Radius) <= 1e-9 * Math.Max(1, c.Radius))
                    res.Add(new Point3d(x.X, x.Y, 0).TransformBy(toWorld));
            }
        }

        public static void ArcArc(CircularArc3d a, CircularArc3d b, double tol, List<Point3d> res)
        {
            if (!a.Normal.IsParallelTo(b.Normal, new Tolerance(1e-9, 1e-9))) return;
            CircularArc2d ca = a.ToPlane(out Matrix3d toWorld, out Matrix3d toPlane);
            Point3d bc = b.Center.TransformBy(toPlane);
            if (Math.Abs(bc.Z) > tol) return;
            var r = Intersect2d.Carriers(ca, new CircularArc2d(new Point2d(bc.X, bc.Y), b.Radius));
            foreach (Point2d x in r) res.Add(new Point3d(x.X, x.Y, 0).TransformBy(toWorld));
        }
    }

    public struct Rectangle3d
    {
        public Rectangle3d(Point3d upperLeft, Point3d upperRight, Point3d lowerLeft, Point3d lowerRight)
        {
            UpperLeft = upperLeft;
            UpperRight = upperRight;
            LowerLeft = lowerLeft;
            LowerRight = lowerRight;
        }

        public Point3d UpperLeft { get; }
        public Point3d UpperRight { get; }
        public Point3d LowerLeft { get; }
        public Point3d LowerRight { get; }
    }
}
