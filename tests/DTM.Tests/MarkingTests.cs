using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace DTM.Tests
{
    public class MarkingTests
    {
        // Marking: "Beschriftung" opens the marking dialog; each of its buttons closes both
        // dialogs and the DTM command writes the labels (the horizon is read back from the drawing
        // each time).
        [Fact]
        public void Marking_LabelsPointsFacesSidesAreasAndSlopes()
        {
            string file = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            DtmObject dtm = null;
            using (new DialogHands(d => { DtmCommandTests.MakeTerrain(d); dtm = DtmManager.Instance.ActiveDtm; })
                .Then<MarkDialog>(m => DialogHands.Click(m, "pointNumberingBtn")))
            {
                HostResult result = Host.Run(string.Join("\n", "DTM", points, ridge, outer, island, "Beenden",
                    "DTM", "Beschriftung",
                    "DTM", "Beschriftung", "3D-Flächen",
                    "DTM", "Beschriftung", "Längen M",
                    "DTM", "Beschriftung", "Flächen M2",
                    "DTM", "Beschriftung", "Neigung Texte",
                    "DTM", "Beschriftung", "Neigung Farbe", ""), file, typeof(MyCommands).Assembly);
                var texts = Drawing.ModelSpace(result).OfType<DBText>().ToLookup(t => t.Layer);
                int n = dtm.Triangles.Count;
                Assert.Equal(dtm.Vertices.Count, texts["123_DGM_InfoTXT_PunktName_Gelaende"].Count());
                Assert.Equal(Enumerable.Range(1, n).Select(i => i.ToString()), texts["123_DGM_InfoTXT_DreiecksName_Gelaende"].Select(t => t.TextString));
                Assert.Equal(3 * n, texts["123_DGM_InfoTXT_DreiecksLaenge_Gelaende"].Count());
                // Areas in 3D with three decimals.
                double area = dtm.Triangles.Values.Sum(t => Utility.Helper.TriangleAreaByPoints3D(t.Point0, t.Point1, t.Point2));
                Assert.Equal(area, texts["123_DGM_InfoTXT_DreiecksFlaeche_Gelaende"].Sum(t => double.Parse(t.TextString, System.Globalization.CultureInfo.InvariantCulture)), 2);
                // A triangle on the plane falls 0.1 and 0.05 per metre: sqrt(0.0125) = 11.180 %.
                var onPlane = dtm.Triangles.Values.Count(t => new[] { t.Point0, t.Point1, t.Point2 }.All(p => System.Math.Abs(p.Z - Drawing.Plane(p.X, p.Y)) < 1e-9));
                Assert.InRange(onPlane, 1, n - 1);
                Assert.Equal(onPlane, texts["123_DGM_InfoTXT_DreiecksNeigung_Gelaende"].Count(t => t.TextString == "11.180"));
                // 11.18 % is in the colour range from 5 %: yellow.
                var solids = Drawing.ModelSpace(result).OfType<Solid>().Where(s => s.Layer == "123_DGM_InfoTXT_DreiecksNeigungFarbe_Gelaende").ToList();
                Assert.Equal(n, solids.Count);
                Assert.True(solids.Count(s => s.Color.ColorValue.ToArgb() == System.Drawing.Color.FromArgb(255, 255, 0).ToArgb()) >= onPlane);
            }
        }
    }
}
