/*
 * Represents one pipe in a 2D layout as a single-line part and a double-line part. Refresh gives
 * both parts the same DrawMode, and each part decides for itself whether to draw or erase, so
 * switching modes is just a refresh of both. Color refreshes and deletion go to whichever parts
 * are not null.
 */
using CadPlugin;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using BrameFen.CADModels.Layouts.Entities;

namespace BrameFen.CADModels.Layouts.Layout2ds
{
    class PipeEntityLayout2d : PipeEntity
    {
        public PipeSingle2d SinglePipe { get; private set; } = null;
        public PipeDouble2d DoublePipe { get; private set; } = null;
        private bool DrawLabel = true;

        public PipeEntityLayout2d(int pipeId, LayoutHelper helper, bool drawLabel = true) : base(pipeId, helper)
        {
            DrawLabel = drawLabel;
            SinglePipe = new PipeSingle2d(pipeId, drawLabel, helper);
            DoublePipe = new PipeDouble2d(pipeId, drawLabel, helper);
        }

        /// <summary>
        /// Either part may be passed as null; the next Refresh creates a fresh one in its place.
        /// </summary>
        public void SetExisting(PipeSingle2d single, PipeDouble2d doublePipe)
        {
            SinglePipe = single;
            DoublePipe = doublePipe;
        }

        public override void Refresh(CadPlugin.RenlaTro.SewageElements.Pipe p)
        {

            if (SinglePipe == null)
            {
                SinglePipe = new PipeSingle2d(PipeId, DrawLabel, Helper);
            }

            if (DoublePipe == null)
            {
                DoublePipe = new PipeDouble2d(PipeId, DrawLabel, Helper);
            }

            SinglePipe.Update(DrawMode, p);
            DoublePipe.Update(DrawMode, p);
        }

        public override void RefreshColors(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
        {
            SinglePipe?.RefreshColor(pipe);
            DoublePipe?.RefreshColor(pipe);
        }

        /// <summary>
        /// The old mode is not needed, because each part checks the current DrawMode when it is
        /// refreshed.
        /// </summary>
        public override void UpdatePipeDrawMode(PipeDrawMode oldMode, CadPlugin.RenlaTro.SewageElements.Pipe p)
        {
            Refresh(p);
        }

        public override void DeleteFromDrawing()
        {
            SinglePipe?.DeleteFromDrawing();
            DoublePipe?.DeleteFromDrawing();
        }

        public override ElementEntities GetEntities(int id)
        {
            // Collects the ids of whatever is drawn: one polyline for the single part and three
            // for the double part. The result therefore holds 0, 1, 3 or 4 ids.
            var entities = new ElementEntities();

            if (SinglePipe.IsDrawn)
            {
                entities.Entities.Add(SinglePipe.Polyline);
            }

            if (DoublePipe.IsDrawn)
            {
                entities.Entities.Add(DoublePipe.PolylineLeft);
                entities.Entities.Add(DoublePipe.PolylineMiddle);
                entities.Entities.Add(DoublePipe.PolylineRight);
            }

            return entities;
        }
    }
}
