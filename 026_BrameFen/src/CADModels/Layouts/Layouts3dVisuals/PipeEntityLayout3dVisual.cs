/*
 * Represents one pipe of the 3D visual layout as a single Solid3d, whose ObjectId is kept in
 * Solid3d; ObjectId.Null means nothing is drawn. Refresh erases any previous solid and builds a
 * new one from the pipe's segments and 3D profile. It then colors the solid and tags it with
 * extended data that links it to the network and the pipe id. Recoloring, draw-mode changes,
 * erasure and entity lookup all work through that one id.
 */
using CadPlugin.Common;
using CadPlugin.SewageHelpers.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.Layouts.Layouts3dVisuals
{
    internal class PipeEntityLayout3dVisual : Entities.PipeEntity
    {
        #region Public Properties

        public ObjectId Solid3d { get; private set; }
        /// <summary>
        /// DeleteFromDrawing, Refresh, RefreshColors and GetEntities all test this before using the
        /// id.
        /// </summary>
        public bool IsDrawn => Solid3d != ObjectId.Null;

        #endregion Public Properties

        #region Constructor

        public PipeEntityLayout3dVisual(int pipeId, LayoutHelper helper) : base(pipeId, helper)
        {
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Attaches a solid already in the drawing without redrawing or recoloring it.
        /// </summary>
        public void SetExisting(ObjectId solid3d) => Solid3d = solid3d;

        /// <summary>
        /// Does nothing when no solid is drawn. Otherwise it erases the solid and resets the id, so
        /// a second call does nothing.
        /// </summary>
        public override void DeleteFromDrawing()
        {
            if (!IsDrawn)
                return;

            Helper.Doc.Erase(Solid3d);

            Solid3d = ObjectId.Null;
        }

        public override void Refresh(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
        {
            using (var tr = Helper.Doc.StartTransaction())
            {
                Solid3d solid3d = null;
                // The old solid is erased in the same transaction that creates its replacement,
                // and the id is cleared in between.
                if (IsDrawn)
                {
                    solid3d = tr.GetObjectWrite<Solid3d>(Solid3d);
                    solid3d.Erase();
                    Solid3d = ObjectId.Null;
                }

                solid3d = Draw3dPipeUsingHelix(pipe, tr);

                Solid3d = solid3d.ObjectId;
                // The color comes from Helper.GetColor for this pipe, the same source
                // RefreshColors uses.
                solid3d.Color = Helper.GetColor(pipe);

                tr.Commit();
            }

            // Extended data is written after the transaction commits, on the new solid's id. It
            // pairs the helper's network id with the pipe id.
            Helper.XData.SaveData(Helper.Doc, Solid3d, new NetworkEntityData(Helper.NetworkId, pipe.Id));
        }

        private static void Draw3dPipeUsingInterpolation(CadPlugin.RenlaTro.SewageElements.Pipe pipe, TransactionWrapper tr, Solid3d solid)
        {
            var verts = new List<Point3d>();
            CadPlugin.RenlaTro.SewageElements.PipeSegment lastSegment = null;
            foreach (var item in pipe.Segments)
            {

                if (item.IsArc)
                {
                    var points = CadPlugin.Common.CADPolylineHelper.Interpolate(
                        item.Start.GetAs2d().ToCADPoint(),
                        item.End.GetAs2d().ToCADPoint(),
                        item.Bulge, item.Start.Z, item.End.Z, 0.1);

                    verts.AddRange(points.Take(points.Count() - 1));
                } else
                {
                    verts.Add(item.Start.ToCADPoint());
                }
                lastSegment = item;
            }
            verts.Add(lastSegment.End.ToCADPoint());

            var v = verts.Select(x => x.FromCADPoint());
            var pipeBottom = new Vector3d(0, 0, pipe.Radius).FromCADVector();
            v = v.Select(x => x.Add(pipeBottom)).ToList();
            CADSolid3dHelper.CreateCylinderAlongPath(tr, v, pipe.Diameter, solid);
        }

        private static void Draw3dPipeUsingSPline(CadPlugin.RenlaTro.SewageElements.Pipe pipe, TransactionWrapper tr, Solid3d solid)
        {
            var verts = new List<Point3d>();
            CadPlugin.RenlaTro.SewageElements.PipeSegment lastSegment = null;
            foreach (var item in pipe.Segments)
            {

                if (item.IsArc)
                {
                    var points = CadPlugin.Common.CADPolylineHelper.Interpolate(
                        item.Start.GetAs2d().ToCADPoint(),
                        item.End.GetAs2d().ToCADPoint(),
                        item.Bulge, item.Start.Z, item.End.Z, 0.5);

                    verts.AddRange(points.Take(points.Count() - 1));
                }
                else
                {
                    verts.Add(item.Start.ToCADPoint());
                }
                lastSegment = item;
            }
            verts.Add(lastSegment.End.ToCADPoint());

            var v = verts.Select(x => x.FromCADPoint());
            var pipeBottom = new Vector3d(0, 0, pipe.Radius).FromCADVector();
            v = v.Select(x => x.Add(pipeBottom)).ToList();
            CADSolid3dHelper.CreateCylinderAlongSpline(tr, v, pipe.Diameter, solid);
        }

        /// <summary>
        /// Builds one vertex per segment start, carrying that segment's bulge, plus a final vertex
        /// at the last segment's end with bulge 0. Example: segments A→B (bulge 0.4) and B→C (bulge
        /// 0) give the vertices A/0.4, B/0 and C/0.
        /// </summary>
        private Solid3d Draw3dPipeUsingHelix(CadPlugin.RenlaTro.SewageElements.Pipe pipe, TransactionWrapper tr)
        {
            IEnumerable<Solid3d> segments;

            CadPlugin.RenlaTro.SewageElements.PipeSegment lastSegment = null;

            List<CadPlugin.SewageHelpers.Geometry.Pipe3dVisualDrawer.PipeVertex> helixPoints = new List<Pipe3dVisualDrawer.PipeVertex>();
            foreach (var item in pipe.Segments)
            {

                helixPoints.Add(new Pipe3dVisualDrawer.PipeVertex(item.Start.ToCADPoint(), item.Bulge));
                lastSegment = item;
                
            }
            helixPoints.Add(new Pipe3dVisualDrawer.PipeVertex(lastSegment.End.ToCADPoint(), 0));

            var pipeProfileType = pipe.Parameters.Profile;
            // A pipe with the PipeDrawingUFunction profile is drawn with the U profile creator.
            if (pipeProfileType == CadPlugin.Sewage.Pipe3dProfiles.PipeProfile.PipeDrawingUFunction)
                pipeProfileType = CadPlugin.Sewage.Pipe3dProfiles.PipeProfile.U;
            var profileCreator = CadPlugin.Sewage.Pipe3dProfiles.Pipe3dProfileManager.GetProfile(pipeProfileType);

            using (var es = new ComplexSolidEntitiesCollection())
            {
                bool success = profileCreator.CreateEntityBase(pipe.Parameters, es);

                // A failed base profile throws here, which leaves Refresh's transaction
                // uncommitted.
                if (success == false)
                    throw new NullReferenceException("Complex entity creation failed!");

                // Produces the segment solids from the profile entities in es, the pipe diameter
                // and the vertices; es is disposed when the using block ends.
                segments = CadPlugin.SewageHelpers.Geometry.Pipe3dVisualDrawer.DrawPipeSegments(tr, pipe.Diameter, es, helixPoints.ToArray());
            }

            // Displacement by the zero vector is the identity matrix, so TransformBy leaves the
            // solid where it is.
            var mOffsetHelperRot = Matrix3d.Displacement(new Vector3d(0, 0, 0));

            var mergeIntoOneSolid = true;
            Solid3d solid = null;

            if (mergeIntoOneSolid)
            {
                // UnionSolids merges the segment solids into the single solid that Solid3d will
                // reference.
                solid = CADSolid3dHelper.UnionSolids(tr, true, segments.ToArray());
                solid.TransformBy(mOffsetHelperRot);
            }
            else
            {
                solid = tr.CreateEntity<Solid3d>();
                foreach (var item in segments)
                    item.TransformBy(mOffsetHelperRot);
            }
            

            // The solid goes on the helper's layer, the same layer LayoutBase adds and, through
            // Helper.DeleteLayer, removes.
            solid.Layer = Helper.LayerName;

            return solid;
        }


        /// <summary>
        /// Recolors in place without rebuilding, and does nothing when no solid is drawn.
        /// </summary>
        public override void RefreshColors(CadPlugin.RenlaTro.SewageElements.Pipe pipe)
        {
            if (!IsDrawn)
                return;

            using (var t = Helper.Doc.StartTransaction())
            {
                var entity = t.GetObjectWrite<Solid3d>(Solid3d);
                entity.Color = Helper.GetColor(pipe);

                t.Commit();
            }
        }

        /// <summary>
        /// newMode is not used: any mode change rebuilds the whole solid through Refresh.
        /// </summary>
        public override void UpdatePipeDrawMode(PipeDrawMode newMode, CadPlugin.RenlaTro.SewageElements.Pipe p)
        {
            Refresh(p);
        }

        /// <summary>
        /// The id argument is not used. The result holds the solid's id when one is drawn and is
        /// empty otherwise.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var ret = new ElementEntities();
            if(IsDrawn)
                ret.Entities.Add(Solid3d);
            return ret;
        }
        #endregion Public Methods
    }
}
