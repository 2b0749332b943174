/*
 * Drags a set of existing entities with the cursor. Sampler reads a point on each cycle and stores
 * it in CurrentMousePosition. WorldDraw then moves every entity by the step from LastMousePosition
 * to that point and draws it. Because the entities themselves are transformed, they already sit at
 * the last drawn position when the jig ends. The shared pair of positions keeps each redraw from
 * repeating earlier steps.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace CadPlugin.HatchToolbars
{
    class EntityJigger : DrawJig
    {
        public virtual Autodesk.AutoCAD.Geometry.Point3d LastMousePosition { get; private set; }
        public virtual Autodesk.AutoCAD.Geometry.Point3d CurrentMousePosition { get; private set;}

        private IEnumerable<Entity> entities { get; set; }

        public Matrix3d UCS { get; private set; }

        protected IEnumerable<Entity> entitiesCollection = null;

        /// <summary>
        /// startPoint seeds LastMousePosition, so the first step is measured from it. The entity
        /// collection is stored by reference and used as given.
        /// </summary>
        public EntityJigger(IEnumerable<Entity> entities, Point3d startPoint, Matrix3d ucs)
        {
            this.LastMousePosition = startPoint;
            this.entitiesCollection = entities;
            this.UCS = ucs;
        }


        protected override bool WorldDraw( Autodesk.AutoCAD.GraphicsInterface.WorldDraw draw )
        {
            Autodesk.AutoCAD.GraphicsInterface.WorldGeometry geom = draw.Geometry;
            if ( geom != null )
            {
                // The entities are world entities, so they are drawn without the UCS transform.

                Vector3d vector = this.LastMousePosition.GetVectorTo( CurrentMousePosition );
                // Moving Last up to Current makes the next redraw at the same point a zero step.
                // Example: with Last (0,0,0) and Current (5,2,0), the entities move by (5,2,0).
                // Without this line, a second redraw would move them by another (5,2,0).
                this.LastMousePosition = CurrentMousePosition;

                Matrix3d displacement = Matrix3d.Displacement( vector );
                foreach ( var entity in entitiesCollection )
                {
                    // upgrade to write object
                    if ( entity.IsWriteEnabled == false )
                        entity.UpgradeOpen();

                    // TransformBy changes the entity itself, which needs write access; that is why
                    // the entity is upgraded above.
                    entity.TransformBy( displacement );
                    geom.Draw( entity );
                }
            }
            return true;
        }


        protected override SamplerStatus Sampler( JigPrompts prompts )
        {

            JigPromptPointOptions options = new JigPromptPointOptions( "\n" );

            // No base point is given, so the prompt shows no rubber-band line from a fixed point.
            options.UseBasePoint = false;

            options.UserInputControls = UserInputControls.Accept3dCoordinates
                | UserInputControls.NullResponseAccepted
                | UserInputControls.GovernedByOrthoMode
                | UserInputControls.GovernedByUCSDetect;


            PromptPointResult ppr = prompts.AcquirePoint( options );

            // Cancel and Error stop the jig; a null response (Enter) is accepted by the options
            // above and leaves the entities where they are.
            if ( ppr.Status == PromptStatus.Cancel ||
                ppr.Status == PromptStatus.Error )
                return SamplerStatus.Cancel;
            if ( ppr.Status == PromptStatus.None )
                return SamplerStatus.NoChange;

            // An unchanged point reports NoChange, so no redraw is asked for and the entities stay
            // where they are.
            if ( ppr.Value.Equals( CurrentMousePosition ) )
                return SamplerStatus.NoChange;

            else
            {
                CurrentMousePosition = ppr.Value;
                return SamplerStatus.OK;
            }
        }
    }
}
