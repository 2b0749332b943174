using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace SlopeMarker.Services
{
    /// <summary>
    /// Asks for the left and the right boundary of the slope (both 2d or both 3d polylines).
    /// </summary>
    internal class SelectPolylinesService
    {
        public Curve LeftPolyline { get; private set; }
        public Curve RightPolyline { get; private set; }
        public bool Is2d { get; private set; }

        /// <summary> False when a pick is cancelled or the two are not of one kind (2d/3d). </summary>
        public bool SelectLeftRight(Document doc)
        {
            var peo = new PromptEntityOptions("Select Left polyline:");
            peo.SetRejectMessage("Not a polyline!");
            peo.AddAllowedClass(typeof(Polyline), true);
            peo.AddAllowedClass(typeof(Polyline2d), true);
            peo.AddAllowedClass(typeof(Polyline3d), true);

            var left = doc.Editor.GetEntity(peo);
            if (left.Status != PromptStatus.OK)
                return false;
            peo.Message = "Select Right polyline:";
            var right = doc.Editor.GetEntity(peo);
            if (right.Status != PromptStatus.OK)
                return false;

            using (var tw = doc.StartTransaction())
            {
                LeftPolyline = tw.GetObjectRead<Curve>(left.ObjectId);
                RightPolyline = tw.GetObjectRead<Curve>(right.ObjectId);
            }
            bool leftIs3d = LeftPolyline is Polyline3d, rightIs3d = RightPolyline is Polyline3d;
            if (leftIs3d != rightIs3d)
            {
                doc.Editor.WriteMessage("\nBoth polylines must be 2d or both 3d.\n");
                return false;
            }
            Is2d = !leftIs3d;
            return true;
        }
    }
}
