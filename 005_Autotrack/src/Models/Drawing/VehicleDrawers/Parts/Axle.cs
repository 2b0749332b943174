/*
 * Builds and redraws one axle of a vehicle drawing: a line across the axle plus its wheels. Wheel
 * and edge positions are worked out once, on the first Draw, as fixed offsets from the
 * vehicle-local origin. They are wrapped in position sources, which each later Draw asks for the
 * current world positions. Delete erases the line and the wheels and empties the wheel list, so
 * the next Draw rebuilds everything; Dispose only disposes the wheels.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Models.Drawing.VehicleDrawers.Parts
{


    public class Axle : Drawer
    {
        public double AxleDistance { get; }

        private ObjectId lineId;
        private AxleWheelSetup setup;
        private bool IsSteerable;
        private IPositionSource leftEdge;
        private IPositionSource rightEdge;

        private List<Wheel> wheels = new List<Wheel>();

        public Axle(Vehicle vehicle, AxleWheelSetup setup, double centerDistance) : base(vehicle)
        {
            this.setup = setup;
            // Only FrontSingleSteer and RearSingleSteer axles steer, and on those only the outer
            // pair of wheels becomes SteerableWheel.
            IsSteerable = setup == AxleWheelSetup.FrontSingleSteer || setup == AxleWheelSetup.RearSingleSteer;
            AxleDistance = centerDistance;
        }

        /// <summary>
        /// Positions use a local frame with pivotZero as origin and the Y axis as the vehicle's
        /// forward axis; perpendicularAxis is that axis turned 90 degrees and gives the left and
        /// right offsets.
        /// </summary>
        private void Initialize(TransactionWrapper tw)
        {
            var leftStartingPosition = new MyUtilities.Geometry.Point2d(0, 0);
            var pivot0 = Vehicle.Position.Position;
            var vehicleAxis = MyUtilities.Geometry.Vector2d.YAxis;

            var perpendicularAxis = vehicleAxis.Rotate(90d);

            var pivotZero = new MyUtilities.Geometry.Point2d();
            double axleWidth = 0d;

            double tireWidth = 0d;

            var side = WheelSide.Front;
            switch (setup)
            {
                case AxleWheelSetup.FrontSingleSteer:
                    axleWidth = Vehicle.Dimensions.FrontAxleWidth;
                    tireWidth = Vehicle.Dimensions.FrontTireWidth;
                    side = WheelSide.Front;
                    leftStartingPosition = pivotZero;
                    break;

                case AxleWheelSetup.RearSingleSteer:
                case AxleWheelSetup.RearSingle:
                case AxleWheelSetup.RearDouble:
                    axleWidth = Vehicle.Dimensions.RearAxleWidth;
                    tireWidth = Vehicle.Dimensions.RearTireWidth;
                    side = WheelSide.Rear;
                    // Rear axles are measured from a point one wheelbase back along the axis,
                    // front axles from the origin. For example, WheelBase 4 with AxleDistance 0.5
                    // puts a rear axle at y = -3.5, while a front axle with AxleDistance 0.5 sits
                    // at y = 0.5.
                    leftStartingPosition = pivotZero.Add(vehicleAxis * -Vehicle.Dimensions.WheelBase);
                    break;
            }

            pivot0 = leftStartingPosition.Add(vehicleAxis * AxleDistance);

            

            var leftWheelPosition = pivot0.Add(perpendicularAxis * axleWidth / 2);
            var rightWheelPosition = pivot0.Add(perpendicularAxis.Negate() * axleWidth / 2);
            // The sources keep the offset from the local origin, not a world point, so the wheels
            // follow the vehicle as it moves or turns.
            var leftSource = new CustomPositionSource(pivotZero.GetVectorTo(leftWheelPosition).ToCADVector());
            var rightSource = new CustomPositionSource(pivotZero.GetVectorTo(rightWheelPosition).ToCADVector());
            Wheel leftWheel = IsSteerable ? new SteerableWheel(Vehicle, leftSource, side) : new Wheel(Vehicle, leftSource, side);
            Wheel rightWheel = IsSteerable ? new SteerableWheel(Vehicle, rightSource, side) : new Wheel(Vehicle, rightSource, side);
            wheels.Add(leftWheel);
            wheels.Add(rightWheel);

            if (setup == AxleWheelSetup.RearDouble)
            {
                // Inner pair of a double-wheel axle: the width shrinks by three tire widths, e.g.
                // 2.5 with tire 0.3 gives 1.6, so the inner wheels sit at ±0.8 against ±1.25 for
                // the outer ones; these wheels never steer.
                axleWidth -= tireWidth * 3;
                leftWheelPosition = pivot0.Add(perpendicularAxis * axleWidth / 2);
                rightWheelPosition = pivot0.Add(perpendicularAxis.Negate() * axleWidth / 2);
                leftSource = new CustomPositionSource(pivotZero.GetVectorTo(leftWheelPosition).ToCADVector());
                rightSource = new CustomPositionSource(pivotZero.GetVectorTo(rightWheelPosition).ToCADVector());
                leftWheel = new Wheel(Vehicle, leftSource, side);
                rightWheel = new Wheel(Vehicle, rightSource, side);
                wheels.Add(leftWheel);
                wheels.Add(rightWheel);
            }

            // For RearDouble, axleWidth is already reduced here, so the axle line ends at the
            // inner wheels, not the outer ones.
            var leftEdgeWidth = axleWidth;
            leftEdge = new CustomPositionSource(pivotZero.GetVectorTo(pivot0.Add(perpendicularAxis * leftEdgeWidth / 2)).ToCADVector());
            rightEdge = new CustomPositionSource(pivotZero.GetVectorTo(pivot0.Add(perpendicularAxis.Negate() * leftEdgeWidth / 2)).ToCADVector());

            var line = tw.CreateEntity<Line>(getSettings().Layers.Vehicle);
            line.StartPoint = leftEdge.GetPosition(Vehicle).To3d(0d);
            line.EndPoint = rightEdge.GetPosition(Vehicle).To3d(0d);
            lineId = line.Id;
        }

        public override void Draw(TransactionWrapper tw)
        {
            // Built lazily on the first draw, while a transaction is open; the wheel list is empty
            // only before that or after Delete.
            if (!wheels.Any())
            {
                Initialize(tw);
            }

            var line = tw.GetObjectWrite<Line>(lineId, false);
            line.StartPoint = leftEdge.GetPosition(Vehicle).To3d(0d);
            line.EndPoint = rightEdge.GetPosition(Vehicle).To3d(0d);

            foreach (var wheel in wheels)
                wheel.Draw(tw);
        }

        /// <summary>
        /// Yields nothing until the axle has been built, then the line id followed by each wheel's
        /// ids: left, right, then the inner left and inner right.
        /// </summary>
        public override IEnumerable<ObjectId> GetObjectIds()
        {
            if (lineId.IsNull)
                yield break;

            yield return lineId;
            foreach (var w in wheels)
            {
                foreach (var wId in w.GetObjectIds())
                    yield return wId;
            }
        }
        /// <summary>
        /// Resetting lineId and clearing the wheel list return the axle to its unbuilt state, so
        /// the next Draw calls Initialize again.
        /// </summary>
        public override void Delete(Document doc)
        {
            doc.Erase(new[] { lineId });
            lineId = ObjectId.Null;
            foreach (var wheel in wheels)
                wheel.Delete(doc);
            wheels.Clear();
        }

        /// <summary>
        /// Disposes the wheels without erasing anything; the line stays in the drawing and lineId
        /// is kept.
        /// </summary>
        public override void Dispose()
        {
            foreach (var w in wheels)
                w.Dispose();
            wheels.Clear();
        }
    }
}
