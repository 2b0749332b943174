using System.IO;
using System.Linq;
using System.Windows.Forms;
using Format066Holder;
using Profiler.Enums;
using Profiler.Forms;
using Profiler.Select;
using Profiler.Settings;
using Xunit;

namespace Profiler.Tests
{
    /// <summary>
    /// The program's jobs, each from its start on road.066 (three stations, level lines 10 and 20).
    /// </summary>
    public class ProfilerJobsTests
    {
        /// <summary> Selects stations first..last in the selection window under the name. </summary>
        internal static void NewSelection(MainForm form, string name, int first, int last)
        {
            Ui.Answer<SelectionForm>(selection =>
            {
                Ui.Find<TextBox>(selection, "textBoxStartID").Text = first.ToString();
                Ui.Find<TextBox>(selection, "textBoxEndID").Text = last.ToString();
                Ui.Click(selection, "buttonAddRange");
                Ui.Find<TextBox>(selection, "textBoxSelectionName").Text = name;
                Ui.Click(selection, "buttonSelect");
            });
            Ui.Click(form, "buttonNewSelection");
        }

        [Fact]
        public void Job1_SelectedStationsAndLevellinesAreDrawn()
        {
            Ui.Run("job1", form =>
            {
                Ui.Find<RadioButton>(form, "radioButtonSingleSelection").Checked = true;
                Assert.Equal(0.0, Selection.SelectedStation.DistanceOfStation);
                Ui.Check(form.CheckedListBoxLevellines, "10 ", false);
                Ui.Check(form.CheckedListBoxLevellines, "20 ", false);
                int empty = Ui.DrawnPixels((System.Drawing.Bitmap)form.PictureBoxMiddleLayer.Image);
                Ui.Check(form.CheckedListBoxLevellines, "10 ", true);
                Assert.True(Ui.DrawnPixels((System.Drawing.Bitmap)form.PictureBoxMiddleLayer.Image) > empty + 200);

                NewSelection(form, "last two", 1, 2);
                Assert.Equal(SelectionOptions.MULTIPLE, Selection.SelectedType);
                Assert.Equal(new[] { 20.0, 40.0 }, Selection.SelectedStations.Select(s => s.DistanceOfStation));
                Assert.True(Ui.DrawnPixels((System.Drawing.Bitmap)form.PictureBoxMiddleLayer.Image) > empty + 200);
            });
        }

        /// <summary> Answers the left-and-right line choice of the PDF export with the nth items. </summary>
        internal static void ChooseLines(int left, int right)
        {
            Ui.Answer<SimpleItemsSelection>(choice =>
            {
                Ui.Find<ListBox>(choice, "listBox1").SelectedIndex = left;
                Ui.Find<ListBox>(choice, "listBox2").SelectedIndex = right;
                Ui.Click(choice, "buttonOk");
            });
        }

        [Fact]
        public void Job4_SavesBothOrdersOf066AndThePdfTable()
        {
            string byStations = Path.Combine(Ui.Dir, "job4-stations.066");
            string byLevels = Path.Combine(Ui.Dir, "job4-levels.066");
            string pdf = Path.Combine(Ui.Dir, "job4.pdf");
            foreach (string file in new[] { byStations, byLevels, pdf })
            {
                File.Delete(file);
            }
            Ui.Run("job4", form =>
            {
                Ui.AnswerFile(byStations);
                Ui.Click(form, "buttonExport066File");
                Ui.Find<RadioButton>(form, "radioButtonExport66ByLevels").Checked = true;
                Ui.AnswerFile(byLevels);
                Ui.Click(form, "buttonExport066File");
                ChooseLines(0, 0);
                Ui.AnswerFile(pdf);
                Ui.Click(form, "buttonPDFExport");
            });

            AxesHolder original = File066.LoadFile(Path.Combine(Ui.Dir, "job4.066"));
            foreach (string file in new[] { byStations, byLevels })
            {
                Axis066 axis = File066.LoadFile(file).GetAllAxes()[0];
                Assert.Equal(new[] { 0.0, 20.0, 40.0 }, axis.GetStations().Select(s => s.Distance));
                Station066 expected = original.GetAllAxes()[0].GetStations()[2];
                foreach (int level in new[] { 10, 20 })
                {
                    Assert.Equal(expected.GetLevel(level).GetPoints(), axis.GetStations()[2].GetLevel(level).GetPoints());
                }
            }
            string[] stationLines = File.ReadAllLines(byStations), levelLines = File.ReadAllLines(byLevels);
            Assert.Equal(stationLines.OrderBy(l => l), levelLines.OrderBy(l => l));
            Assert.NotEqual(stationLines, levelLines);
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
        }

        /// <summary> Adds a point of the left side from A through the point dialog. </summary>
        internal static void AddPoint(MainForm form, string name, string from, string degrees, string length)
        {
            Ui.Tab(form, "tabPageConstruction");
            Ui.Tab(form, "tabPagePoints");
            Ui.Answer<PointForm>(point =>
            {
                point.textBoxName.Text = name;
                point.comboBoxFromPoint.SelectedItem = from;
                point.comboBoxParameter.SelectedIndex = 2;
                point.textBoxValue.Text = degrees;
                point.textBoxLenght.Text = length;
                point.buttonOK_Click(null, null);
            });
            Ui.Click(form, "buttonAddPoint");
        }

        private static bool HasPoint(int station, string name)
        {
            return Provider.Instance.GetAllAxes()[0].GetAllStations()[station].GetPointForEdit(name, DisplaySide.LEFT) != null;
        }

        [Fact]
        public void Job3_ConstructionTemplateAndJournalAreReplayed()
        {
            string cns = Path.Combine(Ui.Dir, "job3.cns");
            File.Delete(cns);
            Ui.Run("job3", form =>
            {
                Ui.Find<RadioButton>(form, "radioButtonSingleSelection").Checked = true;
                AddPoint(form, "P1", "A", "-5", "3");
                Assert.True(HasPoint(0, "P1"));
                Ui.AnswerFile(cns);
                Ui.Click(form, "buttonSaveConstruction");

                NewSelection(form, "rest", 1, 2);
                Ui.AnswerFile(cns);
                Ui.Click(form, "buttonLoadConstruction");
                Assert.True(HasPoint(1, "P1") && HasPoint(2, "P1"));
            });
            Assert.Contains("<CONSTRUCTION>", File.ReadAllText(cns));
            Assert.Contains("P1", File.ReadAllText(AppSettings.DefaultProjectFolder + "job3.123prj"));

            // The next start on the same drawing loads the journal and replays it.
            Ui.AnswerMessageBox("Yes");
            Ui.Run("job3", form =>
            {
                Assert.True(HasPoint(0, "P1") && HasPoint(1, "P1") && HasPoint(2, "P1"));
            }, keepJournal: true);
        }
    }
}
