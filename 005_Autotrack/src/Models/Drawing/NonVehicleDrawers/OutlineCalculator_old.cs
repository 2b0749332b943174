/*
 * Traces the left and right outlines of a vehicle. The constructor turns each side's geometry
 * points into fixed position sources, in reverse order, with one SingleSideData per side. On each
 * Draw every side's sources are evaluated at the vehicle's current position and passed to
 * checkOutline, and the time this takes is written to debug output. SingleSideData holds a
 * side-dependent normal, set by SetNewIteration from the vehicle direction. IsPointBehindVehicle
 * compares that normal with the vector from the rearmost vehicle point to a test point. The drawer
 * reports no object ids, and its Delete and Dispose do nothing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using MyUtilities.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using System.Diagnostics;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.Drawing.VehicleDrawers;
using Color = Autodesk.AutoCAD.Colors.Color;
using Point2d = Autodesk.AutoCAD.Geometry.Point2d;
using Vector2d = Autodesk.AutoCAD.Geometry.Vector2d;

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
    partial class OutlineCalculator_old : NonVehicleDrawer
    {
        enum Side
        {
            Left,
            Right
        }

        /// <summary>
        /// Per-side state: the side's position sources, lists and ids for processed and test
        /// points, and the normal used for the behind test.
        /// </summary>
        class SingleSideData
        {
            public IEnumerable<IPositionSource> PositionSources { get; private set; }
            public List<Point2d> ProcessedPoints = new List<Point2d>();
            public List<Point2d> LastTestPoints = new List<Point2d>();
            public ObjectId ProcessedPath { get; set; } = ObjectId.Null;
            public ObjectId TestPathId { get; set; }
            public Vector2d VehicleNormal { get; private set; }
            public Side Side { get; private set; }

            public SingleSideData(Side side, IEnumerable<IPositionSource> positionSources)
            {
                Side = side;
                PositionSources = positionSources;
            }

            /// <summary>
            /// Must run before IsPointBehindVehicle, since VehicleNormal stays the zero vector
            /// until it is set. Left uses the vehicle direction rotated by 90 and Right by -90, so
            /// each normal points out of its own side.
            /// </summary>
            public void SetNewIteration(Vehicle v)
            {
                switch(Side)
                {
                    case Side.Left:
                        VehicleNormal = (v.Position.Direction.Rotate(90).ToCADVector());
                        break;
                    case Side.Right:
                        VehicleNormal = (v.Position.Direction.Rotate(-90).ToCADVector());
                        break;
                }
            }


            /// <summary>
            /// Throws NotSupportedException when the test point lies on the rear point (distance
            /// under 1e-9), because no angle can be taken from a zero vector. Left counts the point
            /// as behind when the angle is at least 1 degree, Right when it is at most 1 degree.
            /// For example, an angle of 0.5 gives true for Right and false for Left.
            /// </summary>
            public bool IsPointBehindVehicle(Point2d mostRearVehiclePoint, Point2d testPoint)
            {
                var vectorTo = mostRearVehiclePoint.GetVectorTo(testPoint);
                if (vectorTo.Length < 1e-9) throw new NotSupportedException("Vector length is too small for calculation");

                var angle = CADGraphicsConverter.FromCADVector(VehicleNormal).GetAngleDeg(CADGraphicsConverter.FromCADVector(vectorTo));

                bool output = false;
                switch(Side)
                {
                    case Side.Left:
                        output = angle >= 1;
                        break;
                    case Side.Right:
                        output = angle <= 1;
                        break;
                }


                return output;
            }
        }

        SingleSideData leftSide;
        SingleSideData rightSide;

        Color red = Color.FromColor(System.Drawing.Color.Red);
        Color blue = Color.FromColor(System.Drawing.Color.Purple);
        Color purple = Color.FromColor(System.Drawing.Color.Blue);


        public OutlineCalculator_old(Vehicle vehicle) : base(vehicle)
        {

            var rightPositions = vehicle.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Right).ToList();
            var leftPositions = vehicle.Geometry.GetPoints(Autotrack.Models.VehicleBuilders.Side.Left).ToList();

            // Reverse makes each side's sources run from the last geometry point back to the
            // first, and the sources keep the points' values as fixed offsets.
            var leftCustom = leftPositions.Select(x => new CustomPositionSource(CADGraphicsConverter.ToCADPoint(x).GetAsVector())).Reverse().ToArray();
            var rightCustom = rightPositions.Select(x => new CustomPositionSource(CADGraphicsConverter.ToCADPoint(x).GetAsVector())).Reverse().ToArray();

            leftSide = new SingleSideData(Side.Left, leftCustom);
            rightSide = new SingleSideData(Side.Right, rightCustom);
        }

        public override void Delete(Document doc) { }
        public override void Dispose() { }

        public override void Draw(TransactionWrapper tw)
        {
            // Positions are evaluated afresh from the vehicle on every Draw, so the outline
            // follows the vehicle's current pose.
            var all = rightSide.PositionSources.Select(x => x.GetPosition(Vehicle)).ToArray();
            var line = tw.CreateEntity<Polyline>();
            line.Color = red;
            line.AddPoints(all);

            var sw = Stopwatch.StartNew();
            line.Erase();
            // The temporary polyline is erased before checkOutline runs, so only entities created
            // by checkOutline remain.
            checkOutline(tw, rightSide, all);
            sw.Stop();
            Debug.WriteLine($"Right side calculated in {sw.ElapsedMilliseconds}ms");


            all = leftSide.PositionSources.Select(x => x.GetPosition(Vehicle)).ToArray();
            line = tw.CreateEntity<Polyline>();
            line.Color = blue;
            line.AddPoints(all);

            line.Erase();

            sw.Restart();
            // The left side re-evaluates its sources here rather than passing all, although both
            // give the same points.
            checkOutline(tw, leftSide, leftSide.PositionSources.Select(x => x.GetPosition(Vehicle)).ToArray());
            sw.Stop();
            Debug.WriteLine($"Left side calculated in {sw.ElapsedMilliseconds}ms");


        }

        /// <summary>
        /// Returns true as soon as two consecutive points are less than 0.00001 apart; points that
        /// are equal but not adjacent are not detected. A list with no points or only one returns
        /// false. Example: (0,0), (1,0), (1,0.000001) gives true at i = 2.
        /// </summary>
        private bool checkForDoubles(List<Point2d> pts)
        {
            for(int i = 1; i < pts.Count; i++)
            {
                var dist = pts[i - 1].GetVectorTo(pts[i]).Length;
                if (dist < 0.00001) return true;
            }
            return false;
        }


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
