using MyUtilities.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autodesk.AutoCAD.Geometry;
using Color = Autodesk.AutoCAD.Colors.Color;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;

namespace Autotrack.Models.Drawing.NonVehicleDrawers
{
    /* Calculation
     * 1) find very first point (left/right)
     * 2) iterate from one to next
     * 3) when the iterated point is behind vehicle normal, stop - save this outline part.
     * Repeat until all iterated points are behind vehicle normal
     * 
     * 
     */

    [Obsolete]
    partial class OutlineCalculatorTEMP : NonVehicleDrawer
    {
        /* 0) Vehicle geometry changed - clear last outline polyline points
         * 1) Buffer 1: draw outline polyline from last 2 outline points (left/right must be calculated separately)
         * 2) Buffer 1: clear buffer 1.
         * 3) Current Calculation: draw outline polyline from first 2 checked points
         * 4) Current Calculation: Iterate, start next line buffer
         * 4.1) Buffer 2 Draw outline polyline from first point (dump of solution from step 4)
         * 5) Buffer 2: clear buffer 2
         */

        IPositionSource frontRight;
        /// <summary>
        /// Rear outline point on the right side, taken from the last geometry point.
        /// </summary>
        IPositionSource rearRight;
        /// <summary>
        /// Point projected from the front point toward the rear, FrontLength + AckermannWheelbase
        /// along the outline direction.
        /// </summary>
        IPositionSource rearAxleRight;

        IPositionSource frontLeft;
        IPositionSource rearLeft;
        IPositionSource rearAxleLeft;

        Color red = Color.FromColor(System.Drawing.Color.Red);
        Color blue = Color.FromColor(System.Drawing.Color.Purple);
        Color purple = Color.FromColor(System.Drawing.Color.Blue);


        /// <summary>
        /// Each side uses the first and last outline points plus one point between them along the
        /// same direction.
        /// </summary>
        public OutlineCalculatorTEMP(Vehicle vehicle) : base(vehicle)
        {
            var rightPointsAll = vehicle.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Right);
            // The point lists must be non-empty; First and Last throw on an empty sequence.
            var rp1 = rightPointsAll.First().ToCADPoint();
            var rp2 = rightPointsAll.Last().ToCADPoint();
            var perpVec = rp1.GetVectorTo(rp2);
            // Normalised so the projection length below is in drawing units. If the first and last
            // points coincide, there is no direction.
            perpVec = perpVec.GetNormal();
            // For example, with FrontLength 1 and AckermannWheelbase 4, rp3 lies 5 units from rp1
            // toward rp2.
            var rp3 = rp1.Add(perpVec.MultiplyBy(vehicle.Dimensions.FrontLength + vehicle.Dimensions.AckermannWheelbase));

            frontRight = new CustomPositionSource(rp1.GetAsVector());
            rearRight = new CustomPositionSource(rp2.GetAsVector());
            rearAxleRight = new CustomPositionSource(rp3.GetAsVector());


            var leftPointsAll = vehicle.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Left);
            var lp1 = leftPointsAll.First().ToCADPoint();
            var lp2 = leftPointsAll.Last().ToCADPoint();

            perpVec = lp1.GetVectorTo(lp2);
            perpVec = perpVec.GetNormal();
            var lp3 = lp1.Add(perpVec.MultiplyBy(vehicle.Dimensions.FrontLength + vehicle.Dimensions.AckermannWheelbase));

            frontLeft = new CustomPositionSource(lp1.GetAsVector());
            rearLeft = new CustomPositionSource(lp2.GetAsVector());
            rearAxleLeft = new CustomPositionSource(lp3.GetAsVector());

        }

        public override void Delete(Document doc) { }
        public override void Dispose() { }


        public override void Draw(TransactionWrapper tw)
        {
            // Positions are recomputed from the current vehicle pose on every draw.
            var p1 = frontRight.GetPosition(Vehicle);
            var p2 = rearRight.GetPosition(Vehicle);
            var p3 = rearAxleRight.GetPosition(Vehicle);

            var line = tw.CreateEntity<Polyline>();
            line.Color = red;
            
            // The order front, projected, rear draws the polyline through the intermediate point.
            line.AddPoints(p1, p3, p2);


            p1 = frontLeft.GetPosition(Vehicle);
            p2 = rearLeft.GetPosition(Vehicle);
            p3 = rearAxleLeft.GetPosition(Vehicle);


            line = tw.CreateEntity<Polyline>();
            line.Color = blue;

            line.AddPoints(p1, p3, p2);

            // Only the left side is passed on, ordered rear then front.
            checkLeftOutline(tw, new[] { p2, p1 });
        }

        /// <summary>
        /// True if consecutive points are closer than 0.00001. Lists with fewer than two points
        /// return false.
        /// </summary>
        bool checkForDoubles(List<Point2d> pts)
        {
            for (int i = 1; i < pts.Count; i++)
            {
                var dist = pts[i - 1].GetVectorTo(pts[i]).Length;
                if (dist < 0.00001) return true;
            }
            return false;
        }

        /// <summary>
        /// Left-side working state between draws.
        /// </summary>
        List<Point2d> leftPoints = new List<Point2d>();
        List<Point2d> lastLeftPoints = new List<Point2d>();
        ObjectId leftPath = ObjectId.Null;
        ObjectId leftTestPolyline = ObjectId.Null;
        PolylineCurve2d lastLeftPolyline = null;

        /* Algorithm
         * 1) Find first vehicle points
         *  - Calculate vehicle outline
         *  - Do not consider rear wheel path perpendicular line
         * 2) Vehicle's most rear point
         * - Find all path points which are behind
         * 
         * 
         * 
         * 
         */

        public override IEnumerable<ObjectId> GetObjectIds()
        {
            yield break;
        }
    }

}
