using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    /// <summary>
    /// Follows the cursor in the drawing through the editor's PointMonitor event: CurrentPoint is
    /// the last computed point, CursorMoved tells of each new one. Dispose stops it.
    /// </summary>
    public class PointMonitor : IDisposable
    {
        private readonly Editor editor;
        private readonly Action<Point3d> onMove;

        public Point3d CurrentPoint { get; private set; }
        public event Action<Point3d> CursorMoved;

        private PointMonitor(Editor editor, Action<Point3d> onMove)
        {
            this.editor = editor;
            this.onMove = onMove;
            editor.PointMonitor += Editor_PointMonitor;
        }

        /// <summary> onMove (may be null) is called for every new point, like CursorMoved. </summary>
        public static PointMonitor Start(Editor editor, Action<Point3d> onMove) => new PointMonitor(editor, onMove);

        private void Editor_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            CurrentPoint = e.Context.ComputedPoint;
            onMove?.Invoke(CurrentPoint);
            CursorMoved?.Invoke(CurrentPoint);
        }

        public void Dispose()
        {
            editor.PointMonitor -= Editor_PointMonitor;
        }
    }
}
