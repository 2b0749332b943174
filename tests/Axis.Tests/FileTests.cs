using System.IO;
using System.Linq;
using System.Text;
using Klotoida.Axis;
using Xunit;

namespace Axis.Tests
{
    /// <summary> Job 3: an axis exported as DA040 and LandXML and imported again; its table printed to PDF. </summary>
    public class FileTests
    {
        static string Fresh(string name)
        {
            string file = Path.Combine(Path.GetTempPath(), "axistests-" + name);
            File.Delete(file);
            return file;
        }

        [Fact]
        public void AxisGoesThroughDA040AndLandXMLAndIntoThePdfTable()
        {
            string da040 = Fresh("s.040"), landxml = Fresh("s.xml"), pdf = Fresh("s.pdf");
            var d = new Drawing("files").Run("ATMAKE");
            d.Run("ATAUTO", d.Entities().First().Handle.ToString());
            double s = 1 / System.Math.Sqrt(2);
            d.Run("ATAXIS", "wendeClothBtn", d.Pick(50 * s, 50 - 50 * s), d.Pick(100 - 50 * s, 100 + 50 * s),
                "ATAXIS", "export40Btn", da040,
                "ATAXIS", "exportLandXmlBtn", landxml,
                "ATAXIS", "printBtn", pdf,
                "ATAXIS", "import40Btn", da040,
                "ATAXIS", "landXmlBtn", landxml,
                "ATAXIS", "exportS40Btn", Fresh("s.S40"));

            var axes = Enumerable.Range(0, 3).Select(d.Axis).ToList();
            Assert.Equal(new[] { "Achse 1", "Achse 2", "Achse 1" }, axes.Select(a => a.Name));
            foreach (var imported in axes.Skip(1))
            {
                Assert.Equal(Drawing.Types(axes[0]), Drawing.Types(imported));
                Assert.Equal(axes[0].Length, imported.Length, 2);
                Drawing.AssertSmooth(imported, 1e-3);
            }
            Assert.Contains("<Alignment name=\"Achse 1\"", File.ReadAllText(landxml));
            Assert.Equal(7, File.ReadAllLines(da040).Length);
            Assert.Contains("Dieses Format ist nicht verfügbar.", d.Output);

            string table = Encoding.GetEncoding(28591).GetString(new iTextSharp.text.pdf.PdfReader(pdf).GetPageContent(1));
            foreach (var cell in new[] { "Achse: Achse 1", "Klothoide", "A = 46.614", "R = 50.000", "407.244", "Ende" })
                Assert.Contains(cell, table);
        }
    }
}
