using System;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autotrack.Models;
using Xunit;
using Xunit.Abstractions;
using V = MyUtilities.Geometry.Vector2d;

namespace Autotrack.Tests
{
    public class PathTests
    {
        readonly ITestOutputHelper output;
        public PathTests(ITestOutputHelper output) { this.output = output; }

        static HostResult Drive(string file, string handle, string vehicle, double offset, string tracePoint = null)
        {
            TrackTestCommands.VehicleName = vehicle;
            TrackTestCommands.Offset = offset;
            TrackTestCommands.WithTracePoint = tracePoint != null;
            return Host.Run("ATPATH\n" + (tracePoint != null ? tracePoint + "\n" : "") + handle + "\n\n", file,
                typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
        }

        static double Heading(Vehicle v) => Math.Atan2(v.Position.Direction.Y, v.Position.Direction.X) * 180 / Math.PI;

        // A semi-trailer truck driven along a picked polyline (straight, right turn of
        // radius 15, straight): the front axle keeps to the path, the vehicle ends on the last
        // leg heading east with the trailer straightened, and the drawing holds the vehicle and
        // its envelope on the 123_Track layers.
        [Fact]
        public void Path_SemiTrailerFollowsPolylineAndDrawsVehicleAndEnvelope()
        {
            string file = Drawing.RightTurn(out string handle);
            // A trace point picked at the rear right corner of the semi-trailer (on the preview at
            // the origin: hitch at (0,-3.27), rear end at y -15.05, half width 1.275).
            var result = Drive(file, handle, "Sattelzug (2020)", 0, "1.2,-15");
            output.WriteLine(result.Output);
            var vehicle = TrackTestCommands.Vehicle;

            var path = Drawing.ModelSpace(result).OfType<Polyline>().First(p => p.Handle.ToString() == handle);
            var states = vehicle.StateManager.ToList();
            Assert.True(states.Count > 700, "states: " + states.Count);
            double worst = states.Max(s =>
            {
                var p = s[0].Position.FrontPoint;
                return path.GetClosestPointTo(new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, 0), false).DistanceTo(new Autodesk.AutoCAD.Geometry.Point3d(p.X, p.Y, 0));
            });
            Assert.True(worst < 0.3, "front axle off the path by " + worst);

            var front = vehicle.FrontVehicle.Position.FrontPoint;
            Assert.InRange(front.X, 44, 45.5);
            Assert.InRange(front.Y, 44.7, 45.3);
            Assert.InRange(Heading(vehicle[0]), -2, 2);
            Assert.InRange(Heading(vehicle[1]), -6, 6);

            var entities = Drawing.ModelSpace(result);
            Assert.True(entities.Count(e => e.Layer == "123_Track_Fahrzeug" && e is Polyline) >= 2);
            Assert.Contains(entities, e => e.Layer == "123_Track_Fahrzeug" && e is Hatch);
            var outline = entities.Where(e => e.Layer == "123_Track_Konstruktion").OfType<Polyline>().ToList();
            Assert.NotEmpty(outline);
            // The trailer cuts the corner: the envelope comes closer to the turn centre (15,30)
            // than the tractor's inner wheels (radius 15 - 1.275).
            double inner = outline.SelectMany(pl => Enumerable.Range(0, pl.NumberOfVertices).Select(pl.GetPoint2dAt))
                .Min(p => p.GetDistanceTo(new Autodesk.AutoCAD.Geometry.Point2d(15, 30)));
            Assert.True(inner < 13, "inner envelope radius " + inner);

            // The trace point's path on the trace layer: from the picked corner (after the first
            // step of 0.1), cutting the
            // corner further in than the tractor's inner wheels, reaching the envelope's inside.
            var trace = entities.Where(e => e.Layer == "123_Track_Leitpunkt").OfType<Polyline>().Single();
            Assert.Equal(1, TrackTestCommands.Model.TracePoints.Single().VehicleIndex);
            var first = trace.GetPoint2dAt(0);
            Assert.Equal(1.2, first.X, 3);
            Assert.Equal(-14.9, first.Y, 3);
            double traceInner = Enumerable.Range(0, trace.NumberOfVertices).Select(trace.GetPoint2dAt)
                .Min(p => p.GetDistanceTo(new Autodesk.AutoCAD.Geometry.Point2d(15, 30)));
            Assert.InRange(traceInner, inner - 0.05, 13);
        }

        // Within the last step of the path the truck still steers to the path's end, not
        // towards the drawing's origin: it ends on the last leg, heading east.
        [Fact]
        public void Path_LastStepKeepsToThePath()
        {
            string file = Drawing.RightTurn(out string handle);
            Drive(file, handle, "Lkw (2020)", 0);
            var vehicle = TrackTestCommands.Vehicle;
            Assert.Equal(45, vehicle.FrontVehicle.Position.FrontPoint.Y, 2);
            Assert.InRange(Heading(vehicle[0]), -0.2, 0.2);
        }

        // The drawbar trailer (drawbar with its axle, then the body) and the articulated bus
        // take the same turn: every part ends heading east, each hanging on the part before.
        [Theory]
        [InlineData("Lastzug (2020)")]
        [InlineData("Gelenkbus (2020)")]
        public void Path_ArticulatedVehiclesTakeTheTurn(string name)
        {
            string file = Drawing.RightTurn(out string handle);
            Drive(file, handle, name, 0);
            var vehicle = TrackTestCommands.Vehicle;
            Assert.InRange(vehicle.FrontVehicle.Position.FrontPoint.X, 44, 45.5);
            Assert.All(vehicle, v => Assert.InRange(Heading(v), -6, 6));
            for (int i = 1; i < vehicle.Count; i++)
                Assert.True(vehicle[i].Position.FrontPoint.GetDistanceTo(vehicle[i - 1].Position.RearAttachPosition) < 1e-9);
        }

        // A trace point picked on the body of the drawbar trailer (the third part: the drawbar
        // with its axle is the second) belongs to the trailer and traces the body's point.
        [Fact]
        public void Path_TracePointOnDrawbarTrailerBody()
        {
            string file = Drawing.Straight(out string handle);
            var result = Drive(file, handle, "Lastzug (2020)", 0, "1,-14");
            var point = TrackTestCommands.Model.TracePoints.Single();
            Assert.Equal(2, point.VehicleIndex);
            Assert.IsType<Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders.TrailerBuilder>(point.Builder);
            var trace = Drawing.ModelSpace(result).Where(e => e.Layer == "123_Track_Leitpunkt").OfType<Polyline>().Single();
            Assert.Equal(1, trace.GetPoint2dAt(0).X, 6);
            Assert.Equal(-13.9, trace.GetPoint2dAt(0).Y, 6);
        }

        // The offset moves the tracked point to the right of the front axle: with 1.5 the
        // truck-and-trailer ends 1.5 left of the path's end; both parts of the drawbar trailer
        // (drawbar with its axle, body) follow in line.
        [Fact]
        public void Path_OffsetKeepsTheVehicleBesideThePath()
        {
            string file = Drawing.Straight(out string handle);
            TrackTestCommands.Start = new MyUtilities.Geometry.Point2d(-1.5, 0);
            try
            {
                Drive(file, handle, "Lastzug (2020)", 1.5);
            }
            finally
            {
                TrackTestCommands.Start = new MyUtilities.Geometry.Point2d(0, 0);
            }
            var vehicle = TrackTestCommands.Vehicle;
            Assert.Equal(3, vehicle.Count);
            var front = vehicle.FrontVehicle.Position.FrontPoint;
            Assert.InRange(front.X, -1.6, -1.4);
            Assert.InRange(front.Y, 39, 40.2);
            Assert.All(vehicle, v => Assert.InRange(Heading(v), 89.5, 90.5));
            // Each part hangs on the attach point of the part in front of it.
            for (int i = 1; i < vehicle.Count; i++)
                Assert.True(vehicle[i].Position.FrontPoint.GetDistanceTo(vehicle[i - 1].Position.RearAttachPosition) < 1e-9);
        }

        // Every standard vehicle of both catalogues is built, drawn and driven: straight ahead
        // all its parts stay in line behind each other.
        [Theory]
        [InlineData("Pkw (2020)")] [InlineData("Transporter (2020)")] [InlineData("Müllfahrzeug (2020)")]
        [InlineData("Lkw (2020)")] [InlineData("Reisebus (2020)")] [InlineData("Sattelzug (2020)")]
        [InlineData("Lastzug (2020)")] [InlineData("Gelenkbus (2020)")]
        [InlineData("Pkw (2001)")] [InlineData("Transporter (2001)")] [InlineData("Müllfahrzeug (2001)")]
        [InlineData("Lkw (2001)")] [InlineData("Reisebus (2001)")] [InlineData("Sattelzug (2001)")]
        [InlineData("Lastzug (2001)")] [InlineData("Gelenkbus (2001)")]
        public void Path_EveryStandardVehicleDrivesStraight(string name)
        {
            string file = Drawing.Straight(out string handle);
            var result = Drive(file, handle, name, 0);
            var vehicle = TrackTestCommands.Vehicle;
            Assert.InRange(vehicle.FrontVehicle.Position.FrontPoint.Y, 39, 40.2);
            Assert.All(vehicle, v => Assert.Equal(0, v.Position.FrontPoint.X, 6));
            Assert.All(vehicle, v => Assert.InRange(Heading(v), 89.999, 90.001));
            Assert.Contains(Drawing.ModelSpace(result), e => e.Layer == "123_Track_Konstruktion");
        }

        // The selector's settings: the vehicle layer named by the user, and no fill: the vehicle
        // is drawn there without hatches.
        [Fact]
        public void Path_UsesTheVehicleLayerAndFillTypeSet()
        {
            string file = Drawing.Straight(out string handle);
            TrackTestCommands.Configure = s => { s.Layers.Vehicle = "Fahrzeuge"; s.FillType = VehicleFillType.None; };
            HostResult result;
            try
            {
                result = Drive(file, handle, "Transporter (2020)", 0);
            }
            finally
            {
                TrackTestCommands.Configure = null;
            }
            var entities = Drawing.ModelSpace(result);
            Assert.DoesNotContain(entities, e => e is Hatch);
            Assert.True(entities.Count(e => e.Layer == "Fahrzeuge" && e is Polyline) >= 5, result.Output);
            Assert.DoesNotContain(entities, e => e.Layer == "123_Track_Fahrzeug");
        }

        // The dashboard's history: stepping back restores the vehicle as it was at that step.
        [Fact]
        public void History_SteppingBackRestoresThePose()
        {
            string file = Drawing.RightTurn(out string handle);
            Drive(file, handle, "Lkw (2020)", 0);
            var model = TrackTestCommands.Model;
            var state = model.Vehicle.StateManager[300];
            model.StatesRunner.CurrentStateIndex = 300;
            Assert.Equal(state[0].Position.FrontPoint, model.Vehicle.FrontVehicle.Position.FrontPoint);
            Assert.Equal(state[0].SteerAngleDeg, model.Vehicle.SteerDeg);
            Assert.True(model.Vehicle.FrontVehicle.Position.FrontPoint.Y > 25);
        }
    }
}
