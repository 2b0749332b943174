using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class SlopeTests
    {
        // Job 2, slope: "Böschung" opens the slope dialog; "Polylinie wählen" steps aside for the
        // pick of the road edge (an open 3D polyline 1 m above the terrain), "OK" keeps 45° on the
        // left. The slope's foot line is drawn on the terrain where a 45° face from the edge meets
        // it: 1 m down less the terrain's rise across the edge (0.6 / |(16,2)| per metre), so
        // about 1 / (1 + 0.6 / sqrt(260)) = 0.964 m from the edge in plan (a little less, as the
        // face turns about the rising edge, not about a level one).
        [Fact]
        public void Slope_FootLineLiesOnTheTerrainAt45Degrees()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _, out _, out string guide);
            HostResult result;
            using (new DialogHands(DtmCommandTests.MakeTerrain))
                result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Böschung", "Polylinie wählen", guide, "OK", ""), file, typeof(MyCommands).Assembly);

            var foot = Drawing.ModelSpace(result).OfType<Polyline3d>().Where(p => p.Layer == "123_DGM_Einschnitt" || p.Layer == "123_DGM_Damm")
                .SelectMany(p => DrapeTests.Vertices(result, p)).ToList();
            Assert.NotEmpty(foot);
            var edge = new Line2d(new Point2d(12, 18), new Point2d(28, 20));
            Assert.All(foot, p => Assert.Equal(TwoHorizonsTests.HeightOn(DtmManager.Instance.ActiveDtm, p), p.Z, 6));
            Assert.All(foot, p => Assert.InRange(edge.GetDistanceTo(new Point2d(p.X, p.Y)), 0.95, 0.965));
            // On the left of the edge (north of it).
            Assert.All(foot, p => Assert.True(p.Y > 18 + (p.X - 12) / 8));
        }
    }
}
