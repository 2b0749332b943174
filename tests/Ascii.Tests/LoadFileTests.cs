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
    }
}
