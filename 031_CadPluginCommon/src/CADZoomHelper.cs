using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    public static class CADZoomHelper
    {
        /// <summary>
        /// Shows the window of the given size around center and returns the view that was shown
        /// before, for SetView.
        /// </summary>
        public static ViewTableRecord ZoomTo(Editor ed, Point3d center, double width, double height)
        {
            // One read is returned untouched for SetView, the other is edited and applied.
            var previous = ed.GetCurrentView();
            var view = ed.GetCurrentView();
            // The view centre is 2D; the Z of center is dropped.
            view.CenterPoint = new Point2d(center.X, center.Y);
            view.Width = width;
            view.Height = height;
            ed.SetCurrentView(view);
            return previous;
        }

        public static ViewTableRecord ZoomTo(Editor ed, MyUtilities.Geometry.Point3d center, double width, double height)
            => ZoomTo(ed, new Point3d(center.X, center.Y, center.Z), width, height);

        public static void SetView(Editor ed, ViewTableRecord view)
            => ed.SetCurrentView(view);

        /// <summary>
        /// Zooms to the joint extents of the entities with marginPercent of their size added on
        /// each side; no entities leave the view as it is.
        /// </summary>
        public static void ZoomToEntities(this Editor ed, IEnumerable<Entity> entities, double marginPercent = 5)
        {
            Extents3d? all = null;
            foreach (var e in entities)
            {
                var ext = e.GeometricExtents;
                // Extents3d is a struct: it is copied out, extended and stored back, since
                // AddExtents on all.Value would only change a temporary copy.
                if (all == null)
                    all = ext;
                else
                {
                    var a = all.Value;
                    a.AddExtents(ext);
                    all = a;
                }
            }
            if (all == null)
                return;
            var min = all.Value.MinPoint;
            var max = all.Value.MaxPoint;
            // The margin goes on both sides: 100 units wide with marginPercent 5 gives 100 × 1.1 =
            // 110, 5 units each side.
            double width = (max.X - min.X) * (1 + 2 * marginPercent / 100.0);
            double height = (max.Y - min.Y) * (1 + 2 * marginPercent / 100.0);
            var center = new Point3d((min.X + max.X) / 2, (min.Y + max.Y) / 2, 0);
            ZoomTo(ed, center, width, height);
        }

        public static void ZoomToEntities(this Document doc, IEnumerable<ObjectId> ids, double marginPercent = 5)
        {
            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                // Ids that are not entities are dropped; extents are read while the transaction is
                // open.
                var entities = ids.Select(id => tr.GetObject(id, OpenMode.ForRead) as Entity).Where(e => e != null).ToList();
                ZoomToEntities(doc.Editor, entities, marginPercent);
                tr.Commit();
            }
        }
    }
}
