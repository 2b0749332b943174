/*
 * Draws one pipe as a single 3D polyline in SingleLine and SingleLineWidth modes, and erases it in
 * any other mode. Update(drawMode, pipe) stores the mode and calls Update(pipe). Update opens a
 * transaction, either creates the polyline with network xdata or opens the existing one, and
 * refresh rebuilds its points from the pipe segments, interpolating arc segments with their start
 * and end elevations. The ObjectId in Polyline3d is the only state tying this object to the
 * drawing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using CadPlugin.Common;
using CadPlugin.RenlaTro.SewageElements;
using MyLog;
using MyUtilities;
using MyUtilities.Cad;
using MyUtilities.IoC;
using MyUtilities.SimpleBinaryStorage.Holders;
using System;
using System.Collections.Generic;
using System.Linq;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds {
    class SinglePipe3d {
        LayoutHelper helper { get; }

        int PipeId { get; }

        public ObjectId Polyline3d { get; private set; }
        public bool IsDrawn => Polyline3d != ObjectId.Null;

        /// <summary>
        /// Starts as None, so Update(Pipe) called before any mode is set falls into the default
        /// case and only erases.
        /// </summary>
        PipeDrawMode DrawMode { get; set; } = PipeDrawMode.None;

        public SinglePipe3d(int pipeId, LayoutHelper helper) {
            PipeId = pipeId;
            this.helper = helper;
        }

        /// <summary>
        /// Erases the polyline referenced so far, then adopts the given id unchecked.
        /// </summary>
        public void FromExistingEntities(ObjectId polyline3dId) {
            DeleteFromDrawing();
            Polyline3d = polyline3dId;
        }

        public void DeleteFromDrawing() {
            if (!IsDrawn) return;
            Database db = helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline3d p3d = tr.GetObjectWrite<Polyline3d>(Polyline3d);
                p3d.Erase();
                Polyline3d = ObjectId.Null;
                tr.Commit();
            }
        }

        /// <summary>
        /// Requires at least one segment; with none, last stays null and reading last.End throws.
        /// For an arc segment, the 2D ends, the bulge and the start and end elevations are passed
        /// to the interpolation, and the interpolated points are taken without the last two. A
        /// straight segment adds both its start and its end.
        /// </summary>
        void refresh(Polyline3d pl, Pipe p, Transaction tr) {
            List<Point3d> points = new List<Point3d>();

            PipeSegment last = null;
            foreach (PipeSegment seg in p.Segments) {
                if (seg.IsArc) {
                    var arcPoints =  CADPolylineHelper.Interpolate(
                        CADGraphicsConverter.ToCADPoint(seg.Start.GetAs2d()),
                        CADGraphicsConverter.ToCADPoint(seg.End.GetAs2d()),
                        seg.Bulge,
                        seg.Start.Z,
                        seg.End.Z,
                        0.1);
                    points.AddRange(arcPoints.Take(arcPoints.Count() - 2)); //Last point is start point of next chunk, do not add it here.
                }
                else {
                    points.Add(CADGraphicsConverter.ToCADPoint(seg.Start));
                    points.Add(CADGraphicsConverter.ToCADPoint(seg.End));
                }
                last = seg;
            }
            //Last chunk has only the end added, the start is added as the end of previous chunk:
            points.Add(CADGraphicsConverter.ToCADPoint(last.End));

            pl.Color = helper.Colors.PipeColor;
            // The heavier weight is set in SingleLineWidth mode and reset to the layer weight
            // otherwise.
            if (DrawMode == PipeDrawMode.SingleLineWidth)
                pl.LineWeight = LineWeight.LineWeight050;
            else
                pl.LineWeight = LineWeight.ByLayer;
            // A Polyline3d keeps its vertices as separate database objects, so the transaction is
            // passed along to replace them.
            CADPolylineHelper.ReplacePoints(pl, tr, points.ToArray());
        }

        public void Update(Pipe pipe) {
            switch (DrawMode) {
                case PipeDrawMode.SingleLine:
                case PipeDrawMode.SingleLineWidth:
                    break;
                default:
                    DeleteFromDrawing();
                    return;
            }

            Database db = helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline3d pl = null;

                // On first creation, the placeholder points (0,0,0) and (1,1,1) are replaced by
                // refresh, and the pipe id and network id are saved as xdata.
                if (Polyline3d == ObjectId.Null) {
                    pl = tr.CreateEntity<Polyline3d>(btr: btr, layerName: helper.LayerName);
                    pl.AddPoints(new Point3d(), new Point3d(1, 1, 1));

                    NetworkXData xData = new NetworkXData() { ElementId = PipeId, NetworkId = helper.NetworkId };
                    helper.XData.SaveXData(pl, xData);
                }
                else {
                    pl = tr.GetObjectWrite<Polyline3d>(Polyline3d);
                }

                refresh(pl, pipe, tr);
                // The id is recorded only after refresh has run. If refresh throws, the
                // transaction is disposed without Commit, which rolls back the new polyline, and
                // the id stays null.
                Polyline3d = pl.ObjectId;
                tr.Commit();
            }
        }

        public void RefreshColor() {
            // Does nothing when no polyline is drawn; otherwise only the colour is reapplied.
            if (!IsDrawn) return;
            using (TransactionWrapper tr = helper.Doc.StartTransaction()) {
                Polyline3d p3d = null;

                p3d = tr.GetObjectWrite<Polyline3d>(Polyline3d);

                p3d.Color = helper.Colors.PipeColor;
                tr.Commit();
            }
        }

        /// <summary>
        /// This is the entry point that sets the mode; Update(Pipe) alone reuses the mode stored
        /// here.
        /// </summary>
        public void Update(PipeDrawMode drawMode, Pipe p) {
            DrawMode = drawMode;
            Update(p);
        }
    }
}
