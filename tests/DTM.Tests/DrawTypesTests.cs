using System.Linq;
using System.Windows.Forms;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace DTM.Tests
{
    public class DrawTypesTests
    {
        // Drawing: each item of the dialog's draw list in turn, then "DRAW": lines (one per
        // edge), 3D faces (one per triangle), polyface mesh, SubD mesh, hull, grid, contour lines
        // (one per whole metre above the lowest and below the highest triangle corner, at its
        // height; the lowest corner here is exactly at 102, where the line would be a point).
        [Fact]
        public void Draw_EachDrawTypeDrawsItsEntities()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            DtmObject dtm = null;
            using (new DialogHands(d =>
            {
                DtmCommandTests.MakeTerrain(d);
                var list = (ComboBox)d.Controls.Find("selectDrawCB", true).Single();
                for (int i = 0; i < list.Items.Count; i++)
                {
                    list.SelectedIndex = i;
                    DialogHands.Click(d, "drawBtn");
                }
                dtm = DtmManager.Instance.ActiveDtm;
            }))
            {
                HostResult result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden", ""), file, typeof(MyCommands).Assembly);
                var drawn = Drawing.ModelSpace(result).Where(e => e.Layer.StartsWith("123_DGM_")).ToList();
                const string layer = "123_DGM_Gelände_Gelaende";
                Assert.Equal(dtm.EdgesArray.Length, drawn.OfType<Line>().Count(e => e.Layer == layer));
                Assert.Equal(dtm.Triangles.Count, drawn.OfType<Face>().Count(e => e.Layer == layer));
                Assert.Single(drawn.OfType<PolyFaceMesh>(), e => e.Layer == layer);
                Assert.Single(drawn.OfType<SubDMesh>(), e => e.Layer == layer);
                Assert.Single(drawn.OfType<Polyline3d>(), e => e.Layer == "123_DGM_Umring_Gelände_Gelaende");
                Assert.Contains(drawn.OfType<Face>(), e => e.Layer == layer + "_Grid");
                var heights = drawn.OfType<Polyline>().Where(e => e.Layer == "123_DGM_Höhenlinien_Gelaende").Select(p => p.Elevation).Distinct().OrderBy(h => h);
                var corners = dtm.Triangles.Values.SelectMany(t => new[] { t.Point0.Z, t.Point1.Z, t.Point2.Z }).ToList();
                double low = corners.Min(), high = corners.Max();
                Assert.Equal(Enumerable.Range(100, 10).Select(h => (double)h).Where(h => h > low && h < high), heights);
            }
        }
    }
}
