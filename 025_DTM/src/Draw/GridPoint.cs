/*
 * Holds one grid node's position and whether it was draped.
 */
using Autodesk.AutoCAD.Geometry;

namespace DTM.Draw
{
    public class GridPoint
    {
        public Point3d Point { get; set; }
        public bool IsOnDtm { get; set; }
    }
}
