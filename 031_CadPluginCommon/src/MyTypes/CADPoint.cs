namespace MyTypes
{
    /// <summary>
    /// A point written with the host's coordinates, handed on wherever a host Point3d is expected.
    /// </summary>
    public struct CADPoint
    {
        public CADPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static implicit operator Autodesk.AutoCAD.Geometry.Point3d(CADPoint p)
            => new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, p.Z);
    }
}
