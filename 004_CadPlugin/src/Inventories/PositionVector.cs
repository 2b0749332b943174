/*
 * Holds a position and a direction together as one 3D value.
 */
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;

namespace CadPlugin.Inventories
{
    public struct PositionVector
    {
        public Point3d Position { get; set; }
        public Vector3d Direction { get; set; }
    }
}
