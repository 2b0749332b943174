/*
 * Plain data holder with four corner points and four string properties, with no logic or checks of
 * its own.
 */
using DTM.DTM;
using DTM.Save;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Draw
{
    public class GridCell
    {
        public Point3d Point1 { get; set; }
        public Point3d Point2 { get; set; }
        public Point3d Point3 { get; set; }
        public Point3d Point4 { get; set; }
        public string P1 { get; set; }
        public string P2 { get; set; }
        public string P3 { get; set; }
        public string P4 { get; set; }
    }
}
