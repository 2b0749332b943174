/*
 * Adds circles to model space in one of two ways: in a transaction of its own that is committed,
 * returning the ObjectId, or inside a caller's open transaction and model-space record, returning
 * the Circle.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Diagnostics;

namespace CadPlugin.Common
{
    internal static class CADCircleHelper
    {
        public static ObjectId CreateCircle(Database db, Point3d center, double radius) {
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord modelspace = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Circle circle = CreateCircle(tr, modelspace, center, radius);
                ObjectId circleId = circle.ObjectId;

                tr.Commit();
                return circleId;
            }
        }
        /// <summary>
        /// The circle is appended and registered with the transaction before its geometry is set. A
        /// radius of zero or below becomes 0.0001, though the debug message fires only for exactly
        /// zero.
        /// </summary>
        public static Circle CreateCircle(Transaction tr, BlockTableRecord modelspace, Point3d center, double radius) {
            Circle circle = new Circle();
            modelspace.AppendEntityCurrentLayer(circle);
            tr.AddNewlyCreatedDBObject(circle, true);
            circle.Center = center;
            Debug.WriteLineIf(radius == 0, "Attempted to set circle radius to 0! This causes eDegenerateGeometry exception. Corrected to small radius.");
            circle.Radius = radius > 0 ? radius : 0.0001;
            return circle;
        }
    }
}
