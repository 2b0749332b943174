/*
 * Represents a pipe in the 2D layout through two representations, a single-line PipeSingle2d and a
 * double-line PipeDouble2d. Every refresh passes the current DrawMode to both, and each decides
 * from it whether to draw or erase itself; PipeDouble2d, for example, erases itself for modes that
 * are not double-line. Deleting, recolouring and entity lookup are forwarded to both
 * representations.
 */
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.Common;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;
using MyUtilities.Cad;
using MyUtilities.IoC;
using MyUtilities.SimpleBinaryStorage.Holders;
using MyUtilities.Ninject;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds {
    class PipeEntityLayout2d : PipeEntity {
        public PipeSingle2d SinglePipe { get; private set; } = null;

        public PipeDouble2d DoublePipe { get; private set; } = null;

        /// <summary>
        /// Kept so that Refresh can recreate a representation that SetExisting left null.
        /// </summary>
        bool DrawLabel = true;

        public PipeEntityLayout2d(int pipeId, LayoutHelper helper, bool drawLabel = true):base(pipeId, helper) {
            DrawLabel = drawLabel;
            SinglePipe = new PipeSingle2d(pipeId, drawLabel, helper);
            DoublePipe = new PipeDouble2d(pipeId, drawLabel, helper);
        }

        /// <summary>
        /// Replaces both references without erasing what the previous ones drew. Either may be
        /// null, and Refresh then creates a fresh one.
        /// </summary>
        public void SetExisting(PipeSingle2d single, PipeDouble2d doublePipe) {
            SinglePipe = single;
            DoublePipe = doublePipe;
        }

        public override void Refresh(Pipe p) {
            if (SinglePipe == null) SinglePipe = new PipeSingle2d(PipeId, DrawLabel, Helper);
            if (DoublePipe == null) DoublePipe = new PipeDouble2d(PipeId, DrawLabel, Helper);

            SinglePipe.Update(DrawMode, p);
            DoublePipe.Update(DrawMode, p);
        }

        public override void RefreshColors() {
            SinglePipe?.RefreshColor();
            DoublePipe?.RefreshColor();
        }

        /// <summary>
        /// A mode change is applied by a full Refresh, in which both representations re-evaluate
        /// the current DrawMode.
        /// </summary>
        public override void UpdatePipeDrawMode(PipeDrawMode oldMode, Pipe p) {
            Refresh(p);
        }

        public override void DeleteFromDrawing() {
            SinglePipe?.DeleteFromDrawing();
            DoublePipe?.DeleteFromDrawing();
        }

        /// <summary>
        /// Collects the ids of whichever representations are drawn. The double pipe adds its left,
        /// middle and right polylines in that order.
        /// </summary>
        public override ElementEntities GetEntities(int id) {
            ElementEntities ents = new ElementEntities();

            if (SinglePipe.IsDrawn)
                ents.Entities.Add(SinglePipe.Polyline);

            if (DoublePipe.IsDrawn) {
                ents.Entities.Add(DoublePipe.PolylineLeft);
                ents.Entities.Add(DoublePipe.PolylineMiddle);
                ents.Entities.Add(DoublePipe.PolylineRight);
            }

            return ents;
        }
    }
}
