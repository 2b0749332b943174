using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class SlopeTests
    {
        // Slope: "Böschung" opens the slope dialog; "Polylinie wählen" steps aside for the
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
    
        // A closed pad edge (22..27 by 23..28, 1 m above the terrain, counter-clockwise, so left
        // is inside): the slope runs round all four sides, the closing one included; its foot
        // lies on the terrain about 1 m inside each side.
        [Fact]
        public void ClosedSlope_RunsRoundAllSides()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _, out _, out _, out string pad);
            HostResult result;
            using (new DialogHands(DtmCommandTests.MakeTerrain))
                result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Böschung", "Polylinie wählen", pad, "OK", ""), file, typeof(MyCommands).Assembly);

            var foot = Drawing.ModelSpace(result).OfType<Polyline3d>().Where(p => p.Layer == "123_DGM_Einschnitt" || p.Layer == "123_DGM_Damm")
                .SelectMany(p => DrapeTests.Vertices(result, p)).ToList();
            Assert.All(foot, p => Assert.Equal(TwoHorizonsTests.HeightOn(DtmManager.Instance.ActiveDtm, p), p.Z, 6));
            Assert.Contains(foot, p => p.X > 22.8 && p.X < 23.1);   // west, the closing side
            Assert.Contains(foot, p => p.X > 25.8 && p.X < 26.1);   // east
            Assert.Contains(foot, p => p.Y > 23.8 && p.Y < 24.1);   // south
            Assert.Contains(foot, p => p.Y > 26.8 && p.Y < 27.1);   // north
            // Ridge, road edge and pad edge: the temporary open copy of the pad edge is gone again.
            Assert.Equal(3, Drawing.ModelSpace(result).OfType<Polyline3d>().Count(p => p.Layer == "0"));
        }
    }
}
