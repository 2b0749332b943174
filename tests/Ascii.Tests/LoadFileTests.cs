using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _123ASCII;
using AcadHost;
using Xunit;

namespace Ascii.Tests
{
    /// <summary>Step 1 "Datei Einlesen" (FileLoadAndFormatting.LoadFile) in the host, answered from the script.</summary>
    public class LoadFileTests
    {
        internal static readonly System.Reflection.Assembly Plugin = typeof(AsciiTestCommands).Assembly;

        internal static string Input(string name) => Path.Combine(Path.GetDirectoryName(Plugin.Location), "Ascii.Tests", name);

        static string FormatFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "TALNORIO", "123ASCII");

        [Fact]
        public void FixedWidthsFromASavedFormatWithDecimalPointsAndNumbers()
        {
            Directory.CreateDirectory(FormatFolder);
            string format = Path.Combine(FormatFolder, "asciitest-widths.fmt");
            File.WriteAllText(format, "#\n0\n8 6 10\n0 2 2 2\n");
            try
            {
                using (new FormDriver().On<FileLoadAndFormatting>(f =>
                {
                    var files = FormDriver.Find<ComboBox>(f, "comboBoxFormatFiles");
                    files.SelectedIndex = files.FindStringExact("asciitest-widths.fmt");
                    FormDriver.Find<CheckBox>(f, "checkBoxCreatePointNumbers").Checked = true;
                    FormDriver.Find<TextBox>(f, "textBoxStartPointNumber").Text = "7";
                }))
                    Host.Run("ATLOAD\n" + Input("fixed.txt") + "\nZuweisen\nDezimal-Punkte Einfügen\n\nOK\n", null, Plugin);
            }
            finally
            {
                File.Delete(format);
            }

            var table = AsciiTestCommands.Loaded.GetTable();
            Assert.Equal(new[] { "7", "P1", "1000.00", "2000.00", "100.50" }, table[0]);
            Assert.Equal(new[] { "8", "P2", "1010.00", "2000.00", "101.00" }, table[1]);
            Assert.Equal(Path.GetFullPath(Input("fixed.txt")), FileHandler.Instance.GetLastUsedInputFile());
        }
    

        [Fact]
        public void BlanksAndCommentCharacters_OkOnlyAfterZuweisen()
        {
            HostResult run;
            string preview = null;
            Func<FileLoadAndFormatting, RichTextBox> previewBox = f => FormDriver.Find<RichTextBox>(f, "richTextBoxColumnsSeparated");
            using (new FormDriver().On<FileLoadAndFormatting>(f =>
            {
                FormDriver.Find<TextBox>(f, "textBoxComment").Text = "# *";
                FormDriver.Find<RadioButton>(f, "radioButtonBlank").Checked = true;
            }).On<FileLoadAndFormatting>(f => preview = previewBox(f).Text, f => previewBox(f).Text.Length > 0))
                // OK before the columns are split: "Bitte zunächst Spalten Zuweisen!", the form stays
                run = Host.Run("ATLOAD\n" + Input("points.txt") + "\nOK\nOK\nZuweisen\nOK\n", null, Plugin);

            Assert.Equal(2, run.Output.Split('\n').Count(l => l.StartsWith("Dialog \"123ASCII Datei Einlesen - Schritt 1\": OK")));
            var loaded = AsciiTestCommands.Loaded;
            // the header, the empty row and the row starting with * are comments
            Assert.Equal(new[] { true, false, false, true, true, false, false }, loaded.GetCommentMask());
            Assert.Equal(new[] { "B1", "1010.00", "2010.00", "-", "BAUM" }, loaded.GetTable()[5]);
            Assert.Equal(6, loaded.GetTable()[2].Count);
            // the preview: comment rows whole, the cells of the others divided
            Assert.StartsWith("# Name X Y Z Art Verbindung\nP1   |   1000.00   |   2000.00   |   100.50   |   SCH   |   \n", preview);
        }

        [Fact]
        public void FileOfCommentsOnlyShowsNoValidLines()
        {
            string file = Path.Combine(Path.GetTempPath(), "asciitests-comments.txt");
            AsciiTestCommands.Loaded = null;
            File.WriteAllText(file, "# Name X Y\n# P1 1000 2000\n");
            object guide = null;
            // the index guide once the comment character leaves no valid line: its one column
            using (new FormDriver().On<FileLoadAndFormatting>(f => guide = FormDriver.Find<DataGridView>(f, "dataGridViewIndexes").Rows[0].Cells[0].Value,
                f => FormDriver.Find<DataGridView>(f, "dataGridViewIndexes").ColumnCount == 1))
                Host.Run("ATLOAD\n" + file + "\ntextBoxComment=#\nZuweisen\nOK\n", null, Plugin);
            Assert.Equal("Keine Linien in Datei vorhanden.", guide);
            Assert.Equal(new[] { true, true }, AsciiTestCommands.Loaded.GetCommentMask());
        }

        [Fact]
        public void CharacterDividerKeepsEmptyCellsAndDecimalPoints()
        {
            string file = Path.Combine(Path.GetTempPath(), "asciitests-points.csv");
            File.WriteAllText(file, "P1;;123456;-5;7.5\n");
            Host.Run("ATLOAD\n" + file + "\nBenutzerdefiniert (, ; -)\ntextBoxCustom=;\nZuweisen\nOK\n", null, Plugin);
            var controller = AsciiTestCommands.Loaded;
            // the empty cell between two dividers keeps its place: the columns after it stay aligned
            Assert.Equal(new[] { "P1", "", "123456", "-5", "7.5" }, controller.GetTable()[0]);

            // a point goes before the last places digits (padded with 0); a cell with one already keeps it
            controller.InsertDecimalPoints(new[] { 0, 0, 3, 2, 2 });
            Assert.Equal(new[] { "P1", "", "123.456", "-0.05", "7.5" }, controller.GetTable()[0]);
        }
    }
}
