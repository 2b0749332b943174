using System.IO;
using System.Linq;
using AcadHost;
using Autodesk.AutoCAD.DatabaseServices;
using Xunit;

namespace DTM.Tests
{
    /// <summary>
    /// Exchange: the dialog's export and import buttons are picture buttons; the hands give
    /// them a caption so that the script presses them and answers the file dialogs they open.
    /// </summary>
    public class ExchangeTests
    {
        // LandXML: exported from the drawing, imported into a new one as the same horizon.
        [Fact]
        public void Xml_ExportThenImportIntoANewDrawing()
        {
            DtmObject made = Export("exportXmlBtn", "XML Export", out string xml, ".xml");
            using (new DialogHands(d => DialogHands.Caption(d, "importXmlBtn", "XML Import")))
                Host.Run(string.Join("\n", "DTM", "XML Import", xml, ""), null, typeof(MyCommands).Assembly);

            DtmObject imported = DtmManager.Instance.ActiveDtm;
            Assert.Equal("Gelaende", imported.Name);
            Assert.Equal(made.Triangles.Count, imported.Triangles.Count);
            // Written with three decimals.
            Assert.All(made.Vertices, v => Assert.True(v.Value.DistanceTo(imported.Vertices[v.Key]) < 0.001));
            Assert.Contains(File.ReadAllLines(xml), l => l.Contains("<Project name=\""));
        }

        // LandXML from elsewhere, with a breakline (breaklines.xml: points and breakline as
        // northing, easting, height): imported as horizon "Feld", and on "Yes" to "Bruchkanten
        // Zeichnen?" the breakline is drawn as a 3D polyline.
        [Fact]
        public void Xml_ImportDrawsTheBreaklinesOnYes()
        {
            string xml = Path.Combine(Path.GetDirectoryName(typeof(ExchangeTests).Assembly.Location), "DTMTests", "breaklines.xml");
            HostResult result;
            using (new DialogHands(d => DialogHands.Caption(d, "importXmlBtn", "XML Import")))
                result = Host.Run(string.Join("\n", "DTM", "XML Import", xml, "Yes", ""), null, typeof(MyCommands).Assembly);

            DtmObject imported = DtmManager.Instance.ActiveDtm;
            Assert.Equal("Feld", imported.Name);
            Assert.Equal(2, imported.Triangles.Count);
            Assert.True(imported.Vertices[1].IsEqualTo(new Autodesk.AutoCAD.Geometry.Point3d(10, 0, 101)));
            var breakline = Drawing.ModelSpace(result).OfType<Polyline3d>().Single();
            var points = DrapeTests.Vertices(result, breakline);
            Assert.True(points[0].IsEqualTo(new Autodesk.AutoCAD.Geometry.Point3d(0, 5, 101)) && points[1].IsEqualTo(new Autodesk.AutoCAD.Geometry.Point3d(10, 5, 102)));
        }

        // REB (22.013): the settings dialog "REB Export" is accepted, the file written (points as
        // DA45, triangles as DA58) and read into a new drawing, which draws it.
        [Fact]
        public void Reb_ExportThenImportIntoANewDrawing()
        {
            DtmObject made = Export("exportRebBtn", "REB Export", out string reb, ".reb", "OK");
            var lines = File.ReadAllLines(reb);
            Assert.Equal(made.Triangles.Count, lines.Count(l => l.StartsWith("58")));

            HostResult result;
            using (new DialogHands(d => DialogHands.Caption(d, "importRebBtn", "REB Import")))
                result = Host.Run(string.Join("\n", "DTM", "REB Import", reb, ""), null, typeof(MyCommands).Assembly);

            DtmObject imported = DtmManager.Instance.ActiveDtm;
            Assert.Equal(made.Triangles.Count, imported.Triangles.Count);
            var corners = made.Triangles.Values.SelectMany(t => new[] { t.Point0, t.Point1, t.Point2 }).ToList();
            Assert.All(imported.Triangles.Values.SelectMany(t => new[] { t.Point0, t.Point1, t.Point2 }),
                p => Assert.Contains(corners, c => c.DistanceTo(p) < 0.001));
            Assert.NotEmpty(Drawing.ModelSpace(result));
        }

        // REB with "DA45" unticked in the settings dialog (DA58 left ticked): the file is written,
        // without points.
        [Fact]
        public void Reb_ExportWithoutPoints()
        {
            Export("exportRebBtn", "REB Export", out string reb, ".reb", "checkBox45=No", "OK");
            Assert.DoesNotContain(File.ReadAllLines(reb), l => l.StartsWith("45"));
        }

        // ASCII: the export dialog (XYZ, padded columns), then the file: one row per vertex,
        // numbered from 1, coordinates with three decimals.
        [Fact]
        public void Ascii_WritesOneRowPerVertex()
        {
            DtmObject made = Export("buttonExportAscii", "ASCII Export", out string xyz, ".xyz", "OK");
            var rows = File.ReadAllLines(xyz).Select(l => l.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)).ToList();
            Assert.Equal(made.Vertices.Count, rows.Count);
            var first = made.Vertices[0];
            Assert.Equal(new[] { "1", first.X.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture),
                first.Y.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), first.Z.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture) }, rows[0]);
        }

        /// <summary>Makes the terrain and presses the export button (with the given dialog answers before the file name).</summary>
        static DtmObject Export(string button, string caption, out string file, string extension, params string[] answers)
        {
            string drawing = Drawing.Terrain(out string points, out string ridge, out string outer, out string island, out _);
            file = Drawing.TempFile(extension);
            DtmObject made = null;
            DtmNewDialog dialog = null;
            // The ASCII export leaves the DTM dialog open; the user then closes it with "Beenden"
            // (the host answers a dialog once per showing, so the hands press it).
            using (new DialogHands(d => { DtmCommandTests.MakeTerrain(d); made = DtmManager.Instance.ActiveDtm; dialog = d; DialogHands.Caption(d, button, caption); })
                .Then<global::DTM.DTM.AsciiExportDialog>(a => a.FormClosed += (s, e) => dialog.BeginInvoke((System.Action)(() => DialogHands.Click(dialog, "cancelBtn")))))
            {
                var script = new[] { "DTM", points, ridge, outer, island, caption }.Concat(answers).Concat(new[] { file, "" });
                Host.Run(string.Join("\n", script), drawing, typeof(MyCommands).Assembly);
            }
            Assert.True(File.Exists(file));
            return made;
        }
    }
}
