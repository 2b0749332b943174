using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// The cover (DMP) alignment: a polyline (the axis) the user picks in the dialog; the shaft
    /// blocks are then turned along it.
    /// </summary>
    public class ShaftCoverDrawer
    {
        public ObjectId AlignmentPolyline { get; private set; } = ObjectId.Null;

        public void SelectAlignmentPolyline()
        {
            var ed = Application.DocumentManager.MdiActiveDocument.Editor;
            var opts = new PromptEntityOptions("\nAchse wählen: ");
            opts.SetRejectMessage("\nNur Polylinien.");
            opts.AddAllowedClass(typeof(Polyline), true);
            var res = ed.GetEntity(opts);
            if (res.Status == PromptStatus.OK)
                AlignmentPolyline = res.ObjectId;
        }

        /// <summary> Direction of the axis nearest to the point; 0 without an axis. </summary>
        public double GetRotation(Transaction tr, Point3d point)
        {
            if (AlignmentPolyline.IsNull || AlignmentPolyline.IsErased)
                return 0;
            var pl = (Polyline)tr.GetObject(AlignmentPolyline, OpenMode.ForRead);
            var closest = pl.GetClosestPointTo(point, false);
            var dir = pl.GetFirstDerivative(closest);
            return System.Math.Atan2(dir.Y, dir.X);
        }
    }
}
