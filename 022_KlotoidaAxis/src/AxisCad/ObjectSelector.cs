using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace AxisCad
{
    /// <summary> Picks in the drawing for the axis dialogs (their "Point" buttons). </summary>
    public static class ObjectSelector
    {
        /// <summary> A point picked by the user; the origin when the prompt is cancelled. </summary>
        public static Point2d SelectPoint()
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            PromptPointResult res = ed.GetPoint("\nPunkt wählen: ");
            return Helper.ToPoint2d_Em(res.Value);
        }
    }
}
