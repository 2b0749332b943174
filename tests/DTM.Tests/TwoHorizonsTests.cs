using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    /// <summary>
    /// A second horizon: "Planum", flat at 103 m over the terrain's square, is made in
    /// the same dialog (new horizon, its four corner points, triangulate) and stays the active one.
    /// </summary>
    public class TwoHorizonsTests
    {
        static HostResult Run(params string[] lines) => Run(null, lines);

        /// <summary>Makes both horizons, then runs the lines (the hands' further steps, if any, on the dialogs they open).</summary>
        static HostResult Run(System.Action<DialogHands> more, params string[] lines)
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _, out string flat);
            var hands = new DialogHands(d =>
            {
                DtmCommandTests.MakeTerrain(d);
                DialogHands.Type(d, "dtmNameTB", "Planum");
                DialogHands.Click(d, "createDtmBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
            });
            more?.Invoke(hands);
            using (hands)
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

        // "Massen" (compare horizon "Gelaende", report file ticked), then the info panel's place:
        // cut and fill between the horizons. Their difference is the volume between the terrain
        // and 103 m. The report beside the drawing lists both horizons and the same volumes.
        [Fact]
        public void Mass_CutMinusFillIsTheVolumeBetweenTheHorizons()
        {
            string report = null;
            HostResult result = Run(h => h.Then<MassDialog>(m => { Tick(m, "reportCB"); report = m.FilePath; }), "DTM", "Massen", "OK", "60,0");

            double between = Terrain().Triangles.Values.Sum(t =>
                Utility.Helper.TriangleAreaByPoints2D(t.Point0_2d, t.Point1_2d, t.Point2_2d) * ((t.Point0.Z + t.Point1.Z + t.Point2.Z) / 3 - 103));
            var texts = Drawing.ModelSpace(result).OfType<DBText>().Select(t => t.TextString).ToList();
            double fill = Number(texts, "Auftragsvolumen: "), cut = Number(texts, "Abtragsvolumen: ");
            Assert.True(fill > 0 && cut > 0);
            Assert.Equal(between, cut - fill, 2);
            string text = File.ReadAllText(report.Replace('\\', '/'));
            Assert.Contains("Horizont 20", text);
            Assert.Contains(fill.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), text);
        }

        // "Massen" on a hill: a 10 m grid at 101 m with 104 m at 10,10 against a flat 102 m. The
        // cut line around the hill closes (its segments meet within the host's tolerance): cut
        // 8·300/27 m³ on 133.333 m², fill 1600 - 300 + that on 1466.667 m².
        [Fact]
        public void Mass_OfAHillCutByTheFlatHorizon()
        {
            var entities = new System.Collections.Generic.List<Entity>();
            for (int x = 0; x <= 40; x += 10)
                for (int y = 0; y <= 40; y += 10)
                    entities.Add(new DBPoint(new Point3d(x, y, x == 10 && y == 10 ? 104 : 101)));
            foreach (var corner in new[] { new Point3d(0, 0, 102), new Point3d(40, 0, 102), new Point3d(40, 40, 102), new Point3d(0, 40, 102) })
                entities.Add(new DBPoint(corner));
            var handles = new System.Collections.Generic.List<string>();
            string file = Drawing.Save(entities, handles);
            using (new DialogHands(d =>
            {
                DialogHands.Type(d, "dtmNameTB", "Gelaende");
                DialogHands.Click(d, "renameBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
                DialogHands.Type(d, "dtmNameTB", "Planum");
                DialogHands.Click(d, "createDtmBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
            }))
            {
                var r = Host.Run(string.Join("\n", "DTM", string.Join(" ", handles.Take(25)), string.Join(" ", handles.Skip(25)), "Beenden", "DTM", "Massen", "OK", "60,0", ""),
                    file, typeof(MyCommands).Assembly);
                var texts = Drawing.ModelSpace(r).OfType<DBText>().Select(t => t.TextString).ToList();
                Assert.Equal(800 / 9.0, Number(texts, "Abtragsvolumen: "), 3);
                Assert.Equal(1300 + 800 / 9.0, Number(texts, "Auftragsvolumen: "), 3);
            }
        }

        // "Massen" of a horizon against an unchanged copy of it (both from the same grid points):
        // every triangle is the same, so cut and fill are 0.
        [Fact]
        public void Mass_OfTwoIdenticalHorizonsIsZero()
        {
            var entities = new System.Collections.Generic.List<Entity>();
            for (int x = 0; x <= 40; x += 10)
                for (int y = 0; y <= 40; y += 10)
                    entities.Add(new DBPoint(new Point3d(x, y, Drawing.Plane(x, y))));
            var handles = new System.Collections.Generic.List<string>();
            string file = Drawing.Save(entities, handles);
            string points = string.Join(" ", handles);
            using (new DialogHands(d =>
            {
                DialogHands.Type(d, "dtmNameTB", "Gelaende");
                DialogHands.Click(d, "renameBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
                DialogHands.Type(d, "dtmNameTB", "Planum");
                DialogHands.Click(d, "createDtmBtn");
                DialogHands.Click(d, "selectPointsBtn");
                DialogHands.Click(d, "triangulateBtn");
            }))
            {
                var r = Host.Run(string.Join("\n", "DTM", points, points, "Beenden", "DTM", "Massen", "OK", "60,0", ""), file, typeof(MyCommands).Assembly);
                var texts = Drawing.ModelSpace(r).OfType<DBText>().Select(t => t.TextString).ToList();
                Assert.Equal(0, Number(texts, "Abtragsvolumen: "), 6);
                Assert.Equal(0, Number(texts, "Auftragsvolumen: "), 6);
            }
        }

        // "Massen" with "Single DGM": the readable report of the active horizon alone (areas of
        // the flat 40 x 40 horizon), panel at the picked point, report file beside the drawing.
        [Fact]
        public void SingleHorizonReport_GivesTheAreas()
        {
            string report = null;
            HostResult result = Run(h => h.Then<MassDialog>(m => { Tick(m, "singleDtmCB"); Tick(m, "reportCB"); report = m.FilePath; }), "DTM", "Massen", "OK", "60,0");

            var texts = Drawing.ModelSpace(result).OfType<DBText>().Select(t => t.TextString).ToList();
            Assert.Equal(1600, Number(texts, "Grundfläche 2D: "), 6);
            Assert.Equal(1600, Number(texts, "Deckfläche 3D: "), 6);
            Assert.Contains("Horizont 10", File.ReadAllText(report.Replace('\\', '/')));
        }

        // Marking "Middle height" against "Gelaende": each triangle of "Planum" gets the height
        // from the terrain up to 103 m at its centre, where the terrain lies under it.
        [Fact]
        public void MiddleHeight_MarksTheHeightToTheSecondHorizon()
        {
            HostResult result = Run("DTM", "Beschriftung", "Middle height", "OK");

            var planum = DtmManager.Instance.ActiveDtm;
            var texts = Drawing.ModelSpace(result).OfType<DBText>().Where(t => t.Layer == "123_DGM_InfoTXT_MittlereHoehe_Planum_Gelaende").ToList();
            // Centres outside the (clipped) terrain get no mark.
            int inside = planum.Triangles.Values.Count(t => Terrain().Triangles.Values.Any(g => Utility.Helper.PointInTriangle(
                new Point2d((t.Point0.X + t.Point1.X + t.Point2.X) / 3, (t.Point0.Y + t.Point1.Y + t.Point2.Y) / 3), g.Point0_2d, g.Point1_2d, g.Point2_2d)));
            Assert.InRange(inside, 1, planum.Triangles.Count);
            Assert.Equal(inside, texts.Count);
            foreach (var text in texts)
                Assert.Equal((103 - HeightOn(Terrain(), text.Position)).ToString("F3", System.Globalization.CultureInfo.InvariantCulture), text.TextString);
        }

        static void Tick(System.Windows.Forms.Form form, string box) => ((System.Windows.Forms.CheckBox)form.Controls.Find(box, true).Single()).Checked = true;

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
        internal static double HeightOn(DtmObject dtm, Point3d p)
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
