/*
 * Writes a text file of positions and quantities, then stores the column choices and the
 * first-line skip under the TXT2DA11 settings key and presets the page counter under the REB key.
 * It then runs the txt2da11 dialog through Ui.Show, with button texts and the output path as
 * answers, and checks the written records. The second test repeats a one-line case under de-DE.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using WELBEBEX;
using Xunit;

namespace C123Dialogs.Tests
{
    /// <summary>009: a text file's columns written as a REB DA11 file (CDlg123TXT2DA11).</summary>
    public class Txt2Da11Tests
    {
        [Fact]
        public void ColumnsBecomeDa11RecordsSummedByPosition()
        {
            string input = Path.Combine(Ui.Dir, "massen.txt");
            string output = Path.Combine(Ui.Dir, "massen.d11");
            // The header line is skipped because Bool_Ingore_1st_Line is 1. The 01.20 line starts
            // with spaces and uses a tab, yet it is still read. That line and the second 01.10
            // line have no factor column.
            File.WriteAllLines(input, new[] { "Pos Menge Faktor", "01.10 2.5 2", "  01.20\t7.25", "01.10 1.5", "ohne" });
            File.Delete(output);
            var settings = new C123Defaults { Key = @"Software\talnorio\TXT2DA11" };
            settings.SetString("Last_Filename", input);
            settings.SetInteger("Pos_Column", 0);
            settings.SetInteger("Value_Column", 1);
            settings.SetInteger("Factor_Column", 2);
            settings.SetInteger("Bool_Ingore_1st_Line", 1);
            var reb = new C123Defaults { Key = @"Software\talnorio\REB" };
            // The counter starts at 41 and is advanced by one: both records carry 0042, and the
            // setting reads 42 afterwards.
            reb.SetInteger("Int_DA11_Start_With_Page_Number", 41);

            // answered as the example program answers from standard input: the form, still open
            // after "DA11 Speichern", takes the next answer too
            Ui.Show(C123Yard.Examples.WelbebexModule.Dialog("txt2da11", null), "DA11 Speichern", output, "OK", "Schliessen");

            // The answers were taken in order: DA11 Speichern on the form, the output path for the
            // file window, OK for the window that follows, and Schliessen back on the form.
            string[] lines = File.ReadAllLines(output);
            // Two records, because the two 01.10 lines are merged into one.
            Assert.Equal(2, lines.Length);
            // 01.10: 2.5 * 2 + 1.5 (no factor column: 1) = 6.5; 01.20: 7.25; a line without a number is left out
            Assert.Contains("11   01.10  Z                       6500=                            0042A0", lines);
            Assert.Contains("11   01.20  Z                       7250=                            0042B0", lines);
            Assert.Equal(42, reb.Int("Int_DA11_Start_With_Page_Number"));
        }

        /// <summary>The quantity's decimal point is read the same under a German culture (its thousands separator).</summary>
        [Fact]
        public void DecimalPointQuantityUnderAGermanCulture()
        {
            string input = Path.Combine(Ui.Dir, "massen-de.txt");
            string output = Path.Combine(Ui.Dir, "massen-de.d11");
            File.WriteAllLines(input, new[] { "Pos Menge Faktor", "01.10 2.5" });
            File.Delete(output);
            var settings = new C123Defaults { Key = @"Software\talnorio\TXT2DA11" };
            settings.SetString("Last_Filename", input);
            settings.SetInteger("Pos_Column", 0);
            settings.SetInteger("Value_Column", 1);
            settings.SetInteger("Factor_Column", 2);
            settings.SetInteger("Bool_Ingore_1st_Line", 1);
            new C123Defaults { Key = @"Software\talnorio\REB" }.SetInteger("Int_DA11_Start_With_Page_Number", 41);

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the dot separates thousands, so reading 2.5 with the current culture
            // would give 25 and a record of 25000 instead of 2500.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Ui.Show(C123Yard.Examples.WelbebexModule.Dialog("txt2da11", null), "DA11 Speichern", output, "OK", "Schliessen");
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // 2.5 in thousandths, not 25
            Assert.Equal(new[] { "11   01.10  Z                       2500=                            0042A0" }, File.ReadAllLines(output));
        }
    }
}
