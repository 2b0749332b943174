/*
 * Holds one edge between two 3D points, with two optional integer values P1 and P2 stored
 * alongside the points.
 */
using Autodesk.AutoCAD.Geometry;

namespace DTM
{
    public class EdgeDtm
    {
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }
        public int P1 { get; set; }
        public int P2 { get; set; }
        /// <summary>
        /// This constructor leaves P1 and P2 at zero.
        /// </summary>
        public EdgeDtm(Point3d p1, Point3d p2)
        {
            Point1 = p1;
            Point2 = p2;
        }
        public EdgeDtm(Point3d point1, Point3d point2, int p1, int p2)
        {
            Point1 = point1;
            Point2 = point2;
            P1 = p1;
            P2 = p2;
        }
    }
}
