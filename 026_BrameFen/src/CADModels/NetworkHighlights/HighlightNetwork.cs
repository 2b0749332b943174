/*
 * Temporarily marks one sewage network in the drawing and zooms to it. Highlight clears earlier
 * marks and loads the network if needed. It then measures a bounding box from the main path pipes
 * and shafts, draws a red polyline through the shaft centres and a black closed rectangle around
 * the box, tags both with the network id, and zooms to the box. The ids of the drawn entities are
 * kept so EraseCurrent can remove them. The view returned by the first zoom is kept so Dispose can
 * restore it before erasing.
 */
using CadPlugin;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.Common;
using System.Windows;
using MyUtilities.Geometry;
using CadPlugin.RenlaTro.SewageElements;
using System.Drawing;
using Autodesk.AutoCAD.Colors;

using CadColor = Autodesk.AutoCAD.Colors.Color;
using CadPoint3d = Autodesk.AutoCAD.Geometry.Point3d;
using CadPoint3D = Autodesk.AutoCAD.Geometry.Point3d;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

using CadPlugin.Common;

namespace BrameFen.CADModels.NetworkHighlights {

    public class HighlightNetwork : IDisposable {
        private DwgDataManager mgr { get; }
        private List<ObjectId> pipes { get; } = new List<ObjectId>();
        private List<ObjectId> shafts { get; } = new List<ObjectId>();
        private ObjectId rectId = ObjectId.Null;
        private CadColor rectColor = CadColor.FromColor(System.Drawing.Color.Black);
        private CadColor pathColor = CadColor.FromColor(System.Drawing.Color.Red);
        private ViewTableRecord initialView;

        public HighlightNetwork(DwgDataManager dMgr) {
            this.mgr = dMgr;
        }

        /// <summary>
        /// Runs a full Highlight, which leaves the view zoomed, then removes the drawn marks at
        /// once.
        /// </summary>
        public void ZoomExtents(int networkId) {
            Highlight(networkId);
            EraseCurrent();
        }

        public void Highlight(int networkId) {
            EraseCurrent();

            // If the network fails to load, nothing is drawn, since the earlier marks were already
            // erased.
            if (!mgr.HasNetworkBeenLoaded(networkId)) {
                try {
                    mgr.LoadNetwork(networkId);
                } catch {
                    return;
                }
            }

            double minX = 0, maxX, minY, maxY;
            minX = maxY = minY = maxX = 0;

            // isFirst turns true at the first pipe or shaft, and that element seeds all four
            // bounds; before that they stay 0.
            var isFirst = false;

            var network = mgr.GetNetwork(networkId);

            var minMaxPoints = new List<Point2d>();

            try {
                foreach (Pipe p in network.GetMainPathPipes()) {
                    if (!isFirst) {
                        isFirst = true;
                        minX = maxX = p.Start.X;
                        minY = maxY = p.Start.Y;
                    }
                    // Both pipe endpoints widen the box: a pipe from (2,8) to (5,1) on seeded
                    // bounds gives X from 2 to 5 and Y from 1 to 8.
                    MinOfTwoTest(p.Start.X, p.End.X, ref minX);
                    MaxOfTwoTest(p.Start.X, p.End.X, ref maxX);
                    MinOfTwoTest(p.Start.Y, p.End.Y, ref minY);
                    MaxOfTwoTest(p.Start.Y, p.End.Y, ref maxY);
                }
                foreach (Shaft s in network.GetMainPathShafts()) {
                    if (!isFirst) {
                        isFirst = true;
                        minX = maxX = s.CenterSMP.X;
                        minY = maxY = s.CenterSMP.Y;
                    }
                    // Shafts widen the X bounds by half their diameter on each side; their centres
                    // are also collected for the path polyline.
                    MinTest(s.CenterSMP.X - s.Diameter / 2, ref minX);
                    MaxTest(s.CenterSMP.X + s.Diameter / 2, ref maxX);
                    minMaxPoints.Add(CADGraphicsConverter.ToCADPoint(s.CenterSMP.GetAs2d()));
                }
            } catch { }

            // Every entity drawn below is tagged with this data through EntityDataManager, with -1
            // as the second argument.
            NetworkEntityData nData = new NetworkEntityData(networkId, -1);
            EntityDataManager edMgr = DI.Get<EntityDataManager>();

            // A path polyline needs at least two shaft centres.
            if(minMaxPoints.Count > 1) {
                using (var tr = mgr.CurrentDocument.StartTransaction()) {
                    Polyline poly = tr.CreateEntity<Polyline>();
                    poly.Color = pathColor;
                    poly.LineWeight = LineWeight.LineWeight040;
                    

                    poly.AddPoints(minMaxPoints.Select(x => new PolylineVertex<Point2d>(x, 0.1, 0.1)));
                    // The path polyline id goes into the shafts list so EraseCurrent removes it.
                    this.shafts.Add(poly.Id);
                    edMgr.SaveData(tr, poly, nData);
                    tr.Commit();
                }
            }

            // The rectangle and the zoom are skipped when the box spans 1 unit or less in both X
            // and Y.
            if (Math.Abs(maxX - minX) > 1 || Math.Abs(maxY - minY) > 1) {
                double width = maxX - minX, height = maxY - minY;
                using (var tr = mgr.CurrentDocument.StartTransaction()) {
                    Polyline poly = tr.CreateEntity<Polyline>();
                    poly.Closed = true;
                    poly.AddPoints(new Point2d(minX, minY), new Point2d(maxX, minY), new Point2d(maxX, maxY), new Point2d(minX, maxY));
                    poly.LineWeight = LineWeight.LineWeight030;
                    poly.Color = rectColor;
                    rectId = poly.Id;
                    edMgr.SaveData(tr, poly, nData);
                    tr.Commit();
                }

                // The zoom window is 20% larger than the box in each direction, so a 10 by 5 box
                // is viewed as 12 by 6.
                width *= 1.2;
                height *= 1.2;
                var tempView = CADZoomHelper.ZoomTo(
                    mgr.CurrentDocument.Editor,
                    new MyUtilities.Geometry.Point3d(minX + width / 2, minY + height / 2, 0),
                    width,
                    height);

                // Only the view from the first zoom is kept, so later highlights do not replace
                // what Dispose restores.
                if (this.initialView == null)
                    this.initialView = tempView;
            }
        }

        /// <summary>
        /// Erases all tracked entities in one transaction, then clears the tracking so a second
        /// call erases nothing.
        /// </summary>
        public void EraseCurrent() {
            using (var tr = mgr.CurrentDocument.StartTransaction()) {
                foreach (var id in pipes)
                    tr.GetObjectWrite<Entity>(id).Erase();
                foreach (var id in shafts)
                    tr.GetObjectWrite<Entity>(id).Erase();

                if (!rectId.IsNull)
                    tr.GetObjectWrite<Entity>(rectId).Erase();
                tr.Commit();
            }
            pipes.Clear();
            shafts.Clear();
            rectId = ObjectId.Null;
        }

        /// <summary>
        /// Restores the remembered view first, then removes the marks.
        /// </summary>
        public void Dispose() {
            if (this.initialView != null)
                CADZoomHelper.SetView(mgr.CurrentDocument.Editor, initialView);
            EraseCurrent();
        }
        internal static void MinTest(double v, ref double currentMin) {
            if (v < currentMin)
                currentMin = v;
        }
        internal static void MaxTest(double v, ref double currentMax) {
            if (v > currentMax)
                currentMax = v;
        }

        /// <summary>
        /// Lowers currentMin to the smaller of the two values only when that is below it: 3 and 7
        /// against 5 gives 3.
        /// </summary>
        internal static void MinOfTwoTest(double v1, double v2, ref double currentMin) {
            var min = Math.Min(v1, v2);
            if (min < currentMin)
                currentMin = min;
        }

        internal static void MaxOfTwoTest(double v1, double v2, ref double currentMax) {
            var max = Math.Max(v1, v2);
            if (max > currentMax)
                currentMax = max;
        }
    }
}
