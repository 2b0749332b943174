/*
 * Draws a wheel that turns with the vehicle's steering. It subscribes to the vehicle's
 * SteerChanged event and recomputes its own angle from its position and the vehicle's pivot point,
 * then applies that angle when the base wheel asks for a new direction. Delete and Dispose
 * unsubscribe, and Draw subscribes again once the wheel has no drawn objects.
 */
using Autotrack.Models.Drawing;
using MyUtilities.Helpers;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;
using System;
using System.Linq;

namespace Autotrack.Models.Drawing.VehicleDrawers.Parts
{
    public class SteerableWheel : Wheel
    {
        public double SteerAngleDeg
        {
            get => steerAngleDeg;
            // Setting the degree value also updates SteerAngleRad, so the two stay in step.
            private set {  
                steerAngleDeg = value;
                SteerAngleRad = Calculations.DegreesToRadians(steerAngleDeg);
            }
        }
        private double steerAngleDeg = 0;
        public double SteerAngleRad { get; private set; }

        public SteerableWheel(Vehicle vehicle, IPositionSource source, WheelSide side) : base(vehicle, source, side)
        {
            vehicle.SteerChanged += Vehicle_SteerChanged;
            Vehicle_SteerChanged();
        }

        private void Vehicle_SteerChanged()
        {
            SteerAngleDeg = Vehicle.SteerAngleDeg;
            var pivot = Vehicle.Position.PivotPoint;

            var angle = 0d;
            // While turning, the vector from the wheel to the pivot is turned a quarter turn
            // toward the steer sign, and its angle against the vehicle direction becomes this
            // wheel's own angle. Otherwise the final value is 0 whatever the vehicle reports.
            if(Vehicle.IsTurning)
            {
                var pos = positionSource.GetPosition(Vehicle);
                var vector = pos.GetVectorTo(pivot.Value.ToCADPoint());
                vector = vector.RotateBy(Math.Sign(Vehicle.SteerAngleDeg) * Math.PI/2);
                angle = vector.FromCADVector().GetAngleDeg(Vehicle.Position.Direction);
            }
            
            SteerAngleDeg = angle;
        }
        protected override Vector2d GetNewDirection()
        {
            // The base direction is turned by the negative of the steer angle in radians.
            return base.GetNewDirection().RotateBy(-SteerAngleRad);
        }

        public override void Draw(TransactionWrapper tw)
        {
            // A wheel rebuilt after Delete follows the steering again and takes the current angle;
            // removing first keeps a single subscription.
            if (!GetObjectIds().Any())
            {
                Vehicle.SteerChanged -= Vehicle_SteerChanged;
                Vehicle.SteerChanged += Vehicle_SteerChanged;
                Vehicle_SteerChanged();
            }
            base.Draw(tw);
        }

        public override void Delete(Document doc)
        {
            // Unsubscribed here so a deleted wheel no longer reacts to steering changes; Draw
            // subscribes again when it rebuilds the wheel.
            Vehicle.SteerChanged -= Vehicle_SteerChanged;
            base.Delete(doc);
        }
        public override void Dispose()
        {
            Vehicle.SteerChanged -= Vehicle_SteerChanged;
            base.Dispose();
        }
    }
}
