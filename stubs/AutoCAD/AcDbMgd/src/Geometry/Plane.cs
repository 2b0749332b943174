// Part of the stand-in for the CAD host's .NET API (Autodesk.AutoCAD.*), written from how this code calls it.
// Replaces the host's Geometry.Entity3d and Plane: an unbounded plane through a point with a unit normal
// and two in-plane axes (from the arbitrary-axis rule when only a normal is given).
using System;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    public abstract class Entity3d : RXObject
    {
    }

    public class Plane : Entity3d
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }

        public Plane(Point3d origin, Vector3d normal)
        {
            if (normal.IsZeroLength()) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Zero normal");
            PointOnPlane = origin;
            Normal = normal.GetNormal();
            XAxis = Matrix3d.ArbitraryXAxis(Normal);
            YAxis = Normal.CrossProduct(XAxis).GetNormal();
        }

        public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis)
            : this(origin, uAxis, uAxis.CrossProduct(vAxis), true) { }

        /// <summary>The plane through three points (normal by the right-hand rule p1→p2, p1→p3).</summary>
        public Plane(Point3d point1, Point3d point2, Point3d point3)
            : this(point1, point1.GetVectorTo(point2), point1.GetVectorTo(point2).CrossProduct(point1.GetVectorTo(point3)), true) { }

        private Plane(Point3d origin, Vector3d uAxis, Vector3d normal, bool byAxes)
        {
            if (normal.IsZeroLength() || uAxis.IsZeroLength()) throw new Runtime.Exception(ErrorStatus.DegenerateGeometry, "Degenerate plane");
            PointOnPlane = origin;
            Normal = normal.GetNormal();
            XAxis = uAxis.GetNormal();
            YAxis = Normal.CrossProduct(XAxis).GetNormal();
        }

        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
        internal Vector3d XAxis { get; }
        internal Vector3d YAxis { get; }

        /// <summary>Signed distance along the normal.</summary>
        public double SignedDistanceTo(Point3d point) => PointOnPlane.GetVectorTo(point).DotProduct(Normal);
        public double DistanceTo(Point3d point) => Math.Abs(SignedDistanceTo(point));
        public bool IsOn(Point3d point) => DistanceTo(point) <= Tolerance.Global.EqualPoint;
    }
}
