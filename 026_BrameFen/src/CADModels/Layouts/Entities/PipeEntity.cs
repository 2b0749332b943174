/*
 * Abstract layout entity for one pipe that holds the pipe id and the shared LayoutHelper.
 * Subclasses draw, recolor and delete the pipe, switch draw modes and report their drawing
 * entities.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace BrameFen.CADModels.Layouts.Entities
{
    /// <summary>
    /// Entity for Layout for a single pipe.
    /// </summary>
    internal abstract class PipeEntity
    {
        public int PipeId { get; }
        /// <summary>
        /// Only subclasses can set this id, and this base class never assigns it.
        /// </summary>
        public ObjectId MiddleBlockReferenceId { get; protected set; }
        public LayoutHelper Helper { get; }

        /// <summary>
        /// Read live from the helper settings on every access, so a settings change takes effect
        /// without any field in this class being updated.
        /// </summary>
        public PipeDrawMode DrawMode { get => Helper.Settings.PipeDraw; }


        public PipeEntity(int pipeId, LayoutHelper helper)
        {
            this.PipeId = pipeId;
            this.Helper = helper;
        }

        public abstract void Refresh(CadPlugin.RenlaTro.SewageElements.Pipe p);
        public abstract void UpdatePipeDrawMode(PipeDrawMode oldMode, CadPlugin.RenlaTro.SewageElements.Pipe p);
        public abstract void RefreshColors(CadPlugin.RenlaTro.SewageElements.Pipe p);
        public abstract void DeleteFromDrawing();
        public abstract ElementEntities GetEntities(int id);
    }
}
