/*
 * Draws one pipe as three 2D polylines: a centreline plus left and right lines offset by the pipe
 * radius, tracked through their ObjectIds. Update(drawMode, pipe) stores the mode and calls
 * Update(pipe). For modes other than the three double-line modes, Update erases the polylines.
 * Otherwise it opens a transaction, either creates the polylines (tagged with network xdata) or
 * opens the existing ones, and hands them to refresh, which rebuilds their vertices from the pipe
 * segments. DeleteFromDrawing and SetExistingEntities clear or replace the tracked ids, and
 * RefreshColor only recolours.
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
using MyUtilities.SimpleBinaryStorage.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout2ds {
    class PipeDouble2d {
        public virtual ObjectId PolylineLeft { get; private set; }
        public virtual ObjectId PolylineRight { get; private set; }
        public virtual ObjectId PolylineMiddle { get; private set; }

        /// <summary>
        /// Only the middle id is checked, because Update assigns all three ids together and
        /// DeleteFromDrawing clears all three together.
        /// </summary>
        public virtual bool IsDrawn => PolylineMiddle != ObjectId.Null;

        LayoutHelper helper { get; }
        int PipeId { get; }
        /// <summary>
        /// Holds the default PipeDrawMode value until Update(PipeDrawMode, Pipe) sets it, and
        /// Update(Pipe) reads it to decide whether to draw or erase.
        /// </summary>
        public PipeDrawMode DrawMode { get; private set; }

        public PipeDouble2d(int pipeId, bool drawLabels, LayoutHelper helper) {
            PipeId = pipeId;
            this.helper = helper;
        }

        /// <summary>
        /// The polylines referenced so far are erased first, then the given ids are adopted as they
        /// are, without checking them.
        /// </summary>
        public void SetExistingEntities(ObjectId polylineLeft, ObjectId polylineRight, ObjectId polylineMiddle) {
            DeleteFromDrawing();
            PolylineLeft = polylineLeft;
            PolylineRight = polylineRight;
            PolylineMiddle = polylineMiddle;
        }

        public void DeleteFromDrawing() {
            if (!IsDrawn) return;
            Database db = helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline plLeft = tr.GetObjectWrite<Polyline>(PolylineLeft, true);
                Polyline plRight = tr.GetObjectWrite<Polyline>(PolylineRight, true);
                Polyline plMiddle = tr.GetObjectWrite<Polyline>(PolylineMiddle, true);
                // The IsErased checks skip polylines that are already erased, so that none is
                // erased twice.
                if (!plLeft.IsErased) plLeft.Erase();
                if (!plRight.IsErased) plRight.Erase();
                if (!plMiddle.IsErased) plMiddle.Erase();
                PolylineLeft = ObjectId.Null;
                PolylineRight = ObjectId.Null;
                PolylineMiddle = ObjectId.Null;
                tr.Commit();
            }
        }

        /// <summary>
        /// Requires at least one segment; with none, last stays null and reading last.End throws.
        /// Each segment adds one vertex at its start carrying its bulge, and a closing vertex at
        /// the last end gets bulge 0. For example, 3 segments give 4 vertices.
        /// </summary>
        void refresh(Polyline plLeft, Polyline plRight, Polyline plMiddle, Pipe p) {
            List<PolylineVertex<Point2d>> vertices = new List<PolylineVertex<Point2d>>();

            PipeSegment last = null;
            foreach (PipeSegment seg in p.Segments) {
                vertices.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(seg.Start).GetAs2d(), seg.Bulge));
                last = seg;
            }

            vertices.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(last.End).GetAs2d(), 0));

            // Only the side lines are coloured here; the middle line gets its colour in
            // RefreshColor.
            plLeft.Color = helper.Colors.PipeColor;
            plRight.Color = helper.Colors.PipeColor;

            // In plain DoubleLine mode the line weight is left unchanged, so it keeps whatever
            // value it had before.
            if (DrawMode == PipeDrawMode.DoubleLineAllWidth || DrawMode == PipeDrawMode.DoubleLineOuterWidth) {
                plLeft.LineWeight = LineWeight.LineWeight050;
                plRight.LineWeight = LineWeight.LineWeight050;
            }

            // The vertex objects are reused below for the left and right lines, so these widths,
            // like the bulges, reach all three polylines.
            if (DrawMode == PipeDrawMode.DoubleLineAllWidth) {
                foreach(var v in vertices) 
                    v.StartWidth = v.EndWidth = p.Diameter;
            }

            // The middle polyline must take the centreline points before the loops below overwrite
            // each vertex's point.
            plMiddle.ReplacePoints(vertices.ToArray());

            // The offsets are computed from this centreline snapshot, one offset point per vertex,
            // since both arrays are indexed with i.
            var pointsMiddle = vertices.Select(x => x.Point).ToArray();
            var pointsLeft = CADCommonHelper.CreateOffsetPoints(pointsMiddle, -p.Radius);
            var pointsRight  = CADCommonHelper.CreateOffsetPoints(pointsMiddle, p.Radius);

            // Only the points are overwritten, so bulge and width stay. The left polyline receives
            // these points before the next loop replaces them with the right offsets.
            for (int i = 0; i < vertices.Count; i++) {
                Point2d pt = pointsLeft[i];
                var v = vertices[i];
                v.Point = pt;
            }

            plLeft.ReplacePoints(vertices.ToArray());

            for (int i = 0; i < vertices.Count; i++) {
                Point2d pt = pointsRight[i];
                var v = vertices[i];
                v.Point = pt;
            }

            plRight.ReplacePoints(vertices.ToArray());
        }

        public void Update(Pipe pipe) {
            // Any mode other than a double-line mode removes the double-line drawing and returns
            // without drawing.
            switch(DrawMode) {
                case PipeDrawMode.DoubleLine:
                case PipeDrawMode.DoubleLineOuterWidth:
                case PipeDrawMode.DoubleLineAllWidth:
                    break;
                default:
                    DeleteFromDrawing();
                    return;
            }

            Database db = helper.Doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction()) {
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord btr = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline plLeft = null;
                Polyline plRight = null;
                Polyline plMiddle = null;

                // On first draw, each polyline gets two placeholder points, (0,0) and (1,1), which
                // refresh replaces. The ids are stored at once, so IsDrawn becomes true. The same
                // NetworkXData, holding the pipe id and network id, is saved on all three
                // polylines.
                if (!IsDrawn) {
                    plLeft = tr.CreateEntity<Polyline>(btr: btr, layerName: helper.LayerName);
                    plRight = tr.CreateEntity<Polyline>(btr: btr, layerName: helper.LayerName);
                    plMiddle = tr.CreateEntity<Polyline>(btr: btr, layerName: helper.LayerName);
                    plLeft.AddPoints(new Point2d(), new Point2d(1, 1));
                    plRight.AddPoints(new Point2d(), new Point2d(1, 1));
                    plMiddle.AddPoints(new Point2d(), new Point2d(1, 1));
                    PolylineLeft = plLeft.ObjectId;
                    PolylineMiddle = plMiddle.ObjectId;
                    PolylineRight = plRight.ObjectId;
                    NetworkXData xData = new NetworkXData() { ElementId = PipeId, NetworkId = helper.NetworkId };
                    helper.XData.SaveXData(plLeft, xData);
                    helper.XData.SaveXData(plRight, xData);
                    helper.XData.SaveXData(plMiddle, xData);
                }
                else {
                    plLeft = tr.GetObjectWrite<Polyline>(PolylineLeft);
                    plRight = tr.GetObjectWrite<Polyline>(PolylineRight);
                    plMiddle = tr.GetObjectWrite<Polyline>(PolylineMiddle);
                }

                refresh(plLeft, plRight, plMiddle, pipe);
                tr.Commit();
            }
        }

        /// <summary>
        /// Unlike refresh, this also colours the middle polyline.
        /// </summary>
        public void RefreshColor() {
            if (!IsDrawn) return;
            using (TransactionWrapper tr = helper.Doc.StartTransaction()) {
                Polyline plLeft = null;
                Polyline plRight = null;
                Polyline plMiddle = null;
                plLeft = tr.GetObjectWrite<Polyline>(PolylineLeft);
                plRight = tr.GetObjectWrite<Polyline>(PolylineRight);
                plMiddle = tr.GetObjectWrite<Polyline>(PolylineMiddle);
                plLeft.Color = helper.Colors.PipeColor;
                plRight.Color = helper.Colors.PipeColor;
                plMiddle.Color = helper.Colors.PipeColor;
                tr.Commit();
            }
        }

        public void Update(PipeDrawMode drawMode, Pipe p) {
            DrawMode = drawMode;
            Update(p);
        }
    }
}
