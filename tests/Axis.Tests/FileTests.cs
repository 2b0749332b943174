using System.IO;
using System.Linq;
using System.Text;
using Klotoida.Axis;
using Xunit;

namespace Axis.Tests
{
    /// <summary> An axis exported as DA040 and LandXML and imported again; its table printed to PDF. </summary>
    public class FileTests
    {
        static string Fresh(string name)
        {
            string file = Path.Combine(Path.GetTempPath(), "axistests-" + name);
            // Old outputs are removed so a file left from an earlier run cannot satisfy the
            // checks.
            File.Delete(file);
            return file;
        }

        [Fact]
        public void AxisGoesThroughDA040AndLandXMLAndIntoThePdfTable()
        {
            string da040 = Fresh("s.040"), landxml = Fresh("s.xml"), pdf = Fresh("s.pdf");
            var d = new Drawing("files").Run("ATMAKE");
            d.Run("ATAUTO", d.Entities().First().Handle.ToString());
            // Both picks lie 50 units at 45° from (0, 50) and from (100, 100).
            double s = 1 / System.Math.Sqrt(2);
            d.Run("ATAXIS", "wendeClothBtn", d.Pick(50 * s, 50 - 50 * s), d.Pick(100 - 50 * s, 100 + 50 * s),
                "ATFIELD", "axisStartingPointTB", "1000,5", "changeAxisStartBtn",
                "ATAXIS", "export40Btn", da040,
                "ATAXIS", "exportLandXmlBtn", landxml,
                "ATAXIS", "printBtn", pdf,
                "ATAXIS", "import40Btn", da040,
                "ATAXIS", "landXmlBtn", landxml,
                "ATAXIS", "exportS40Btn", Fresh("s.S40"));

            // Axis 0 is the drawn one, axis 1 comes from the DA040 import and axis 2 from the
            // LandXML import. Only the DA040 import gets a new name.
            var axes = Enumerable.Range(0, 3).Select(d.Axis).ToList();
            Assert.Equal(new[] { "Achse 1", "Achse 2", "Achse 1" }, axes.Select(a => a.Name));
            foreach (var imported in axes.Skip(1))
            {
                Assert.Equal(Drawing.Types(axes[0]), Drawing.Types(imported));
                Assert.Equal(axes[0].Length, imported.Length, 2);
                // The start "1000,5" typed with a decimal comma arrives as 1000.5 through both
                // formats.
                Assert.Equal(1000.5, imported.StartStation, 6);
                Drawing.AssertSmooth(imported, 1e-3);
            }
            Assert.Contains("<Alignment name=\"Achse 1\"", File.ReadAllText(landxml));
            Assert.Equal(7, File.ReadAllLines(da040).Length);
            // The S40 export is refused with this message instead of writing a file.
            Assert.Contains("Dieses Format ist nicht verfügbar.", d.Output);

            // Code page 28591 (Latin-1) maps each byte of the raw page content to one character,
            // so the text operators can be searched as a string.
            string table = Encoding.GetEncoding(28591).GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            foreach (var cell in new[] { "Achse: Achse 1", "Klothoide", "A = 46.614", "R = 50.000", "1407.744", "Ende" })
                Assert.Contains(cell, table);
        }
    
        /// <summary>
        /// The menu's converter dialogs (LandXML to DA040/DA021 and back, through 017) and
        /// "Draw LandXML", on a LandXML file of the axis.
        /// </summary>
        [Fact]
        public void ConverterDialogsAndDrawLandXML()
        {
            string dir = Path.Combine(Path.GetTempPath(), "axistests-convert");
            // The folder is emptied first because the converters write subfolders such as "Achse
            // 1-1", and old copies would satisfy the checks.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            string landxml = Path.Combine(dir, "s.xml"), exported = Path.Combine(dir, "s-1");
            var d = new Drawing("convert").Run("ATMAKE");
            d.Run("ATAUTO", d.Entities().First().Handle.ToString(),
                "ATAXIS", "exportLandXmlBtn", landxml,
                "ATAXIS",
                "LandXML zu DA40/DA21", "Wähle LandXML", landxml, "Convert", "OK", "Schliessen",
                "DA40/DA21 zu LandXML", "Wähle D40", Path.Combine(exported, "Achse 1.040"), "Wähle D21", Path.Combine(exported, "Achse 1.021"), "Convert", "OK", "Schliessen",
                "buttonDrawLandXML", landxml);

            Assert.Equal(6, File.ReadAllLines(Path.Combine(exported, "Achse 1.040")).Length);
            Assert.True(File.Exists(Path.Combine(exported, "Achse 1.021")));
            // The conversion back to LandXML writes into the subfolder "Achse 1-1", named after
            // the axis.
            Assert.Contains("<Alignment", File.ReadAllText(Path.Combine(exported, "Achse 1-1", "Achse 1.040.xml")));
            var drawn = d.Entities().OfType<Autodesk.AutoCAD.DatabaseServices.Polyline>().Single(p => p.Layer == "123_LandXML_Import_Achse_1");
            // The drawn LandXML polyline matches the axis polyline in length and, within 1e-3, in
            // end point.
            Assert.Equal(d.AxisPolylines()[0].Length, drawn.Length, 6);
            Assert.True(d.AxisPolylines()[0].EndPoint.DistanceTo(drawn.EndPoint) < 1e-3);
        }

        /// <summary> 123Auto makes an axis of a polyline's lines and arcs; other objects are refused. </summary>
        [Fact]
        public void AutoMakesAnAxisOfAPolyline()
        {
            var d = new Drawing("auto").Run("ATMAKE");
            var made = d.Entities().Select(e => e.Handle.ToString()).ToList();
            d.Run("ATAUTO", made[1]);
            var node = d.Entities().OfType<Autodesk.AutoCAD.DatabaseServices.Line>().First().Handle.ToString();
            // A Line is refused with "Keine Polylinie.", and the prompt is then cancelled.
            d.Run("ATAUTO", node, "*cancel*");
            Assert.Contains("Keine Polylinie.", d.Output);
            var axis = d.Axis();
            Assert.Equal("Line,Circle,Line,Circle", Drawing.Types(axis));
            // The last element is an arc of radius 55.
            Assert.Equal(55, ((CircleEntity)axis.Entities[3]).circle.Radius, 9);
            // The axis is exactly as long as the source polyline, to 9 places.
            Assert.Equal(d.Entities().OfType<Autodesk.AutoCAD.DatabaseServices.Polyline>().First(p => p.Handle.ToString() == made[1]).Length, axis.Length, 9);
        }
    }
}
