/*
 * Builds fixed-column ISYBAU-96 files, loads them through the window's "ISYBAU-96 laden..." button
 * and checks the master data that results. Row lays each field's text into a blank 80-character
 * line at its column, so each record is written as a list of (column, text) pairs. Each test
 * writes its file and queues it as the open-dialog answer. It then clicks the button inside
 * InventoryWindow.Run and copies the loaded objects out of the manager while the window is open.
 * The assertions run on those copies after Run returns.
 */
using System.IO;
using System.Linq;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using Xunit;

namespace Inventory.Tests
{
    /// <summary> An ISYBAU-96 file (fixed columns) taken into the project as master data. </summary>
    public class ConverterTests
    {
        /// <summary> A record: the text of each field at its column. </summary>
        static string Row(params (int column, string text)[] fields)
        {
            // Every record is 80 characters wide; CopyTo throws if a field's column plus its
            // length passes 80.
            var row = new char[80];
            for (int i = 0; i < row.Length; i++) row[i] = ' ';
            // Fields are copied in the order given, so a later field that overlaps an earlier one
            // overwrites it; unnamed columns stay blank.
            foreach (var (column, text) in fields)
                text.CopyTo(0, row, column, text.Length);
            return new string(row);
        }

        [Fact]
        public void Isybau96FileBecomesMasterData()
        {
            string file = Path.Combine(Ui.Dir, "net.i96");
            File.WriteAllLines(file, new[]
            {
                // Shafts: centre X, Y, cover height; shape, cover and body size, bottom height.
                Row((0, "KS"), (3, "1"), (4, "S1"), (24, "0.00"), (35, "0.00"), (48, "100.00"), (58, "0")),
                Row((0, "KS"), (3, "2"), (4, "S1"), (17, "0.60"), (22, "0.60"), (27, "R"), (28, "1.00"), (33, "1.00"), (56, "98.00")),
                Row((0, "KS"), (3, "1"), (4, "S2"), (24, "10.00"), (35, "0.00"), (48, "100.00")),
                Row((0, "KS"), (3, "2"), (4, "S2"), (27, "E"), (28, "1.00"), (33, "1.00"), (56, "97.50")),
                // Pipe: from S1 to S2, bottom heights, circular 300 mm; sewage, stoneware.
                Row((0, "KH"), (3, "1"), (4, "H1"), (24, "S1"), (34, "S2"), (44, "98.00"), (52, "97.50"), (63, "0"), (64, "0300"), (68, "0300")),
                Row((0, "KH"), (3, "2"), (4, "H1"), (14, "0"), (15, "KS"), (21, "STZ")),
            });
            // These are filled inside the script while the window is open and are checked only
            // after Run has closed it.
            AbwassertechnischeAnlagen[] objects = null;
            string[] rows = null;

            InventoryWindow.Run(form =>
            {
                // The file answer is queued before the click, because the click opens the file
                // dialog that takes it.
                Ui.AnswerFile(file);
                Ui.Click(form, "ISYBAU-96 laden...");
                objects = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.ToArray();
                form.Tabs.SelectedTab = form.TabMain;
                // Column 0 of the main grid holds each row's object name.
                rows = Enumerable.Range(0, form.DGVMain.RowCount).Select(i => (string)form.DGVMain[0, i].Value).ToArray();
            });

            // Only H1 is listed because the main tab starts on edges, and the two shafts are not
            // edges.
            Assert.Equal(new[] { "H1" }, rows);
            var h1 = objects.Single(o => o.Objektbezeichnung == "H1");
            var kante = (Kante)h1.Auswahlelement;
            // Profilbreite 300 comes from the "0300" field at column 64, and Material comes from
            // the second pipe record at column 21.
            Assert.Equal(("S1", "S2", "STZ", 300), (kante.KnotenZulauf, kante.KnotenAblauf, kante.Material, kante.Profil.Profilbreite));
            // The pipe starts and ends at the shafts' walls (body 1 m wide), at their bottom heights.
            var edge = h1.Geometrie.GeometrieDaten.Kantes.Single();
            // S1's centre is at X 0.00 and its body is 1.00 wide, so the start is 0.00 + 0.5 =
            // 0.5. S2's centre is at 10.00, so the end is 10.00 - 0.5 = 9.5. The start height
            // 98.00 is the pipe record's first bottom height.
            Assert.Equal((0.5, 98.0, "RAP"), (edge.Start.Rechtswert, edge.Start.Punkthoehe, edge.Start.PunktattributAbwasser));
            Assert.Equal(9.5, edge.Ende.Rechtswert);
            var s1 = objects.Single(o => o.Objektbezeichnung == "S1");
            // The depth is S1's cover height 100.00 minus its bottom height 98.00, which gives
            // 2.0.
            Assert.Equal(2.0, s1.GetSchacht().Schachttiefe);
            // S1 gets exactly two points, in this order.
            Assert.Equal(new[] { "DMP", "SMP" }, s1.Geometrie.GeometrieDaten.Punkts.Select(p => p.PunktattributAbwasser));
            Assert.Equal(2, objects.Single(o => o.Objektbezeichnung == "S2").Geometrie.GeoObjektart); // rectangular
        }

        /// <summary> A start shaft given only by its record 2 (no position): the pipe is taken without edge end points. </summary>
        [Fact]
        public void Isybau96ShaftWithOneRecordIsTaken()
        {
            // S1 appears only as record 2, with no record 1 carrying its X, Y and cover height.
            string file = Path.Combine(Ui.Dir, "half.i96");
            File.WriteAllLines(file, new[]
            {
                Row((0, "KS"), (3, "2"), (4, "S1"), (27, "R"), (28, "1.00"), (33, "1.00"), (56, "98.00")),
                Row((0, "KS"), (3, "1"), (4, "S2"), (24, "10.00"), (35, "0.00"), (48, "100.00")),
                Row((0, "KS"), (3, "2"), (4, "S2"), (27, "R"), (28, "1.00"), (33, "1.00"), (56, "97.50")),
                Row((0, "KH"), (3, "1"), (4, "H1"), (24, "S1"), (34, "S2"), (44, "98.00"), (52, "97.50"), (63, "0"), (64, "0300"), (68, "0300")),
            });
            AbwassertechnischeAnlagen[] objects = null;

            InventoryWindow.Run(form =>
            {
                Ui.AnswerFile(file);
                Ui.Click(form, "ISYBAU-96 laden...");
                objects = Manager.Instance.IsybauManager.Identifikation.Datenkollektive.Stammdatenkollektiv.Single().AbwassertechnischeAnlagen.ToArray();
            });

            // S1 is still created from its record 2 alone, and the objects keep the order in which
            // the file names them.
            Assert.Equal(new[] { "S1", "S2", "H1" }, objects.Select(o => o.Objektbezeichnung));
            // Without S1's position, the edge exists but its Start is null rather than a point at
            // zero.
            Assert.Null(objects.Single(o => o.Objektbezeichnung == "H1").Geometrie.GeometrieDaten.Kantes.Single().Start);
        }
    }
}
