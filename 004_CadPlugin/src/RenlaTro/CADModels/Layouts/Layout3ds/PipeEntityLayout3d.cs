/*
 * Shows a pipe in the 3D layout through two drawings kept side by side: a SinglePipe3d polyline
 * and a DoublePipe3d trio. Refresh hands this entity's DrawMode to both, and each one decides what
 * it draws: the single line is drawn in every mode, while the trio is erased for modes it does not
 * handle. GetEntities collects the ids of whatever is currently drawn.
 */
using System.Linq;
using MyUtilities.Geometry;
using SewageKSopt;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds
{
    class PipeEntityLayout3d : PipeEntity
    {
        public SinglePipe3d SinglePipe { get; private set; } = null;
        public DoublePipe3d DoublePipe { get; private set; } = null;

        /// <summary>
        /// Both parts start with nothing drawn, and the first Refresh creates their entities.
        /// </summary>
        public PipeEntityLayout3d(int pipeId, LayoutHelper helper) : base(pipeId, helper)
        {
            SinglePipe = new SinglePipe3d(pipeId, Helper);
            DoublePipe = new DoublePipe3d(pipeId, Helper);
        }

        /// <summary>
        /// Removes all existing references to the Pipe, and sets a new set from the reference 
        /// instead
        /// </summary>
        public void SetExisting(SinglePipe3d single, DoublePipe3d doublePipe)
        {
            // first delete any exisiting entities
            if (SinglePipe?.IsDrawn ?? false)
                SinglePipe.DeleteFromDrawing();
            if (DoublePipe?.IsDrawn ?? false)
                DoublePipe.DeleteFromDrawing();
            // The adopted parts are not redrawn here; they keep whatever ids they hold until the
            // next Refresh.
            this.SinglePipe = single;
            this.DoublePipe = doublePipe;
        }

        public override void DeleteFromDrawing()
        {
            SinglePipe?.DeleteFromDrawing();
            DoublePipe?.DeleteFromDrawing();
        }

        public override void Refresh(Pipe p)
        {
            // A part set to null through SetExisting is rebuilt empty, so Refresh then creates new
            // entities for it.
            if (this.SinglePipe == null) SinglePipe = new SinglePipe3d(PipeId, Helper);
            if (this.DoublePipe == null) this.DoublePipe = new DoublePipe3d(this.PipeId, Helper);
            SinglePipe.Update(this.DrawMode, p);
            DoublePipe.Update(this.DrawMode, p);
        }

        public override void RefreshColors()
        {
            this.SinglePipe?.RefreshColor();
            this.DoublePipe?.RefreshColor();

        }

        /// <summary>
        /// Redraws through Refresh, which reads this entity's DrawMode.
        /// </summary>
        public override void UpdatePipeDrawMode(PipeDrawMode newMode, Pipe p)
        {
            this.Refresh(p);
        }

        #region Events
        /// <summary>
        /// The result is empty when neither part is drawn; a drawn double pipe adds its ids in the
        /// order left, middle, right.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var ret = new ElementEntities();
            if (SinglePipe.IsDrawn)
                ret.Entities.Add(SinglePipe.Polyline3d);
            if (DoublePipe.IsDrawn)
            {
                ret.Entities.Add(DoublePipe.Polyline3dLeft);
                ret.Entities.Add(DoublePipe.Polyline3dMiddle);
                ret.Entities.Add(DoublePipe.Polyline3dRight);
            }
            return ret;
        }
        #endregion


    }
}
