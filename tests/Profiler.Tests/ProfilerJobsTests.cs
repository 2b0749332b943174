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
        public void SelectedStationsAndLevellinesAreDrawn()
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
                Assert.Equal(new[] { 16.06, 40.0 }, Selection.SelectedStations.Select(s => s.DistanceOfStation));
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
        public void SavesBothOrdersOf066AndThePdfTable()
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
                Assert.Equal(new[] { 0.0, 16.06, 40.0 }, axis.GetStations().Select(s => s.Distance));
                Station066 expected = original.GetAllAxes()[0].GetStations()[2];
                foreach (int level in new[] { 10, 20 })
                {
                    Assert.Equal(expected.GetLevel(level).GetPoints(), axis.GetStations()[2].GetLevel(level).GetPoints());
                }
            }
            string[] stationLines = File.ReadAllLines(byStations), levelLines = File.ReadAllLines(byLevels);
            Assert.Equal(stationLines.OrderBy(l => l), levelLines.OrderBy(l => l));
            Assert.NotEqual(stationLines, levelLines);
            // The station table of line 20: each station's distance, axis height, width and slope.
            PdfSharp.Pdf.PdfPage page = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import).Pages[0];
            string table = System.Text.Encoding.GetEncoding(28591).GetString(page.Contents.Elements.GetDictionary(0).Stream.UnfilteredValue);
            foreach (string cell in new[] { "(0.000)", "(16.060)", "(23.940)", "(40.000)", "(100.500)", "(101.000)", "(101.500)", "(3.500)", "(- 2.0)" })
            {
                Assert.Contains(cell, table);
            }
        }

        [Fact]
        public void PdfTableGoesOnWithTheDifferenceRowOnTheNextPage()
        {
            // 23 stations with the levels of road.066's first one: 10 m apart up to 200, then
            // 207.5 and 220. A page holds 41 rows, so the first one ends on the value row of the
            // station at 200; the gap of 7.5 to the next one opens the second page.
            string[] first = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "ProfilerTests", "road.066")).Take(3).ToArray();
            int[] distances = Enumerable.Range(0, 21).Select(i => i * 10000).Concat(new[] { 207500, 220000 }).ToArray();
            string[] lines = distances.SelectMany(d => first.Select(l => l.Substring(0, 9) + d.ToString().PadLeft(9) + l.Substring(18))).ToArray();
            string pdf = Path.Combine(Ui.Dir, "pages.pdf");
            File.Delete(pdf);
            Ui.Run("pages", form =>
            {
                ChooseLines(0, 0);
                Ui.AnswerFile(pdf);
                Ui.Click(form, "buttonPDFExport");
            }, lines: lines);

            PdfSharp.Pdf.PdfDocument document = PdfSharp.Pdf.IO.PdfReader.Open(pdf, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);
            string[] tables = document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(page =>
                System.Text.Encoding.GetEncoding(28591).GetString(page.Contents.Elements.GetDictionary(0).Stream.UnfilteredValue)).ToArray();
            Assert.Equal(2, tables.Length);
            Assert.Contains("(200.000)", tables[0]);
            Assert.DoesNotContain("(7.500)", tables[0]);
            Assert.Contains("(7.500)", tables[1]);
            Assert.Contains("(12.500)", tables[1]);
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

        /// <summary> Adds a line between two points through the line dialog. </summary>
        internal static void AddLine(MainForm form, string name, string start, string end)
        {
            Ui.Tab(form, "tabPageLines");
            Ui.Answer<LineForm>(line =>
            {
                line.textBoxName.Text = name;
                line.comboBoxStartPoint.SelectedItem = start;
                line.comboBoxEndPoint.SelectedItem = end;
                line.buttonOK_Click(null, null);
            });
            Ui.Click(form, "buttonAddLine");
        }

        /// <summary> Adds the intersection of two lines through its dialog and applies it to the current station. </summary>
        internal static void AddIntersection(MainForm form, string name, string first, string second)
        {
            Ui.Tab(form, "tabPageIntersection");
            Ui.Answer<IntersectionPointForm>(intersection =>
            {
                intersection.textBoxName.Text = name;
                intersection.comboBoxFirstLine.SelectedItem = first;
                intersection.comboBoxSecondLine.SelectedItem = second;
                intersection.buttonOK_Click(null, null);
            });
            Ui.Click(form, "buttonAddIntersectionPoint");
            form.DataGridViewIntersection.CurrentCell = form.DataGridViewIntersection.Rows[0].Cells[0];
            Ui.Click(form, "buttonApplyIntersectionPointCurrent");
        }

        private static bool HasPoint(int station, string name)
        {
            return Provider.Instance.GetAllAxes()[0].GetAllStations()[station].GetPointForEdit(name, DisplaySide.LEFT) != null;
        }

        [Fact]
        public void ConstructionTemplateAndJournalAreReplayed()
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

        [Fact]
        public void ConstructionsThroughTheirDialogsAndCutAndFill()
        {
            string cns = Path.Combine(Ui.Dir, "job2.cns");
            File.Delete(cns);
            Ui.Run("job2", form =>
            {
                Ui.Find<RadioButton>(form, "radioButtonSingleSelection").Checked = true;
                Construction.Station station = Selection.SelectedStation;
                AddPoint(form, "P1", "A", "-5", "3");

                AddLine(form, "L1", "A", "P1");

                Ui.Tab(form, "tabPageArcs");
                Ui.Answer<ArcForm>(arc =>
                {
                    arc.textBoxName.Text = "B1";
                    arc.comboBoxFromPoint.SelectedItem = "P1";
                    arc.textBoxNumberOfPoints.Text = "4";
                    arc.textBoxLenght.Text = "2";
                    arc.textBoxDepth.Text = "0.5";
                    arc.buttonOK_Click(null, null);
                });
                Ui.Click(form, "buttonAddArc");

                Ui.Tab(form, "tabPagePoints");
                Ui.Answer<MiddlePointForm>(middle =>
                {
                    middle.textBoxName.Text = "M1";
                    middle.comboBoxFromPoint.SelectedItem = "A";
                    middle.numericUpDownAngle.Value = -45;
                    middle.textBoxLenght.Text = "1";
                    middle.buttonOK_Click(null, null);
                });
                Ui.Click(form, "buttonAddMiddlePoint");

                Ui.Tab(form, "tabPagePolylines");
                Ui.Answer<PolylineForm>(polyline =>
                {
                    foreach (DataGridViewRow row in polyline.DataGridViewPoints.Rows)
                    {
                        if ((string)row.Cells[0].Value == "L" || (string)row.Cells[0].Value == "P1")
                        {
                            polyline.DataGridViewPoints.CurrentCell = row.Cells[0];
                            polyline.buttonAdd.PerformClick();
                        }
                    }
                    polyline.buttonOK_Click(null, null);
                });
                Ui.Click(form, "buttonAddPolyline");
                Ui.Click(form, "buttonApplyPolyline");

                Ui.Tab(form, "tabPageConditions");
                Ui.Answer<ConditionForm>(condition =>
                {
                    condition.textBoxName.Text = "C1";
                    condition.comboBoxPoint1.SelectedItem = "GroundLevel";
                    condition.comboBoxPoint2.SelectedItem = "P1";
                    condition.buttonOK_Click(null, null);
                });
                Ui.Click(form, "buttonAddCondition");

                AddIntersection(form, "I1", "L1", "GroundLevel");

                Assert.NotNull(station.GetLineForEdit("L1", DisplaySide.LEFT));
                Assert.NotNull(station.GetArcForEdit("B1", DisplaySide.LEFT));
                Assert.NotNull(station.GetPointForEdit("M1", DisplaySide.MIDDLE));
                Assert.True(station.DoesLevellineExists(21));
                Assert.True(Condition.Conditions.Instance.DoesConditionExist("C1", DisplaySide.LEFT));
                // GroundLevel > P1 is false: the ground below P1 (99.851) lies under P1 (100.238).
                Assert.False(Condition.Conditions.Instance.ConditionValue("C1", DisplaySide.LEFT, station));
                // L1 falls 5° from A (100.5) and meets no ground segment: I1 lies on the ground's
                // level extension beyond its last point (12, 99.2), at x = 1.3 / tan 5°.
                Format066Holder.Point2D i1 = station.GetPointForEdit("I1", DisplaySide.LEFT).Position;
                Assert.Equal(1.3 / System.Math.Tan(System.Math.PI / 36), i1.X, 3);
                Assert.Equal(99.2, i1.Y, 3);

                Ui.Tab(form, "tabPageConstruction");
                Ui.AnswerFile(cns);
                Ui.Click(form, "buttonSaveConstruction");
            });

            // Cut and fill, on the next start, with the default conditions: each station falls in
            // one of the four classes and gets that class's template (here the same one for all).
            Ui.Run("job2", form =>
            {
                Ui.Answer<CutAndFillForm>(cutAndFill =>
                {
                    cutAndFill.textBoxFF.Text = cutAndFill.textBoxFC.Text = cutAndFill.textBoxCF.Text = cutAndFill.textBoxCC.Text = cns;
                    cutAndFill.listBoxLeftCondition.SelectedIndex = 0;
                    cutAndFill.listBoxRightCondition.SelectedIndex = 0;
                    cutAndFill.buttonApply_Click(null, null);
                });
                Ui.Tab(form, "tabPageConstruction");
                Ui.Click(form, "buttonCutAndFill1");
                Assert.True(Condition.Conditions.Instance.DoesConditionExist(BasicObjectsNames.CutAndFillCondition, DisplaySide.RIGHT));
                Assert.Equal(new[] { "FILL/FILL", "FILL/CUT", "CUT/FILL", "CutCut" }, Selection.SelectionHistory.Select(h => h.Name));
                Assert.True(HasPoint(0, "P1") && HasPoint(1, "P1") && HasPoint(2, "P1"));
            });
        }

        [Fact]
        public void Load066WithFewerStationsChangesNoStation()
        {
            // Level 30 for the first two of the three stations only.
            string file = Path.Combine(Ui.Dir, "two-stations.066");
            File.WriteAllLines(file, new[]
            {
                "66     30        0 1   -3500 100400       0 100450    3500 100400",
                "66     30    16060 1   -3500 100900       0 100950    3500 100900",
            });
            Ui.Run("load066", form =>
            {
                Ui.Tab(form, "tabPageLevellines");
                Ui.AnswerFile(file);
                Ui.AnswerMessageBox("OK");
                Ui.Click(form, "buttonLoad66File");
                Assert.DoesNotContain(Provider.Instance.GetAllAxes()[0].GetAllStations(), s => s.DoesLevellineExists(30));
            });
        }

        [Fact]
        public void EditedConditionKeepsItsSecondPoint()
        {
            Ui.Run("condition", form =>
            {
                Ui.Find<RadioButton>(form, "radioButtonSingleSelection").Checked = true;
                AddPoint(form, "P1", "A", "-5", "3");
                Ui.Tab(form, "tabPageConditions");
                Ui.Answer<ConditionForm>(condition =>
                {
                    condition.textBoxName.Text = "C1";
                    condition.comboBoxPoint1.SelectedItem = "GroundLevel";
                    condition.comboBoxPoint2.SelectedItem = "P1";
                    condition.buttonOK_Click(null, null);
                });
                Ui.Click(form, "buttonAddCondition");

                // Only the comparison changes, to GroundLevel < P1; a dialog that refuses is closed.
                form.DataGridViewConditions.CurrentCell = form.DataGridViewConditions.Rows.Cast<DataGridViewRow>().First(r => ((ID)r.Tag).ObjectName == "C1").Cells[0];
                Ui.Answer<ConditionForm>(condition =>
                {
                    condition.comboBoxOperation.SelectedIndex = 5;
                    condition.buttonOK_Click(null, null);
                    if (condition.DialogResult != DialogResult.OK)
                    {
                        condition.Close();
                    }
                });
                Ui.Click(form, "buttonEditCondition");
                Assert.Equal("P1", Condition.Conditions.Instance.GetCondition("C1", DisplaySide.LEFT).SecondPoint);
                Assert.True(Condition.Conditions.Instance.ConditionValue("C1", DisplaySide.LEFT, Selection.SelectedStation));
            });
        }

        [Fact]
        public void CrownKeepsItsAxisPointWhenAnotherLevelFailsTheCrownShape()
        {
            // Level 30 at every station has two points at the axis (x = 0), so it is no crown
            // candidate; the crown is the default level 20, axis point the second of three.
            string road = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "ProfilerTests", "road.066");
            string[] lines = File.ReadAllLines(road).Concat(new[]
            {
                "66     30        0 1   -5000 100000   -3000 100100       0 100200       0 100300",
                "66     30        0 2    4000 100400",
                "66     30    16060 1   -5000 100000   -3000 100100       0 100200       0 100300",
                "66     30    16060 2    4000 100400",
                "66     30    40000 1   -5000 100000   -3000 100100       0 100200       0 100300",
                "66     30    40000 2    4000 100400",
            }).ToArray();
            Ui.Run("crown", form =>
            {
                Assert.Equal(20, Construction.Level.CrownOfTheRoad);
                // A new level (the humus line), then the crown candidates as the crown list reads them.
                Ui.Find<TextBox>(form, "textBoxOffset").Text = "0.3";
                Ui.Click(form, "buttonCreateHumus");
                Assert.DoesNotContain(30, Construction.Level.GetLevellinesForCOTR());
                foreach (Construction.Station station in Provider.Instance.GetAllAxes()[0].GetAllStations())
                {
                    Assert.Equal(station.GetCrownOfTheRoadPoints(), station.StationLevel.GetCrownOfTheRoadPoints());
                }
            }, lines: lines);
        }

        [Fact]
        public void LevelMissingFromTheStationsKeepsTheChosenLevels()
        {
            // The first run on road.066 with level 30 takes it as the default humus line; the next
            // run on road.066 alone replays that choice from the journal.
            string road = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "ProfilerTests", "road.066");
            string[] lines = File.ReadAllLines(road).Concat(new[]
            {
                "66     30        0 1   -3500 100400       0 100450    3500 100400",
                "66     30    16060 1   -3500 100900       0 100950    3500 100900",
                "66     30    40000 1   -3500 101400       0 101450    3500 101400",
            }).ToArray();
            Ui.Run("missing", form => Assert.Equal(30, Construction.Level.HumusLevel), lines: lines);
            Ui.AnswerMessageBox("Yes");
            Ui.Run("missing", form =>
            {
                // The refused levels leave the chosen ones, which every station still reads.
                Construction.Station station = Provider.Instance.GetAllAxes()[0].GetAllStations()[0];
                Assert.Null(station.GetHumuslinePoints());
                Assert.Throws<System.Exception>(() => Provider.Instance.SetGroundLevel(30));
                Assert.Throws<System.Exception>(() => Provider.Instance.SetCrownOfTheRoad(30));
                Assert.Equal(7, station.GetGroundlevelPoints().Count);
                Assert.Equal(3, station.GetCrownOfTheRoadPoints().Count);
            }, keepJournal: true);
        }

        [Fact]
        public void LeftIntersectionMeetsTheGroundSegmentAcrossTheAxis()
        {
            // The ground's only point right of the axis is its last one, (4, 100.9); the line falls
            // 45° from A (0, 100.5) to the left and meets the ground between -6 and 4.
            string[] lines =
            {
                "66     10        0 1  -12000  99200   -6000  99700    4000 100900",
                "66     20        0 1   -3500 100430       0 100500    3500 100430",
            };
            Ui.Run("leftcross", form =>
            {
                Ui.Find<RadioButton>(form, "radioButtonSingleSelection").Checked = true;
                Construction.Station station = Selection.SelectedStation;
                AddPoint(form, "P1", "A", "-45", "3");
                AddLine(form, "L1", "A", "P1");
                AddIntersection(form, "I1", "L1", "GroundLevel");
                // The ground there is 100.42 - 0.12 x (left side, x to the left), the line 100.5 - x.
                Format066Holder.Point2D i1 = station.GetPointForEdit("I1", DisplaySide.LEFT).Position;
                Assert.Equal(0.08 / 0.88, i1.X, 2);
                Assert.Equal(100.5 - 0.08 / 0.88, i1.Y, 2);
            }, lines: lines);
        }

        [Fact]
        public void HumusLineIsTheGroundLevelMovedDownInEveryStation()
        {
            Ui.Run("humus", form =>
            {
                Ui.Find<TextBox>(form, "textBoxOffset").Text = "0.3";
                Ui.Click(form, "buttonCreateHumus");
                Assert.Equal(21, Construction.Level.HumusLevel);
                foreach (Construction.Station station in Provider.Instance.GetAllAxes()[0].GetAllStations())
                {
                    var ground = station.GetGroundlevelPoints();
                    var humus = station.GetHumuslinePoints();
                    Assert.Equal(ground.Select(p => p.X), humus.Select(p => p.X));
                    Assert.Equal(ground.Select(p => p.Y - 0.3), humus.Select(p => p.Y));
                }
            });
        }
    }
}
