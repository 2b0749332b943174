using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace FileConverter.Tests
{
    public class CommandTests
    {
        [Fact]
        public void LoadLandXMLDrawsOnePolylinePerAlignmentOnItsLayer()
        {
            var xml = Samples.Write(Samples.NewDir(), "road.xml", Samples.LandXml);

            var r = HostRun.Script("1234LoadLandXML", xml);

            var axis = HostRun.Entities(r.Document).OfType<Polyline>().Single(p => p.Layer == "123_LandXML_Import_Axis_1");
            // line 100 + clothoid 50 + arc 50, ending where the arc ends
            Assert.Equal(200.0, axis.Length, 1);
            var end = axis.GetPoint2dAt(axis.NumberOfVertices - 1);
            Assert.Equal(198.241, end.X, 1);
            Assert.Equal(14.419, end.Y, 1);
            Assert.Contains("Axis (Axis 1) is drawn. Loaded lenght: 200.0000", r.Output);
        }

        // The drawing already holds the axis' layer, spelt in small letters: the axis goes onto it.
        [Fact]
        public void LoadLandXMLUsesTheLayerSpeltInOtherLetterCase()
        {
            var dir = Samples.NewDir();
            var xml = Samples.Write(dir, "road.xml", Samples.LandXml);
            string dwg = Path.Combine(dir, "layer.dwg");
            using (var db = new Database(true, true))
            {
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForWrite);
                    var layer = new LayerTableRecord { Name = "123_landxml_import_axis_1" };
                    lt.Add(layer);
                    tr.AddNewlyCreatedDBObject(layer, true);
                    tr.Commit();
                }
                db.SaveAs(dwg, DwgVersion.Current);
            }

            var r = AcadHost.Host.Run("1234LoadLandXML\n" + xml + "\n", dwg, typeof(FileConverter.MyCommands).Assembly);

            var axis = HostRun.Entities(r.Document).OfType<Polyline>().Single(p => string.Equals(p.Layer, "123_LandXML_Import_Axis_1", System.StringComparison.OrdinalIgnoreCase));
            Assert.Equal(200.0, axis.Length, 1);
        }

        [Fact]
        public void LoadDA40DrawsTheAxisAndWritesGeneratedLandXML()
        {
            var dir = Samples.NewDir();
            var da40 = Samples.Write(dir, "road.040", Samples.Da40);

            var r = HostRun.Script("1234LoadDA40", da40);

            var axis = HostRun.Entities(r.Document).OfType<Polyline>().Single(p => p.Layer.StartsWith("123_LandXML_Import"));
            Assert.Equal(100.0, axis.Length, 3);
            var generated = File.ReadAllText(Path.Combine(dir, "road.040 (generated).xml"));
            Assert.Contains("<Line", generated);
        }

        [Theory]
        [InlineData("No", 0)]
        [InlineData("Yes", 1)]
        public void ConvertLandXMLWritesDA40AndDA21PerAxis(string draw, int polylines)
        {
            var dir = Samples.NewDir();
            var xml = Samples.Write(dir, "road.xml", Samples.LandXml);

            var r = HostRun.Script("1234Convert_LandXML_DA40", xml, draw, "No");

            var da40 = File.ReadAllLines(Path.Combine(dir, "road-1", "Axis 1.040"));
            Assert.Equal(4, da40.Length); // line, clothoid, arc, end point
            Assert.True(File.Exists(Path.Combine(dir, "road-1", "Axis 1.021")));
            Assert.Contains("Axis 1: , [DA40] Axis 1.040, [DA21] Axis 1.021", r.Output);
            Assert.Equal(polylines, HostRun.Entities(r.Document).OfType<Polyline>().Count(p => p.Layer == "123_LandXML_Import_Axis_1"));
        }

        [Fact]
        public void ConvertDA40WritesLandXMLWithAlignmentAndProfile()
        {
            var dir = Samples.NewDir();
            var da40 = Samples.Write(dir, "road.040", Samples.Da40);
            var da21 = Samples.Write(dir, "road.021", Samples.Da21);

            var r = HostRun.Script("1234Convert_DA40_LandXML", da40, da21);

            var xml = File.ReadAllText(Path.Combine(dir, "road-1", "road.040.xml"));
            Assert.Contains("<Alignment", xml);
            Assert.Contains("<CircCurve", xml);
            Assert.Contains("Conversion result: success", r.Output);
        }

        [Fact]
        public void ConvertDA40ReadsADA21LineEndingInItsRadius()
        {
            var dir = Samples.NewDir();
            var da40 = Samples.Write(dir, "road.040", Samples.Da40);
            // the curve's line is 33 characters long: its radius field one blank short
            var da21 = Samples.Write(dir, "road.021", Samples.Da21.Replace("   5000.000", "  5000.000"));

            var r = HostRun.Script("1234Convert_DA40_LandXML", da40, da21);

            var xml = File.ReadAllText(Path.Combine(dir, "road-1", "road.040.xml"));
            Assert.Contains("<CircCurve", xml);
            Assert.Contains("Conversion result: success", r.Output);
        }

        [Fact]
        public void ConvertedDA40SignsALeftTurnNegativeAndReadsBackTurningLeft()
        {
            var dir = Samples.NewDir();
            var xml = Samples.Write(dir, "road.xml", Samples.LandXml);
            HostRun.Script("1234Convert_LandXML_DA40", xml, "No", "No");
            var da40 = Path.Combine(dir, "road-1", "Axis 1.040");
            var lines = File.ReadAllLines(da40);

            // counter-clockwise (left): radius and A negative, as DA40ArcRead/DA40ClothoideRead read them
            Assert.Equal("-100.000", lines[1].Substring(35, 9).Trim());
            Assert.Equal("-200.0000", lines[2].Substring(23, 12).Trim());
            var r = HostRun.Script("1234LoadDA40", da40);

            var axis = HostRun.Entities(r.Document).OfType<Polyline>().Single(p => p.Layer.StartsWith("123_LandXML_Import_"));
            Assert.Equal(200.0, axis.Length, 1);
            var end = axis.GetPoint2dAt(axis.NumberOfVertices - 1);
            Assert.Equal(198.241, end.X, 1);
            Assert.Equal(14.419, end.Y, 1);
            // the arc's centre on the left of its start, as in the LandXML ("Y X")
            Assert.Contains("<Center>200.52", File.ReadAllText(da40 + " (generated).xml"));
        }

        [Fact]
        public void LoadDA40EndsEachAxisAtItsOwnLastLine()
        {
            // axis 2: a 50 m line heading north from (500,500)
            var two = Samples.Da40 + Samples.Da40Line(2, 0, 0, 0, 0, 0, 500, 500) + "\r\n" + Samples.Da40Line(2, 50, 50, 0, 0, 0, 500, 550) + "\r\n";
            var da40 = Samples.Write(Samples.NewDir(), "two.040", two);

            var r = HostRun.Script("1234LoadDA40", da40);

            var axes = HostRun.Entities(r.Document).OfType<Polyline>().Where(p => p.Layer.StartsWith("123_LandXML_Import_")).OrderBy(p => p.Layer).ToList();
            Assert.Equal(new[] { 100.0, 50.0 }, axes.Select(p => System.Math.Round(p.Length, 3)));
        }

        [Theory]
        [InlineData("1234GenerateClothoide", null, 0, 0)]
        [InlineData("1234GenerateClothoideBasic", "2", -1, 1)]
        [InlineData("1234GenerateClothoideTransformed", "3", -1, -1)]
        public void ClothoideCommandsDrawAPolylineInTheQuadrant(string command, string quadrant, int xSign, int ySign)
        {
            var r = quadrant == null ? HostRun.Script(command) : HostRun.Script(command, quadrant);

            // the clothoid itself goes on the current layer, its diagnostics on 123_Debug_* layers
            var pl = HostRun.Entities(r.Document).OfType<Polyline>().Single(p => p.Layer == "0");
            Assert.True(pl.NumberOfVertices > 2);
            // every point after the start lies in the quadrant given (Q2 mirrors X, Q3 both; the 45° turn keeps Q3 here)
            for (int i = 1; quadrant != null && i < pl.NumberOfVertices; i++)
            {
                var pt = pl.GetPoint2dAt(i);
                Assert.Equal((xSign, ySign), (System.Math.Sign(pt.X), System.Math.Sign(pt.Y)));
            }
        }

        [Fact]
        public void BadDA40StationIsReportedWithItsLine()
        {
            var lines = Samples.Da40.Split('\n');
            var bad = lines[0] + "\n" + lines[1].Substring(0, 5) + "   1x0.000" + lines[1].Substring(15) + "\n";
            var da40 = Samples.Write(Samples.NewDir(), "bad.040", bad);

            var r = HostRun.Script("1234LoadDA40", da40);

            Assert.Contains("Invalid value of Station, on line 1", r.Output);
            Assert.Empty(HostRun.Entities(r.Document));
        }
    }
}
