/*
 * Pairs a 3D point with a string edge key; no logic.
 */
using Autodesk.AutoCAD.Geometry;

namespace DTM.Draw
{
    public class IsolineEdgePoint
    {
        public Point3d Point { get; set; }
        public string EdgeKey { get; set; }
    }
}
