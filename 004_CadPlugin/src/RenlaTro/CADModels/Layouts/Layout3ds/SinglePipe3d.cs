/*
 * Draws a pipe as one 3D polyline through each segment's start point and the end of the last
 * segment, keeping only that polyline's object id. Update creates the polyline and tags it with
 * the pipe's XData when none is drawn, or reopens it otherwise, and then refresh replaces its
 * vertices and sets its colour and line weight in the same transaction. Each vertex is handed to
 * ReplacePoints with its segment's bulge, unlike DoublePipe3d, which expands bulges into points.
 */
using System.Collections.Generic;
using System.Linq;
using SewageKSopt;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using CadPlugin.RenlaTro.CADModels;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds
{
    class SinglePipe3d
    {
        LayoutHelper helper { get; set; }

        int PipeId { get; set; }
        /// <summary>
        /// Holds ObjectId.Null while nothing is drawn; IsDrawn and every drawing method rely on
        /// this.
        /// </summary>
        public ObjectId Polyline3d { get; private set; } = ObjectId.Null;

        public SinglePipe3d(int pipeId, LayoutHelper helper)
        {
            this.PipeId = pipeId;
            this.helper = helper;
        }

        /// <summary>
        /// Tells if the single line pipe is drawn in the drawing.
        /// </summary>
        public bool IsDrawn { get { return Polyline3d != ObjectId.Null; } }

        /// <summary>
        /// Erases the polyline this object drew earlier, then adopts the given id without checking
        /// it.
        /// </summary>
        public void SetExisting(ObjectId pl3dex)
        {
            DeleteFromDrawing();
            Polyline3d = pl3dex;
        }


        /// <summary>
        /// The id is cleared before the commit, so the next Update creates a new polyline.
        /// </summary>
        public void DeleteFromDrawing()
        {
            if (!IsDrawn) return; // nothing to delete, if it's not drawn!

            var doc = helper.Doc;
            var db = doc.Database;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var space = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                tr.GetObjectWrite<Polyline3d>(Polyline3d).Erase();

                // reset values.
                Polyline3d = ObjectId.Null;
                tr.Commit();
            }
        }

        #region refresh

        /// <summary>
        /// Segments A→B and B→C give the vertices A, B and C, where C has bulge 0; a pipe with no
        /// segments gives an empty vertex array.
        /// </summary>
        private void refresh(Polyline3d pl, Pipe p, Transaction tr)
        {
            var points = new List<Common.PolylineVertex<Point3d>>();
            // Add all points
            Point3d? endPoint = null;
            foreach (var s in p.Segments)
            {
                // Segment starts are added, and the end point of the last segment closes the polyline.
                points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(s.Start), s.Bulge));
                endPoint = CADGraphicsConverter.ToCADPoint(s.End);
            }
            if (endPoint.HasValue)
                points.Add(new PolylineVertex<Point3d>(endPoint.Value, 0));

            // set color and width
            pl.Color = this.helper.Colors.PipeColor;
            // Unlike the double-line side lines, the single line always uses the layer's line
            // weight, whatever the draw mode.
            pl.LineWeight = LineWeight.ByLayer;

            // and write the points.
            CADPolylineHelper.ReplacePoints(pl, tr, points.ToArray());
        }

        public void Update(Pipe pipe)
        {
            var doc = helper.Doc;
            var db = doc.Database;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var space = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                Polyline3d pl3d = null;
                // A new polyline gets two placeholder vertices, which refresh then replaces with
                // the pipe's points.
                if (!IsDrawn)
                {
                    pl3d = tr.CreateEntity<Polyline3d>(space, helper.LayerName);
                    var transData = new TransactionData(doc, tr);
                    // they have to have atleast to z coordinate ranges. So initialize it with 2 arbitrat points.
                    pl3d.AddPoints(new Point3d[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1) });

                    // set teh XData
                    var data = new NetworkXData();
                    data.ElementId = PipeId;
                    data.NetworkId = helper.NetworkId;
                    helper.XData.SaveXData(pl3d, data);

                    // The id is stored before refresh runs, so IsDrawn is already true within this
                    // transaction.
                    Polyline3d = pl3d.ObjectId;
                }
                else
                {

                    pl3d = tr.GetObjectWrite<Polyline3d>(Polyline3d);
                }

                this.refresh(pl3d, pipe, tr);
                tr.Commit();
            }
        }

        #endregion

        /// <summary>
        /// Changes only the colour, to the helper's current pipe colour, and returns early when
        /// nothing is drawn.
        /// </summary>
        public void RefreshColor()
        {
            if (!IsDrawn) return;
            var doc = helper.Doc;
            using (var tr = doc.StartTransaction())
            {

                var pl3d = tr.GetObjectWrite<Polyline3d>(Polyline3d);
                pl3d.Color = this.helper.Colors.PipeColor;

                tr.Commit();
            }

        }
    }
}
