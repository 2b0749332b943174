using System;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autotrack.Models;
using Autotrack.Models.Drawing.VehicleDrawers.Parts;
using CadPlugin.Common;
using Ninject;
using Xunit;

namespace Autotrack.Tests
{
    /// <summary>
    /// Manual driving: speed and steering from the drive window, the vehicle moving on its
    /// Ackermann circle; "Markieren" leaves a copy on the mark layer.
    /// </summary>
    public class ManualDriveTests
    {
        [Fact]
        public void Manual_SteeredLeftDrivesOnAckermannCircleAndMarks()
        {
            TrackTestCommands.VehicleName = "Pkw (2020)";
            var result = Host.Run("ATMANUAL\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            var vehicle = TrackTestCommands.Vehicle;
            var states = vehicle.StateManager.ToList();
            Assert.True(states.Count > 5, result.Output);

            // Wheelbase 2.85 at 20°: the front axle runs on a circle of 2.85 / sin 20° = 8.33
            // around the turn centre, 2.85 / tan 20° = 7.83 left of the rear axle.
            var pivot = TrackTestCommands.Pivot;
            Assert.Equal(-2.85 / Math.Tan(20 * Math.PI / 180), pivot.X, 6);
            Assert.Equal(-2.85, pivot.Y, 6);
            Assert.All(states, s => Assert.Equal(2.85 / Math.Sin(20 * Math.PI / 180), s[0].Position.FrontPoint.GetDistanceTo(pivot), 6));
            var end = vehicle.FrontVehicle.Position;
            Assert.True(end.FrontPoint.X < -0.1, "moved left: " + end.FrontPoint);
            // The heading turned left by the arc's angle.
            double arc = Math.Atan2(end.FrontPoint.Y - pivot.Y, end.FrontPoint.X - pivot.X) - Math.Atan2(0 - pivot.Y, 0 - pivot.X);
            double turned = Math.Atan2(end.Direction.Y, end.Direction.X) - Math.PI / 2;
            Assert.Equal(arc, turned, 6);
            Assert.Equal(-20, vehicle.SteerDeg);

            // The pivot lines run from the wheel centres and the Ackermann point to the turn
            // centre, which has moved with the car.
            var pivotNow = vehicle.FrontVehicle.Position.PivotPoint.Value;
            var lines = Drawing.ModelSpace(result).Where(e => e.Layer == "123_Track_Leitpunkt").OfType<Line>().ToList();
            Assert.Equal(5, lines.Count);
            Assert.All(lines, l => Assert.True(l.Visible && l.EndPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(pivotNow.X, pivotNow.Y, 0)) < 1e-6));
            // The rear wheel centres and the Ackermann point lie on one line through the centre.
            Assert.Equal(3, lines.Select(l => Math.Round(Math.Atan2(l.EndPoint.Y - l.StartPoint.Y, l.EndPoint.X - l.StartPoint.X) % Math.PI, 6)).Distinct().Count());

            var marked = Drawing.ModelSpace(result).Where(e => e.Layer == "123_Track_Zeichnen").OfType<Polyline>().ToList();
            Assert.NotEmpty(marked);
        }

        // The steering stops at the vehicle's limit (40° for the car); a trailer is not steered.
        // "Markieren" copies the tractor's pivot lines, not the trailer's hidden ones (which would
        // run to the drawing's origin).
        [Fact]
        public void Steering_IsLimitedAndTrailersAreNotSteered()
        {
            TrackTestCommands.VehicleName = "Sattelzug (2020)";
            TrackTestCommands.ManualMilliseconds = 300;
            HostResult result;
            try
            {
                result = Host.Run("ATMANUAL\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            }
            finally
            {
                TrackTestCommands.ManualMilliseconds = 1000;
            }
            var vehicle = TrackTestCommands.Vehicle;
            var pivot = vehicle.FrontVehicle.Position.PivotPoint.Value;
            var copies = Drawing.ModelSpace(result).OfType<Line>().Where(l => !l.Layer.StartsWith("123_Track")).ToList();
            Assert.Equal(5, copies.Count);
            Assert.All(copies, l => Assert.True(l.EndPoint.DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(pivot.X, pivot.Y, 0)) < 1e-6));
            vehicle.Steer(-60);
            Assert.Equal(-40, vehicle.SteerDeg);
            vehicle[1].Steer(10);
            Assert.Equal(0, vehicle[1].SteerAngleDeg);
            Assert.False(vehicle[1].IsTurning);
        }

        // A steerable wheel deleted and drawn again (Wheel.Delete clears its ids so the next Draw
        // rebuilds it) still turns with the steering, like a wheel that was never deleted.
        [Fact]
        public void Steering_TurnsAWheelRedrawnAfterDelete()
        {
            var result = Host.Run("ATINIT\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            var builder = myPlugin.DI.Get<BuilderManager>().CustomBuilders.First(x => x.Name == "Pkw (2020)");
            var car = myPlugin.DI.Get<ComplexBuilderFactory>().CreateInstance(builder, new MyUtilities.Geometry.Point2d(0, 0)).FrontVehicle;
            var source = new CustomPositionSource(new Autodesk.AutoCAD.Geometry.Vector2d(0.8, 0));
            var wheel = new SteerableWheel(car, source, WheelSide.Front);
            var kept = new SteerableWheel(car, source, WheelSide.Front);
            Action draw = () => { using (var tw = result.Document.StartTransaction()) { wheel.Draw(tw); kept.Draw(tw); } };
            draw();
            wheel.Delete(result.Document);
            draw();
            car.Steer(-20);
            draw();
            Assert.NotEqual(0, kept.SteerAngleDeg);
            Assert.Equal(kept.SteerAngleDeg, wheel.SteerAngleDeg, 6);
            Assert.Equal(kept.CurrentDirection.X, wheel.CurrentDirection.X, 6);
            Assert.Equal(kept.CurrentDirection.Y, wheel.CurrentDirection.Y, 6);
        }
    }
}
