/*
 * Keeps the ObjectId of the single Solid3d that shows one pipe in the 3D layout, with
 * ObjectId.Null meaning nothing is drawn. Refresh erases any existing solid and builds a new one:
 * it turns the pipe's segments into bulged vertices, sweeps the pipe's profile along them, and
 * unites the pieces into one solid. Deletion, recoloring and entity listing all check IsDrawn
 * first. SetExisting attaches a solid that is already in the drawing without drawing anything.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;

using Microsoft.Win32;

using Ninject;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.DatabaseServices;

using MyUtilities.Geometry;

using CadPlugin.Common;
using CadPlugin.CommonUI;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.CADModels.Layouts.Helpers;
using CadPlugin.RenlaTro.Infrastructure;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.Sewage.Pipe3dProfiles;
using CadPlugin.SewageHelpers.Geometry;
using static CadPlugin.SewageHelpers.Geometry.Pipe3dVisualDrawer;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layouts3dVisuals
{
    class PipeEntityLayout3dVisual : PipeEntity
    {
        public ObjectId Solid3d { get; private set; }
        public bool IsDrawn => Solid3d != ObjectId.Null;

        public PipeEntityLayout3dVisual(int pipeId, LayoutHelper helper) : base(pipeId, helper)
        {
        }

        /// <summary>
        /// Only stores the id; the object is not opened or checked until a later call uses it.
        /// </summary>
        public void SetExisting(ObjectId solid3d) => Solid3d = solid3d;


        public override void DeleteFromDrawing()
        {
            if (!IsDrawn) return;

            var db = Helper.Doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {                
                var obj = tr.GetObjectWrite<DBObject>(Solid3d);
                obj.Erase();
                tr.Commit();
            }
            // Cleared after the commit so IsDrawn turns false and later deletes or recolors do
            // nothing.
            Solid3d = ObjectId.Null;
        }

        public override void Refresh(Pipe pipe)
        {
            using (var tr = Helper.Doc.StartTransaction())
            {
                Solid3d solid = null;

                // The old solid is erased rather than edited, because the helix drawer always
                // returns a new solid.
                if (IsDrawn)
                {
                    solid = tr.GetObjectWrite<Solid3d>(Solid3d);
                    solid.Erase();
                    // Cleared here so that the id is only set again from the solid that was just
                    // built.
                    Solid3d = ObjectId.Null;
                }

                solid = Draw3dPipeUsingHelix(pipe, tr);

                Solid3d = solid.ObjectId;
                solid.Color = Helper.Colors.PipeColor;
                tr.Commit();
            }
        }

        /// <summary>
        /// Builds a point path: each arc segment is sampled by Interpolate with 0.1 as the last
        /// argument, and each straight segment adds its start point. It needs at least one segment;
        /// with none, segment stays null and the final End access throws.
        /// </summary>
        private static void Draw3dPipeUsingInterpolation(Pipe pipe, TransactionWrapper tr, Solid3d solid)
        {
            
            var points = new List<Autodesk.AutoCAD.Geometry.Point3d>();
            PipeSegment segment = null;
            foreach (var pipeSegment in pipe.Segments)
            {
                if (pipeSegment.IsArc)
                {
                    var middlePoints = pipeSegment.
                        Start.GetAs2d().
                        ToCADPoint().
                        Interpolate(pipeSegment.End.GetAs2d().ToCADPoint(), pipeSegment.Bulge, 
                        pipeSegment.Start.Z, pipeSegment.End.Z, 0.1);
                    // The last sampled point of an arc is dropped because the next segment, or the
                    // final End, adds that same point.
                    points.AddRange(middlePoints.Take(middlePoints.Count() - 1));
                } else
                {
                    points.Add(pipeSegment.Start.ToCADPoint());
                }
                segment = pipeSegment;
            }
            points.Add(segment.End.ToCADPoint());
            var path = points.Select(x => x.FromCADPoint()).ToList();
            // Each path point is lifted by the pipe radius along Z, so a point at z = 10 with
            // radius 0.5 moves to z = 10.5.
            var pipeBottom = new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, pipe.Radius).FromCADVector();
            path = path.Select(x => x.Add(pipeBottom)).ToList();
            tr.CreateCylinderAlongPath(path, pipe.Diameter, solid);
        }

        /// <summary>
        /// Works like the interpolation variant, but samples arcs with 0.5 and sweeps along a
        /// spline through the points instead of a polyline.
        /// </summary>
        private static void Draw3dPipeUsingSPline(Pipe pipe, TransactionWrapper tr, Solid3d solid)
        {
            var points = new List<Autodesk.AutoCAD.Geometry.Point3d>();
            PipeSegment segment = null;
            foreach (var pipeSegment in pipe.Segments)
            {
                if (pipeSegment.IsArc)
                {
                    var middlePoints = pipeSegment.
                        Start.GetAs2d().
                        ToCADPoint().
                        Interpolate(pipeSegment.End.GetAs2d().ToCADPoint(), pipeSegment.Bulge,
                        pipeSegment.Start.Z, pipeSegment.End.Z, 0.5);
                    points.AddRange(middlePoints.Take(middlePoints.Count() - 1));
                }
                else
                {
                    points.Add(pipeSegment.Start.ToCADPoint());
                }
                segment = pipeSegment;
            }
            points.Add(segment.End.ToCADPoint());
            var path = points.Select(x => x.FromCADPoint()).ToList();
            var pipeBottom = new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, pipe.Radius).FromCADVector();
            path = path.Select(x => x.Add(pipeBottom)).ToList();
            tr.CreateCylinderAlongSpline(path, pipe.Diameter, solid);
        }
        
        /// <summary>
        /// Each segment start becomes a vertex that carries its bulge. The profile creator fills a
        /// solid base for the pipe's parameters, DrawPipeSegments sweeps that base along the
        /// vertices, and the resulting solids are united into the one that is returned.
        /// </summary>
        private Solid3d Draw3dPipeUsingHelix(Pipe pipe, TransactionWrapper tr)
        {
            IEnumerable<Solid3d> solids;

            PipeSegment segment = null;
            var pipeVertices = new List<PipeVertex>();
            foreach (var pipeSegment in pipe.Segments)
            {
                pipeVertices.Add(new PipeVertex(pipeSegment.Start.ToCADPoint(), pipeSegment.Bulge));

                segment = pipeSegment;
            }
            // The closing vertex gets bulge 0 because no segment follows it. With no segments,
            // segment is null here and this line throws.
            pipeVertices.Add(new PipeVertex(segment.End.ToCADPoint(), 0));
            var profile = pipe.Parameters.Profile;
            // A profile of Other is drawn as a circle.
            if (profile == PipeProfile.Other)
                profile = PipeProfile.Circle;

            var profileCreator = Pipe3dProfileManager.GetProfile(profile);
            using (var entityBase = new ComplexSolidEntitiesCollection())
            {
                // A failed base creation ends the refresh with an exception, so the transaction is
                // not committed.
                if (!profileCreator.CreateEntityBase(pipe.Parameters, entityBase))
                    throw new NullReferenceException("Complex entity creation failed!");

                solids = Pipe3dVisualDrawer.DrawPipeSegments(tr, pipe.Diameter, entityBase, pipeVertices.ToArray());
            }

            var matrix = Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(new Autodesk.AutoCAD.Geometry.Vector3d(0, 0, 0));

            var solid = tr.UnionSolids(true, solids.ToArray());
            solid.TransformBy(matrix);

            return solid;
        }

        /// <summary>
        /// Only the color is changed; the geometry stays as it is.
        /// </summary>
        public override void RefreshColors()
        {
            if (!IsDrawn) return;

            using (var tr = Helper.Doc.StartTransaction())
            {
                var solid = tr.GetObjectWrite<Solid3d>(Solid3d);
                solid.Color = Helper.Colors.PipeColor;
                tr.Commit();
            }
        }

        /// <summary>
        /// newMode is not read; any change of mode rebuilds the solid from p.
        /// </summary>
        public override void UpdatePipeDrawMode(PipeDrawMode newMode, Pipe p)
        {
            Refresh(p);
        }

        /// <summary>
        /// The id argument is not read; the result holds the solid's id when drawn and is empty
        /// otherwise.
        /// </summary>
        public override ElementEntities GetEntities(int id)
        {
            var result = new ElementEntities();
            if (IsDrawn)
                result.Entities.Add(Solid3d);
            return result;
        }
    }
}
