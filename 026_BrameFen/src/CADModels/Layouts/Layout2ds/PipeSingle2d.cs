/*
 * Draws one pipe as a single 2D polyline and keeps the polyline's ObjectId between calls. Update
 * draws only in the SingleLine and SingleLineWidth modes and erases the polyline in any other
 * mode. It creates a new polyline tagged with XData or reopens the existing one, then rebuilds its
 * vertices, color and line weight from the pipe's segments. DrawMode starts as None, so nothing is
 * drawn until Update(drawMode, p) sets a line mode.
 */
using System.Collections.Generic;
using CadPlugin.Common;
using BrameFen.CADModels.Layouts.Entities;
using CadPlugin.RenlaTro.SewageElements;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;



namespace BrameFen.CADModels.Layouts.Layout2ds
{
    internal class PipeSingle2d
    {
        private bool DrawLabels { get; set; }

        public virtual ObjectId Polyline { get; private set; }
        public virtual bool IsDrawn
        {
            // A null Polyline id means nothing is drawn, and DeleteFromDrawing and RefreshColor
            // return early in that state.
            get { return this.Polyline != ObjectId.Null; }
        }
        private LayoutHelper helper { get; }
        private int PipeId { get; }
        private PipeDrawMode DrawMode { get; set; } = PipeDrawMode.None;

        public PipeSingle2d(int pipeId, bool drawLabels, LayoutHelper helper)
        {
            this.DrawLabels = drawLabels;
            this.PipeId = pipeId;
            this.helper = helper;
        }
        public void FromExistingEntities(ObjectId polylineId)
        {
            // Erases the polyline drawn so far before taking over the given id.
            this.DeleteFromDrawing();
            this.Polyline = polylineId;
        }
        public void DeleteFromDrawing()
        {
            if (!this.IsDrawn) return;
            this.helper.Doc.Erase(Polyline);
            this.Polyline = ObjectId.Null;
        }

        private void refresh(Polyline pl, Pipe p)
        {
            // Each segment contributes its start point and bulge, and one extra vertex with bulge
            // 0 closes the run at the last segment's end. For example, three segments give four
            // vertices. The pipe must have at least one segment, because lastSegment.End is read
            // after the loop.
            var vs = new List<PolylineVertex<Point2d>>();
            PipeSegment lastSegment = null;
            foreach (var s in p.Segments)
            {
                vs.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(s.Start).GetAs2d(), s.Bulge));
                lastSegment = s;
            }
            vs.Add(new PolylineVertex<Point2d>(CADGraphicsConverter.ToCADPoint(lastSegment.End).GetAs2d(), 0));
            pl.Color = this.helper.GetColor(p);
            // Only SingleLineWidth gets the fixed 0.50 line weight; SingleLine uses the default
            // weight.
            if (this.DrawMode == PipeDrawMode.SingleLineWidth)
                pl.LineWeight = LineWeight.LineWeight050;
            else
                pl.LineWeight = LineWeight.ByLineWeightDefault;

            pl.ReplacePoints(vs.ToArray());
        }

        public void Update(Pipe pipe)
        {
            // Any mode other than the two single-line modes removes the drawn polyline and stops,
            // without opening a transaction.
            switch (this.DrawMode)
            {
                case PipeDrawMode.SingleLine:
                case PipeDrawMode.SingleLineWidth:
                    break;
                default:
                    this.DeleteFromDrawing();
                    return;
            }
            using (var tw = helper.Doc.StartTransaction())
            {
                Polyline pl = null;
                if (this.Polyline == ObjectId.Null)
                {
                    // The new polyline is given two initial vertices before refresh replaces all
                    // of its points.
                    pl = tw.CreateEntity<Polyline>(helper.LayerName);
                    pl.AddPoints(new Point2d[] { new Point2d(), new Point2d(1, 1) });

                    // Tags the new polyline with the network id and this pipe id through the
                    // helper's XData store.
                    var entityData = new NetworkEntityData(this.helper.NetworkId, this.PipeId);
                    this.helper.XData.SaveData(tw, pl, entityData);
                }
                else
                {
                    pl = tw.GetObjectWrite<Polyline>(this.Polyline);
                }
                refresh(pl, pipe);
                // Stores the id so that later calls reopen this polyline instead of creating
                // another.
                this.Polyline = pl.ObjectId;
                tw.Commit();
            }
        }
        public void RefreshColor(Pipe pipe)
        {
            if (!IsDrawn) return;
            using (var tw = helper.Doc.StartTransaction())
            {
                Polyline pl = null;
                pl = tw.GetObjectWrite<Polyline>(this.Polyline);
                pl.Color = this.helper.GetColor(pipe);
                tw.Commit();
            }
        }

        /// <summary>
        /// Stores the mode first, because the single-argument Update decides whether to draw from
        /// this.DrawMode.
        /// </summary>
        public void Update(PipeDrawMode drawMode, Pipe p)
        {
            this.DrawMode = drawMode;
            this.Update(p);
        }
    }
}
