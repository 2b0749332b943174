/*
 * Base for interactive jigs that follow one cursor point. Sampler reads a point and stores it in
 * UCS coordinates. WorldDraw then turns the step from the last drawn position to that point into a
 * vector and a displacement matrix, and passes both to the subclass's DrawEntities. Drawing
 * happens with the current UCS pushed as the model transform, so subclasses draw in UCS
 * coordinates.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common.CAD
{
    public abstract class DrawJigBase:DrawJig
    {
        public Matrix3d UCS
        {
            get
            {
                // Read from the active document on every access, so a UCS change during the jig
                // takes effect on the next sample and draw.
                return Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            }
        }
        public Point3d CurrentPosition { get; private set; }
        protected Point3d startPosition { get; }
        public DrawJigBase(Point3d startPosition)
        {
            this.startPosition = startPosition;
            this.CurrentPosition = startPosition;
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            var geom = draw.Geometry;
            if (geom != null)
            {
                geom.PushModelTransform(UCS);
                // Only the change since the previous draw is passed on, so subclasses move their
                // entities step by step. For example, CurrentPosition (1,1,0) and a sampled
                // (3,2,0) give (2,1,0), and a redraw at the same point gives a zero vector.
                var moveFromLastPoint = this.CurrentPosition.GetVectorTo(newPoint);
                this.CurrentPosition = newPoint;
                var transformFromLastPoint = Matrix3d.Displacement(moveFromLastPoint);
                this.DrawEntities(moveFromLastPoint, transformFromLastPoint, geom);
                geom.PopModelTransform();
            }
            return true;
        }
        private Point3d newPoint;
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigOpts = new JigPromptPointOptions("\n");
            jigOpts.UseBasePoint = false;
            jigOpts.UserInputControls = (UserInputControls.Accept3dCoordinates |
                UserInputControls.NullResponseAccepted |
                UserInputControls.GovernedByOrthoMode |
                UserInputControls.GovernedByUCSDetect);
            

            var jigRes = prompts.AcquirePoint(jigOpts);
            // Only Error and Cancel end the jig; any other status, such as an accepted empty
            // response, falls through to OK.
            if (jigRes.Status == PromptStatus.Error || jigRes.Status == PromptStatus.Cancel)
            {
                return SamplerStatus.Cancel;
            }
            
            // The inverse UCS matrix puts the point in the frame WorldDraw draws under.
            // startPosition is subtracted from it on the first draw, so it is in that frame too.
            var result=jigRes.Value.TransformBy(UCS.Inverse());
            newPoint = result;
            return SamplerStatus.OK;
        }
        protected abstract void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint,WorldGeometry draw);
    }
}
