using System.IO;
using System.Linq;
using System.Xml.Linq;
using AcadHost;
using Xunit;

namespace CadPlugin.Tests
{
    /// <summary>
    /// 123Positions: the positions of a D8X file (Positionen.d81, written in the published
    /// fixed-column layout) get their quantities from the drawing in the PositionMaker window and
    /// are saved as XML.
    /// </summary>
    public class PositionTests
    {
        static readonly string D8x = Path.Combine(Path.GetDirectoryName(typeof(PositionTests).Assembly.Location), "PositionTests", "Positionen.d81");

        static double Quantity(XDocument xml, string id) =>
            double.Parse(xml.Descendants("PositionData").Single(p => (string)p.Attribute("id") == id).Element("Quantity").Value,
                System.Globalization.CultureInfo.InvariantCulture);

        static double Price(XDocument xml, string id) =>
            double.Parse(xml.Descendants("PositionData").Single(p => (string)p.Attribute("id") == id).Element("UnitPrice").Value,
                System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void QuantitiesAreReadFromBlocksAndMeasuredFromSelections()
        {
            string xml = Path.Combine(Path.GetTempPath(), "i17positions.xml");
            File.Delete(xml);
            Host.Run("CPPOSDRAW\nCPPOSITIONS\nD8X laden\n" + D8x + "\nAus Zeichnung\n"
                + "positionBox=01.01.0010\nMessen\nall\n"          // unit m: length
                + "positionBox=01.01.0020\nAnzahl\nall\n"
                + "positionBox=01.01.0030\nFläche\nall\n"
                + "Speichern\n" + xml + "\nSchließen\n", null, typeof(PositionTestCommands).Assembly);

            var doc = XDocument.Load(xml);
            Assert.Equal("Ortsnetz Nord", doc.Descendants("ProjectName").Single().Value);
            Assert.Equal(50, Quantity(doc, "01.01.0010"));
            Assert.Equal(3, Quantity(doc, "01.01.0020"));
            Assert.Equal(50, Quantity(doc, "01.01.0030"));
            Assert.Equal(4.5, Quantity(doc, "01.01.0040"));  // the two POSITION blocks, 3 + 1.5
        }

        /// <summary>
        /// Preise.csv: a price with a decimal comma for 01.01.0010; a group id (other depth) and an
        /// unknown position are passed over.
        /// </summary>
        [Fact]
        public void PricesAreImportedForKnownPositionsOfFullDepth()
        {
            string xml = Path.Combine(Path.GetTempPath(), "i17prices.xml");
            File.Delete(xml);
            Host.Run("CPPOSITIONS\nD8X laden\n" + D8x + "\nPreise laden\n" + Path.Combine(Path.GetDirectoryName(D8x), "Preise.csv")
                + "\nOK\nSpeichern\n" + xml + "\nSchließen\n", null, typeof(PositionTestCommands).Assembly);

            var doc = XDocument.Load(xml);
            Assert.Equal(12.5, Price(doc, "01.01.0010"));
            Assert.Equal(1200, Price(doc, "01.01.0020"));                // from the D8X file, unchanged
        }

        /// <summary>
        /// A position of a group the file never declares (02) is passed over with its price and
        /// title records: the position before it keeps its own, and the file loads.
        /// </summary>
        [Fact]
        public void PositionOfAnUndeclaredGroupLeavesThePreviousPositionAsItIs()
        {
            string d8x = Path.Combine(Path.GetTempPath(), "i46undeclared.d81"), xml = Path.Combine(Path.GetTempPath(), "i46undeclared.xml");
            var lines = File.ReadAllLines(D8x).ToList();
            lines.InsertRange(lines.IndexOf(lines.First(l => l.StartsWith("25Rohr DN 300"))) + 1, new[]
            {
                "2102010010             00000000000m".PadRight(74),
                "22          00000009900".PadRight(74),
                "25Fremde Position".PadRight(74),
            });
            File.WriteAllLines(d8x, lines);
            File.Delete(xml);
            Host.Run("CPPOSITIONS\nD8X laden\n" + d8x + "\nSpeichern\n" + xml + "\nSchließen\n", null, typeof(PositionTestCommands).Assembly);

            var doc = XDocument.Load(xml);
            Assert.Equal(85, Price(doc, "01.01.0010"));
            Assert.Equal("Rohr DN 300 verlegen", doc.Descendants("PositionData").Single(p => (string)p.Attribute("id") == "01.01.0010").Parent.Element("Title").Value);
            Assert.Equal(4, doc.Descendants("PositionData").Count());
        }
    }
}
