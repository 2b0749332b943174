/*
 * Drags a set of entities with the cursor while a jig runs. Sampler reads each cursor point into
 * CurrentMousePosition. WorldDraw then moves every entity by the offset from LastMousePosition and
 * draws it. The entities themselves are transformed, so when the jig ends they stay at the last
 * drawn position. Each entity must be open in a state that allows UpgradeOpen, because WorldDraw
 * writes to it.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.LinetypeToolbars
{
    internal class EntityJigger : DrawJig
    {
        #region Properties
        /// <summary>
        /// The point the entities were last drawn at. It starts at the constructor's startPoint and
        /// moves forward on every WorldDraw.
        /// </summary>
        public virtual Point3d LastMousePosition { get; private set; }

        /// <summary>
        /// The newest point accepted by Sampler. It holds the default origin until the first sample
        /// that differs from it.
        /// </summary>
        public virtual Point3d CurrentMousePosition { get; private set; }
        private IEnumerable<Entity> entities { get; set; }
        public Matrix3d UCS { get; private set; }
        protected IEnumerable<Entity> entitiesCollection = null;
        #endregion

        #region Functions

        /// <summary>
        /// startPoint should be where the entities are now, since the first move is measured from
        /// it. For example, with a start of (0,0,0) and a first cursor point of (5,2,0), every
        /// entity shifts by (5,2,0).
        /// </summary>
        public EntityJigger(IEnumerable<Entity> entities, Point3d startPoint, Matrix3d ucs)
        {
            LastMousePosition = startPoint;
            entitiesCollection = entities;
            UCS = ucs;
        }

        protected override bool WorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw)
        {
            var geo = draw.Geometry;
            if (geo != null)
            {
                // The entities are world entities, so they are drawn without the UCS transform.
                // The delta is taken from the last drawn position and that position is advanced at
                // once, so every move is applied exactly once.
                var vec = LastMousePosition.GetVectorTo(CurrentMousePosition);
                LastMousePosition = CurrentMousePosition;
                var mat = Matrix3d.Displacement(vec);
                foreach (var ent in entitiesCollection)
                {
                    // TransformBy needs write access. An entity is upgraded only once, and later
                    // frames find it already write-enabled.
                    if(!ent.IsWriteEnabled)
                        ent.UpgradeOpen();
                    ent.TransformBy(mat);
                    geo.Draw(ent);
                }
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // A prompt of a single newline shows an empty prompt line, and without a base point no
            // rubber-band line is drawn.
            var jppo = new JigPromptPointOptions("\n");
            jppo.UseBasePoint = false;
            jppo.UserInputControls = (UserInputControls.Accept3dCoordinates | UserInputControls.GovernedByUCSDetect
                                            | UserInputControls.GovernedByOrthoMode
                                            | UserInputControls.NullResponseAccepted);
            var ppr = prompts.AcquirePoint(jppo);
            // Cancel and Error end the drag. An empty Enter, allowed by NullResponseAccepted,
            // returns None and keeps the drag going unchanged.
            if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            else if (ppr.Status == PromptStatus.None)
                return SamplerStatus.NoChange;
            else{
                // An unchanged point reports NoChange, so no redraw is asked for. The offset would
                // be zero anyway.
                if (ppr.Value.Equals(CurrentMousePosition))
                {
                    return SamplerStatus.NoChange;
                }
                else
                {
                    CurrentMousePosition = ppr.Value;
                    return SamplerStatus.OK;
                }
            }
        }

        #endregion

    }
}
