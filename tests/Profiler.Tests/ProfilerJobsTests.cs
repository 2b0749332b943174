using System.IO;
using System.Linq;
using System.Windows.Forms;
using Format066Holder;
using Profiler.Enums;
using Profiler.Forms;
using Profiler.Select;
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
    }
}
