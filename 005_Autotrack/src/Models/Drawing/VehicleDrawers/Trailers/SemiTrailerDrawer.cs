/*
 * Draws a semi-trailer as the Trailer chassis plus a closed connection shape, and aligns the two
 * together on each Draw. The connection is built once, while connectionId is still null. After
 * that, Draw updates the attach point, aligns the chassis and the connection, and draws the wheels
 * last.
 */
using Autotrack.Models.VehicleBuilders;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autotrack.Models.Drawing.VehicleDrawers.Trailers {

    public class SemiTrailerDrawer : Trailer {

        private ObjectId connectionId;

        public SemiTrailerDrawer(Vehicle vehicle, bool drawRearAttachPoint = false) : base(vehicle, drawRearAttachPoint) { }

        private void Initialize(TransactionWrapper tw) {

            InitializeChasis(tw);

            var leftSidePoints = this.Vehicle.Geometry.GetPoints(Side.Left);
            var rightSidePoints = this.Vehicle.Geometry.GetPoints(Side.Right);
            var polyline = tw.CreateEntity<Polyline>(getSettings().Layers.Vehicle);

            var points = new List<Autodesk.AutoCAD.Geometry.Point2d>();

            // Points are added only for a front length below -0.01. Otherwise the polyline stays
            // empty, but its id is still kept, so Initialize does not run again.
            if (this.Vehicle.Dimensions.FrontLength < -0.01) {
                // Example: a FrontLength of -1.5 gives a length of 0.5. The shape runs from the
                // first right point up 0.5 in Y, narrows to x = ±0.03, reaches y = 0 and returns
                // to the first left point. Both sides use the right point's Y.
                var length = -this.Vehicle.Dimensions.FrontLength / 3;
                var x = 0.03;

                points.Add(rightSidePoints.First().ToCADPoint());
                points.Add(new Autodesk.AutoCAD.Geometry.Point2d(x, rightSidePoints.First().Y + length));
                points.Add(new Autodesk.AutoCAD.Geometry.Point2d(x, 0));
                points.Add(new Autodesk.AutoCAD.Geometry.Point2d(-x, 0));
                points.Add(new Autodesk.AutoCAD.Geometry.Point2d(-x, rightSidePoints.First().Y + length));
                points.Add(leftSidePoints.First().ToCADPoint());
            }

            polyline.Closed = true;
            polyline.AddPoints(points);

            this.connectionId = polyline.ObjectId;
        }

        public override void Draw(TransactionWrapper tw) {

            if (this.connectionId.IsNull) Initialize(tw);

            drawOrUpdateAttach(tw);
            AlignToNewPosition(tw, this.chasisId, connectionId);
            DrawWheels(tw);
        }

        public override IEnumerable<ObjectId> GetObjectIds() {
            // Filters out null ids, so the connection is listed only once it exists.
            var ids = base.GetObjectIds().Concat([connectionId]);

            return ids.Where(x => !x.IsNull).ToList();
        }

        public override void Delete(Document doc) {
            // The connection is erased before the Trailer parts.
            doc.Erase([connectionId]);
            connectionId = ObjectId.Null;

            base.Delete(doc);
        }

        public override void Dispose() {
            base.Dispose();
        }

    }
}
