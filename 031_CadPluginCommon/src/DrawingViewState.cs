using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Common
{
    /// <summary>
    /// The view of the drawing as it was before a zoom, to go back to it with SetView.
    /// </summary>
    public class DrawingViewState
    {
        public ViewTableRecord View { get; }

        public DrawingViewState(ViewTableRecord view)
        {
            View = view;
        }
    }

    public static class DrawingViewStateExtensions
    {
        /// <summary> Zooms to the window around center; returns the view from before. </summary>
        public static DrawingViewState ZoomTo(this Editor ed, MyUtilities.Geometry.Point3d center, double width, double height)
            => new DrawingViewState(CADZoomHelper.ZoomTo(ed, center, width, height));

        public static void SetView(this Editor ed, DrawingViewState state)
            => CADZoomHelper.SetView(ed, state.View);
    }
}
