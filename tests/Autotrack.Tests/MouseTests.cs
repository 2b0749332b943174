using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;
using Xunit.Abstractions;

namespace Autotrack.Tests
{
    /// <summary>
    /// Mouse following: the vehicle drives to the picked point.
    /// </summary>
    public class MouseTests
    {
        readonly ITestOutputHelper output;
        public MouseTests(ITestOutputHelper output) { this.output = output; }

        [Fact]
        public void Mouse_VehicleDrivesToPickedPoint()
        {
            TrackTestCommands.VehicleName = "Lkw (2020)";
            // After the command comes the picked point 8,20, and the empty answer then ends the
            // input.
            var result = Host.Run("ATMOUSE\n8,20\n\n", null, typeof(myPlugin).Assembly, typeof(TrackTestCommands).Assembly);
            output.WriteLine(result.Output);
            var front = TrackTestCommands.Vehicle.FrontVehicle.Position.FrontPoint;
            // The front point need only come within 0.5 drawing units of the pick, because the
            // vehicle drives there rather than being placed.
            Assert.True(front.GetDistanceTo(new MyUtilities.Geometry.Point2d(8, 20)) < 0.5, "front at " + front);
        }
    }
}
