/*
 * Interactive drag jigs for moving entities in AutoCAD. Sampler stores each picked point, and
 * WorldDraw moves the entities by the step from the previous position and redraws them, so the
 * entities themselves are transformed as the cursor moves. MoveJig moves a whole set and offers
 * DrawEntities as a hook, which the two block subclasses use to rebuild a leader polyline through
 * C123LeaderLine. MoveBlockCenterJig instead moves a block reference one way and its attributes
 * the other, and refreshes its leader itself.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;

using BlocksAttributes.C123Blocks;

namespace BlocksAttributes
{
    public class MoveJig : DrawJig
    {
        private Point3d newPoint;
        private IEnumerable<Entity> entitiesCollection = null;

        /// <summary>
        /// The entities are counted once to reject an empty set and then stored through a List
        /// cast, so callers must pass a List&lt;Entity&gt;; any other sequence passes the count but
        /// throws InvalidCastException.
        /// </summary>
        public MoveJig(IEnumerable<Entity> entities, Point3d startPosition)
        {
            if (entities == null) throw new ArgumentNullException("No entities provided for move!");
            int count = 0;
            foreach (Entity ent in entities)
                count++;
            if (count == 0) throw new ArgumentException("No entities selected for move!");
            entitiesCollection = (List<Entity>)entities;
            CurrentPosition = startPosition;
        }

        ~MoveJig()
        {
        }

        /// <summary>
        /// Last point the entities were moved to; WorldDraw advances it to each new sample.
        /// </summary>
        public Point3d CurrentPosition { get; private set; }

        public Matrix3d UCS
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geometry = draw.Geometry;
            if (geometry != null)
            {
                geometry.PushModelTransform(Matrix3d.Identity);
                // calculate displacement
                Vector3d displacement = CurrentPosition.GetVectorTo(newPoint);
                // Updating CurrentPosition here makes each displacement incremental: from (0,0,0)
                // to a sample of (5,2,0) moves by (5,2,0), and a repeated draw at the same point
                // moves by zero.
                CurrentPosition = newPoint;
                Matrix3d transform = Matrix3d.Displacement(displacement);

                foreach (Entity ent in entitiesCollection)
                {
                    // TransformBy changes the entity itself, so each entity must be open in a live
                    // transaction; UpgradeOpen promotes entities that were opened for read.
                    if (!ent.IsWriteEnabled)
                        ent.UpgradeOpen();
                    ent.TransformBy(transform);
                    geometry.Draw(ent);
                }
                // Runs after the entities are moved, so subclasses see them at the new position
                // along with this step's vector and matrix.
                DrawEntities(displacement, transform, geometry);
                geometry.PopModelTransform();
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // A bare newline prompt is used; Cancel or Error ends the jig, and any other status
            // stores the point as sampled.
            JigPromptPointOptions po = new JigPromptPointOptions("\n");
            po.UseBasePoint = false;
            po.UserInputControls = UserInputControls.GovernedByUCSDetect |
                UserInputControls.Accept3dCoordinates |
                UserInputControls.NullResponseAccepted |
                UserInputControls.GovernedByOrthoMode;
            PromptPointResult ppr = prompts.AcquirePoint(po);
            if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            // The sampled point is already in world coordinates and is stored as is.
            Point3d temp = ppr.Value;
            newPoint = temp;
            return SamplerStatus.OK;
        }

        /// <summary>
        /// For derived classes, to operate on entities
        /// </summary>
        protected virtual void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {

        }
    }

    /// <summary>
    /// Moves a block's entities and rebuilds the leader against the box polyline and the
    /// blockCenter given at construction, which this class never updates.
    /// </summary>
    public class BlockWithBoxMoveJig : MoveJig
    {
        private Point3d center;
        private Polyline leader;
        private Polyline box;

        public BlockWithBoxMoveJig(IEnumerable<Entity> entities, Point3d startPosition, Polyline leader, Polyline box, Point3d blockCenter)
            : base(entities, startPosition)
        {
            center = blockCenter;
            this.leader = leader;
            this.box = box;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            base.DrawEntities(moveFromLastPoint, transformFromLastPoint, draw);
            if (leader == null) return;
            C123LeaderLine.RefreshWithBox(leader, box, center);
            draw.Draw(leader);
        }
    }

    /// <summary>
    /// Redraws an underline-style leader, passing a zero first vector and this step's XY movement
    /// as the second; Z movement is dropped.
    /// </summary>
    public class BlockNoBoxMoveJig : MoveJig
    {
        private Point2d center;
        private Polyline leader;

        public BlockNoBoxMoveJig(IEnumerable<Entity> entities, Point3d startPosition, Polyline leader, Point3d blockCenter)
            : base(entities, startPosition)
        {
            center = new Point2d(blockCenter.X, blockCenter.Y);
            this.leader = leader;
        }

        protected override void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {
            base.DrawEntities(moveFromLastPoint, transformFromLastPoint, draw);
            if (leader == null) return;
            C123LeaderLine.RefreshWithUnderline(leader, new Vector2d(), new Vector2d(moveFromLastPoint.X, moveFromLastPoint.Y));
            draw.Draw(leader);
        }
    }

    /// <summary>
    /// Moves a block reference by each step while shifting its attribute entities by the opposite
    /// vector, and keeps the leader refreshed.
    /// </summary>
    public class MoveBlockCenterJig : DrawJig
    {
        private BlockReference blockReference;
        private IEnumerable<Entity> attributes;
        private Polyline leaderLine;
        private Polyline box;
        private Point3d newPoint;

        public MoveBlockCenterJig(BlockReference br, IEnumerable<Entity> attributes, Polyline leader, Point3d startPosition, Polyline box)
        {
            if (br == null) throw new ArgumentNullException("Block reference is null!");
            blockReference = br;
            leaderLine = leader;
            CurrentPosition = startPosition;
            this.attributes = attributes;
            this.box = box;
        }

        public Point3d CurrentPosition { get; private set; }

        public Matrix3d UCS
        {
            get
            {
                return Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem;
            }
        }

        protected override bool WorldDraw(WorldDraw draw)
        {
            WorldGeometry geometry = draw.Geometry;
            if (geometry != null)
            {
                geometry.PushModelTransform(Matrix3d.Identity);
                // calculate displacement
                Vector3d displacement = CurrentPosition.GetVectorTo(newPoint);
                // For a step from (0,0,0) to (3,1,0), the block reference moves by (3,1,0) and
                // every entity in attributes moves by (-3,-1,0).
                Vector3d displacementAttr = newPoint.GetVectorTo(CurrentPosition);
                CurrentPosition = newPoint;
                Matrix3d transform = Matrix3d.Displacement(displacement);
                Matrix3d transform2 = Matrix3d.Displacement(displacementAttr);

                // Attributes are moved before the block reference; both are changed in place, so
                // they need to be open in a live transaction.
                foreach(Entity ent in attributes)
                {
                    if (!ent.IsWriteEnabled)
                        ent.UpgradeOpen();
                    ent.TransformBy(transform2);
                }
                if (!blockReference.IsWriteEnabled)
                    blockReference.UpgradeOpen();
                blockReference.TransformBy(transform);
                geometry.Draw(blockReference);
                if (leaderLine != null)
                {
                    // Without a box, the step's XY displacement goes in the first vector, the
                    // reverse of BlockNoBoxMoveJig; with a box, the leader is rebuilt around the
                    // new cursor position.
                    if (box == null)
                        C123LeaderLine.RefreshWithUnderline(leaderLine, new Vector2d(displacement.X, displacement.Y), new Vector2d());
                    else
                        C123LeaderLine.RefreshWithBox(leaderLine, box, CurrentPosition);
                    geometry.Draw(leaderLine);
                }
                geometry.PopModelTransform();
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions po = new JigPromptPointOptions("\n");
            po.UseBasePoint = false;
            po.UserInputControls = UserInputControls.GovernedByUCSDetect |
                UserInputControls.Accept3dCoordinates |
                UserInputControls.NullResponseAccepted |
                UserInputControls.GovernedByOrthoMode;
            PromptPointResult ppr = prompts.AcquirePoint(po);
            if (ppr.Status == PromptStatus.Cancel || ppr.Status == PromptStatus.Error)
                return SamplerStatus.Cancel;
            Point3d temp = ppr.Value;
            newPoint = temp;
            return SamplerStatus.OK;
        }

        protected virtual void DrawEntities(Vector3d moveFromLastPoint, Matrix3d transformFromLastPoint, WorldGeometry draw)
        {

        }
    }
}
