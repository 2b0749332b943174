using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    /// <summary>
    /// Job 2 with a second horizon: "Planum", flat at 103 m over the terrain's square, is made in
    /// the same dialog (new horizon, its four corner points, triangulate) and stays the active one.
    /// </summary>
    public class TwoHorizonsTests
    {
        static HostResult Run(params string[] lines)
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _, out string flat);
            using (new DialogHands(d =>
            {
                DtmCommandTests.MakeTerrain(d);
                DialogHands.Type(d, "dtmNameTB", "Planum");
                DialogHands.Click(d, "createDtmBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
            }))
            {
                var script = new[] { "DTM", points, ridge, outer, island, flat, "Beenden" }.Concat(lines).Concat(new[] { "" });
                var r = Host.Run(string.Join("\n", script), file, typeof(MyCommands).Assembly);
                return r;
            }
        }

        // "Schnittlinien" with "Planum" active and "Gelaende" chosen: where the terrain crosses
        // 103 m, drawn as 3D segments on 123_DGM_Schnittlinie_Planum_Gelaende.
        [Fact]
        public void Intersection_DrawsWhereTheTerrainCrossesTheFlatHorizon()
        {
            HostResult result = Run("DTM", "Schnittlinien", "OK");

            DtmObject terrain = Terrain();
            var lines = Drawing.ModelSpace(result).OfType<Polyline3d>().Where(p => p.Layer == "123_DGM_Schnittlinie_Planum_Gelaende").ToList();
            Assert.NotEmpty(lines);
            var points = lines.SelectMany(l => DrapeTests.Vertices(result, l)).ToList();
            Assert.All(points, p => Assert.Equal(103, p.Z, 6));
            Assert.All(points, p => Assert.Equal(103, HeightOn(terrain, p), 6));
        }

        // "Massen" (compare horizon "Gelaende"), then the info panel's place: cut and fill between
        // the horizons. Their difference is the volume between the terrain and 103 m.
        [Fact]
        public void Mass_CutMinusFillIsTheVolumeBetweenTheHorizons()
        {
            HostResult result = Run("DTM", "Massen", "OK", "60,0");

            double between = Terrain().Triangles.Values.Sum(t =>
                Utility.Helper.TriangleAreaByPoints2D(t.Point0_2d, t.Point1_2d, t.Point2_2d) * ((t.Point0.Z + t.Point1.Z + t.Point2.Z) / 3 - 103));
            var texts = Drawing.ModelSpace(result).OfType<DBText>().Select(t => t.TextString).ToList();
            double fill = Number(texts, "Auftragsvolumen: "), cut = Number(texts, "Abtragsvolumen: ");
            Assert.True(fill > 0 && cut > 0);
            Assert.Equal(between, cut - fill, 2);
        }

        static DtmObject Terrain() => DtmManager.Instance.GetDtmListInfo().Count == 2
            ? typeof(DtmManager).GetField("_dtmList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(DtmManager.Instance) is System.Collections.Generic.List<DtmObject> list ? list.Single(d => d.Name == "Gelaende") : null
            : null;

        static double Number(System.Collections.Generic.List<string> texts, string prefix) =>
            double.Parse(texts.Single(t => t.StartsWith(prefix)).Substring(prefix.Length), System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// The model's height under the point: the plane of the triangle it lies in (on a side
        /// shared by two, either; the one whose smallest barycentric weight is largest).
        /// </summary>
        static double HeightOn(DtmObject dtm, Point3d p)
        {
            double Weight(TriangleDtm t)
            {
                double det = (t.Point1.Y - t.Point2.Y) * (t.Point0.X - t.Point2.X) + (t.Point2.X - t.Point1.X) * (t.Point0.Y - t.Point2.Y);
                double a = ((t.Point1.Y - t.Point2.Y) * (p.X - t.Point2.X) + (t.Point2.X - t.Point1.X) * (p.Y - t.Point2.Y)) / det;
                double b = ((t.Point2.Y - t.Point0.Y) * (p.X - t.Point2.X) + (t.Point0.X - t.Point2.X) * (p.Y - t.Point2.Y)) / det;
                return System.Math.Min(a, System.Math.Min(b, 1 - a - b));
            }
            var tri = dtm.Triangles.Values.OrderByDescending(Weight).First();
            Assert.True(Weight(tri) > -1e-9);
            return new Line3d(new Point3d(p.X, p.Y, 0), Vector3d.ZAxis).IntersectWith(new Plane(tri.Point0, tri.Point1, tri.Point2))[0].Z;
        }
    }
}
