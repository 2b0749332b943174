using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;

namespace CadPlugin.Common
{
    /// <summary>
    /// Follows the cursor in an editor while it runs: the last point the cursor was at, and an
    /// optional call for each move. Finish (or Dispose) stops following.
    /// </summary>
    public class PointMonitor : IDisposable, ICursorScreenMovement
    {
        readonly Editor ed;
        readonly Action<Point3d> moved;

        public Point3d CurrentPoint { get; private set; }

        /// <summary> Each new cursor point (a tooltip follows it). </summary>
        public event Action<Point3d> CursorMoved;

        PointMonitor(Editor ed, Action<Point3d> moved)
        {
            this.ed = ed;
            this.moved = moved;
        }

        public static PointMonitor Start(Editor ed, Action<Point3d> moved = null)
        {
            var monitor = new PointMonitor(ed, moved);
            ed.PointMonitor += monitor.Ed_PointMonitor;
            return monitor;
        }

        void Ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            CurrentPoint = e.Context.ComputedPoint;
            moved?.Invoke(CurrentPoint);
            CursorMoved?.Invoke(CurrentPoint);
        }

        public void Finish()
        {
            ed.PointMonitor -= Ed_PointMonitor;
        }

        public void Dispose()
        {
            Finish();
        }
    }
}
