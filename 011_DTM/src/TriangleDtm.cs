using Autodesk.AutoCAD.Geometry;

namespace DTM
{
    /// <summary>
    /// A triangle of a terrain model: its vertex keys P0..P2 and their points. The edge keys name
    /// a side by its two vertex keys in order (Key01 = "P0_P1", Key10 = "P1_P0"), so a side shared
    /// by two triangles has one key in the one and the reverse key in the other.
    /// </summary>
    public class TriangleDtm
    {
        public int P0 { get; set; }
        public int P1 { get; set; }
        public int P2 { get; set; }
        public Point3d Point0 { get; set; }
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }
        public Point2d Point0_2d => new Point2d(Point0.X, Point0.Y);
        public Point2d Point1_2d => new Point2d(Point1.X, Point1.Y);
        public Point2d Point2_2d => new Point2d(Point2.X, Point2.Y);
        public string Key01 => P0 + "_" + P1;
        public string Key12 => P1 + "_" + P2;
        public string Key20 => P2 + "_" + P0;
        public string Key10 => P1 + "_" + P0;
        public string Key21 => P2 + "_" + P1;
        public string Key02 => P0 + "_" + P2;

        public TriangleDtm(int p0, int p1, int p2)
        {
            P0 = p0;
            P1 = p1;
            P2 = p2;
        }
    }
}
