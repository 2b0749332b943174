using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace DTM.Tests
{
    public class IsolineMarkingTests
    {
        // Contour labels: the terrain drawn as contour lines and saved; in the marking
        // dialog "Single" labels the picked line at the picked point (cancel ends the picking),
        // "An Linie" every line the drawn line (21,22 to 21,38) crosses, with its height.
        [Fact]
        public void ContourLabels_AtThePickAndAlongALine()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            string saved = Drawing.TempFile(".dwg");
            HostResult first;
            using (new DialogHands(d =>
            {
                DtmCommandTests.MakeTerrain(d);
                ((ComboBox)d.Controls.Find("selectDrawCB", true).Single()).SelectedIndex = 7;
                DialogHands.Click(d, "drawBtn");
            }))
                first = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden", "save " + saved, ""), file, typeof(MyCommands).Assembly);
            var contour = Drawing.ModelSpace(first).OfType<Polyline>().First(p => p.Layer == "123_DGM_Höhenlinien_Gelaende" && p.NumberOfVertices > 1);
            Point2d on = contour.GetPoint2dAt(0) + (contour.GetPoint2dAt(1) - contour.GetPoint2dAt(0)) / 2;

            HostResult result;
            using (new DialogHands(d => { }).Then<MarkDialog>(m => DialogHands.Click(m, "markPointBtn")).Then<DtmNewDialog>(d => { }).Then<MarkDialog>(m => DialogHands.Click(m, "markLineBtn")))
                result = Host.Run(string.Join("\n", "DTM", "Beschriftung", contour.Handle + " " + P(on), "*cancel*", "DTM", "Beschriftung", "21,22", "21,38", ""), saved, typeof(MyCommands).Assembly);

            var labels = Drawing.ModelSpace(result).OfType<DBText>().Where(t => t.Layer == "123_DGM_InfoTXT_Höhenlinien_Gelaende").ToList();
            var contours = Drawing.ModelSpace(result).OfType<Polyline>().Where(p => p.Layer == "123_DGM_Höhenlinien_Gelaende").ToList();
            var single = labels.Single(t => System.Math.Abs(t.Position.X - on.X) < 1e-6 && System.Math.Abs(t.Position.Y - on.Y) < 1e-6);
            Assert.Equal(contour.Elevation.ToString("0.00", CultureInfo.InvariantCulture), single.TextString);
            var along = labels.Where(t => t != single).ToList();
            Assert.NotEmpty(along);
            Assert.All(along, t => Assert.Equal(21, t.Position.X, 6));
            // Each label on the line names the contour it sits on.
            Assert.All(along, t => Assert.Contains(contours, c => c.Elevation.ToString("0.00", CultureInfo.InvariantCulture) == t.TextString &&
                c.GetClosestPointTo(new Point3d(t.Position.X, t.Position.Y, c.Elevation), false).DistanceTo(new Point3d(t.Position.X, t.Position.Y, c.Elevation)) < 1e-6));
        }

        static string P(Point2d p) => p.X.ToString(CultureInfo.InvariantCulture) + "," + p.Y.ToString(CultureInfo.InvariantCulture);
    }
}
