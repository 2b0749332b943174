using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using MyUtilities.Geometry;

namespace CadPlugin.Inventories
{
    /// <summary>
    /// The small CAD and geometry extensions the inventory drawers call.
    /// </summary>
    static class InventoryExtensions
    {
        /// <summary> The extents in the XY plane as a rectangle (X, Y its top left corner). </summary>
        public static Rectangle<double> ToRectangle(this Extents3d ext)
            => new Rectangle<double>(ext.MinPoint.X, ext.MaxPoint.Y, ext.MaxPoint.Y - ext.MinPoint.Y, ext.MaxPoint.X - ext.MinPoint.X);

        public static Point3d GetOnHeight0(this Point3d pt) => new Point3d(pt.X, pt.Y, 0);

        /// <summary> The vertex points of a line or polyline (CAD points); null for other entities. </summary>
        public static List<Autodesk.AutoCAD.Geometry.Point3d> GetPoints(this Entity entity, Transaction tr)
            => CADPolylineHelper.GetPoints(entity, tr)?.ToList();

        /// <summary> Turns a line or polyline round, its last vertex becoming its first. </summary>
        public static void ReversePoints(this Entity entity, Transaction tr)
            => ((Curve)entity).ReverseCurve();

        /// <summary> Puts every vertex of the 3D polyline at height z. </summary>
        public static void SetZ(this Polyline3d pl, Transaction tr, double z)
        {
            foreach (ObjectId id in pl)
            {
                var v = (PolylineVertex3d)tr.GetObject(id, OpenMode.ForWrite);
                v.Position = new Autodesk.AutoCAD.Geometry.Point3d(v.Position.X, v.Position.Y, z);
            }
        }
    }
}
