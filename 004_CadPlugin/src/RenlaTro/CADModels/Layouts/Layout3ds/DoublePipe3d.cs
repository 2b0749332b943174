/*
 * Draws a pipe as three 3D polylines in model space: a middle line through the pipe's segments,
 * with bulged segments expanded into interpolated points, and a left and a right line offset from
 * it by the pipe radius. The only state kept is the three object ids, and DeleteFromDrawing,
 * RefreshColor and Update all reopen the polylines by those ids. Update either creates the three
 * polylines and tags them with the pipe's XData, or reopens the existing ones, and then refresh
 * rewrites their geometry in the same transaction. Update(drawMode, pipe) stores the mode first,
 * so refresh picks line weights for the new mode.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using SewageKSopt;
using CadPlugin.RenlaTro.CADModels;
using CadPlugin.Common;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.RenlaTro.CADModels.Layouts.Entities;

namespace CadPlugin.RenlaTro.CADModels.Layouts.Layout3ds
{
    class DoublePipe3d
    {
        public ObjectId Polyline3dLeft { get; private set; }
        public ObjectId Polyline3dRight { get; private set; }
        public ObjectId Polyline3dMiddle { get; private set; }

        /// <summary>
        /// Only the middle id is checked, so the three ids are treated as a set that is filled and
        /// cleared together.
        /// </summary>
        public bool IsDrawn
        {
            get
            {
                return Polyline3dMiddle != ObjectId.Null;
            }
        }

        LayoutHelper helper { get; set; }
        int PipeId { get; set; }

        public PipeDrawMode DrawMode { get; private set; }

        public DoublePipe3d(int pipeId, LayoutHelper helper)
        {
            this.PipeId = pipeId;
            this.helper = helper;
        }

        /// <summary>
        /// Whatever this object drew before is erased first, so adopting entities that already
        /// exist in the drawing never leaves the old trio behind; the given ids are stored as they
        /// are and not checked.
        /// </summary>
        public void SetExistingEntities(ObjectId polyline3dLeft, ObjectId polyline3dRight, ObjectId polyline3dMiddle)
        {
            DeleteFromDrawing();

            Polyline3dLeft = polyline3dLeft;
            Polyline3dRight = polyline3dRight;
            Polyline3dMiddle = polyline3dMiddle;
        }

        /// <summary>
        /// All three polylines are erased in one transaction, and the ids are reset before the
        /// commit, so IsDrawn turns false and the next Update creates a fresh trio.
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

                var poly1 = tr.GetObjectWrite<Polyline3d>(Polyline3dLeft);
                var poly2 = tr.GetObjectWrite<Polyline3d>(Polyline3dRight);
                var poly3 = tr.GetObjectWrite<Polyline3d>(Polyline3dMiddle);
                poly1.Erase();
                poly2.Erase();
                poly3.Erase();

                // reset values.
                Polyline3dLeft = ObjectId.Null;
                Polyline3dRight = ObjectId.Null;
                Polyline3dMiddle = ObjectId.Null;

                tr.Commit();
            }
        }
        #region Refreshing

        /// <summary>
        /// Builds one vertex per segment start plus the end of the last segment, sets colour and
        /// line weight on the side lines, then writes the expanded middle points and the two offset
        /// lines through the given transaction, which the caller commits.
        /// </summary>
        private void refresh(Polyline3d plLeft, Polyline3d plRight, Polyline3d plMiddle, Pipe p, Transaction tr)
        {
            var points = new List<Common.PolylineVertex<Point3d>>();
            PipeSegment lastSegment = null;
            // Add all points
            foreach (var s in p.Segments)
            {
                points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(s.Start), s.Bulge));
                lastSegment = s;
            }
            // the last point has no bulge.
            points.Add(new PolylineVertex<Point3d>(CADGraphicsConverter.ToCADPoint(lastSegment.End), 0));

            // Only the side lines are coloured here; RefreshColor also colours the middle line.
            plLeft.Color = helper.Colors.PipeColor;
            plRight.Color = helper.Colors.PipeColor;

            // Both double-line modes give the side lines a 0.50 weight; any other mode,
            // SingleLineOnly included, leaves them at the layer's weight.
            if (DrawMode == PipeDrawMode.DoubleLineAllWidth || DrawMode == PipeDrawMode.DoubleLineOuterWidth)
            {
                plLeft.LineWeight = LineWeight.LineWeight050;
                plRight.LineWeight = LineWeight.LineWeight050;
            }
            else
            {
                plLeft.LineWeight = LineWeight.ByLayer;
                plRight.LineWeight = LineWeight.ByLayer;
            }

            foreach (var v in points)
                v.StartWidth = v.EndWidth = (DrawMode == PipeDrawMode.DoubleLineAllWidth) ? p.Diameter : 0;

            List<Point3d> innerPoints = new List<Point3d>();

            // Copy to converted inner list. There the parabolic shapes (bulges) are converted into arc-approximated parts.
            for (int i = 0; i < points.Count - 1; i++)
            {

                var thisPoint = points[i];
                var nextPoint = points[i + 1];
                // A bulge within 0.0001 of zero counts as a straight segment.
                if (!System.DoubleHelper.AreEqual(0, thisPoint.Bulge, 0.0001))
                {
                    // there is a bulge, so convert it to pseudo arc points
                    var pointsArray = CADPolylineHelper.Interpolate(thisPoint.Point.GetAs2d(), nextPoint.Point.GetAs2d(), thisPoint.Bulge, thisPoint.Point.Z, nextPoint.Point.Z, 0.1);

                    innerPoints.AddRange(pointsArray);
                }
                else
                {
                    // no bulge, just add the two points.
                    innerPoints.Add(thisPoint.Point);
                    innerPoints.Add(nextPoint.Point);
                }
                // remove the last point for all but the last point, since it is duplicated on the next iteration.
                if (i < points.Count - 2)
                    innerPoints.RemoveAt(innerPoints.Count - 1);
            }

            // The middle polyline gets the expanded points, which replace the two placeholder
            // vertices set when it was created.
            CADPolylineHelper.ReplacePoints(plMiddle, tr, innerPoints.ToArray());

            var innerPolyPlMiddle = innerPoints.ToList(); // this is a copy, so making changes to it will not change the original list.
            // create the varying radi vector on points. left and right respectively.
            var pointsRadiusLeft = CADCommonHelper.CreateOffsetPoints(innerPolyPlMiddle, -p.Radius);
            var pointsRadiusRight = CADCommonHelper.CreateOffsetPoints(innerPolyPlMiddle, p.Radius);

            // replace all points in the polyline
            CADPolylineHelper.ReplacePoints(plLeft, tr, pointsRadiusLeft.ToArray());
            for (int i = 0; i < pointsRadiusRight.Count; i++)
                CADPolylineHelper.ReplacePoints(plRight, tr, pointsRadiusRight.ToArray());
        }

        /// <summary>
        /// Draws or redraws the trio for the current DrawMode inside one transaction.
        /// </summary>
        public void Update(Pipe pipe)
        {
            // check if it is double line or not.
            switch (DrawMode)
            {
                case PipeDrawMode.SingleLineOnly:
                case PipeDrawMode.DoubleLineOuterWidth:
                case PipeDrawMode.DoubleLineAllWidth:
                    break;
                // Any mode outside the three listed ones erases the trio and returns without
                // opening a transaction.
                default:
                    this.DeleteFromDrawing();
                    return;
            }

            var doc = helper.Doc;
            var db = doc.Database;

            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                var space = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Polyline3d plLeft = null, plRight = null, plMiddle = null;

                #region Set Up the polylines
                // New polylines go on the helper's layer in model space, and their ids are stored
                // right away, so IsDrawn is true from here on.
                if (!IsDrawn)
                {
                    plLeft = tr.CreateEntity<Polyline3d>(space, helper.LayerName);
                    plRight = tr.CreateEntity<Polyline3d>(space, helper.LayerName);
                    plMiddle = tr.CreateEntity<Polyline3d>(space, helper.LayerName);
                    var transData = new TransactionData(doc, tr);
                    // they have to have atleast to z coordinate ranges. So initialize it with 2 arbitrat points.
                    plLeft.AddPoints(new Point3d[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1) });
                    plRight.AddPoints(new Point3d[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1) });
                    plMiddle.AddPoints(new Point3d[] { new Point3d(0, 0, 0), new Point3d(1, 1, 1) });

                    // set teh XData
                    var data = new NetworkXData();
                    // Every polyline carries the same element id and network id, which GetEntities
                    // callers and XData readers can use to map a drawing entity back to this pipe.
                    data.ElementId = PipeId;
                    data.NetworkId = helper.NetworkId;
                    helper.XData.SaveXData(plLeft, data);
                    helper.XData.SaveXData(plRight, data);
                    helper.XData.SaveXData(plMiddle, data);

                    this.Polyline3dLeft = plLeft.ObjectId;
                    this.Polyline3dMiddle = plMiddle.ObjectId;
                    this.Polyline3dRight = plRight.ObjectId;
                }
                else
                {
                    plLeft = tr.GetObjectWrite<Polyline3d>(Polyline3dLeft);
                    plRight = tr.GetObjectWrite<Polyline3d>(Polyline3dRight);
                    plMiddle = tr.GetObjectWrite<Polyline3d>(Polyline3dMiddle);
                }
                #endregion

                // Geometry is written before the commit, so a failure in refresh leaves the
                // transaction uncommitted.
                this.refresh(plLeft, plRight, plMiddle, pipe, tr);
                tr.Commit();
            }
        }

        /// <summary>
        /// Recolours all three polylines, the middle one included, with the helper's current pipe
        /// colour; nothing happens when the trio is not drawn.
        /// </summary>
        public void RefreshColor()
        {
            if (!this.IsDrawn) return;

            var doc = helper.Doc;
            using (var tr = doc.StartTransaction())
            {
                Polyline3d plLeft = null, plRight = null, plMiddle = null;
                plLeft = tr.GetObjectWrite<Polyline3d>(Polyline3dLeft);
                plRight = tr.GetObjectWrite<Polyline3d>(Polyline3dRight);
                plMiddle = tr.GetObjectWrite<Polyline3d>(Polyline3dMiddle);

                plLeft.Color = helper.Colors.PipeColor;
                plRight.Color = helper.Colors.PipeColor;
                plMiddle.Color = helper.Colors.PipeColor;

                tr.Commit();
            }
        }

        #endregion

        /// <summary>
        /// The mode is stored before drawing because refresh and the switch in Update(pipe) both
        /// read DrawMode.
        /// </summary>
        public void Update(PipeDrawMode drawMode, Pipe p)
        {
            this.DrawMode = drawMode;
            this.Update(p);
        }
    }
}
