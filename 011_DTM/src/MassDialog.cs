/*
 * Collects the settings for a mass calculation, either between the main DTM and a second DTM
 * chosen from DtmManager or for the main DTM alone, and stores them in public fields before the
 * form closes. The constructor fills the combo box with every DTM except the main one, or forces
 * single-DTM mode when the manager lists one or fewer. OK checks the vertex count and the level
 * text, builds CreateParams and sets Operation to 1, while cancel sets it to 0. PolygonWithIslands
 * pairs an outer point ring with inner rings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Acad = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Globalization;

namespace DTM
{
    public partial class MassDialog : Form
    {
        /// <summary>
        /// Manager's DTM list with the main DTM removed, so combo box index i matches
        /// dtmInfoList[i].
        /// </summary>
        private List<DtmObjectInfo> dtmInfoList;
        /// <summary>
        /// Vertex count of the chosen second DTM; it stays 0 until a DTM is chosen, and OK rejects
        /// 0 in two-DTM mode.
        /// </summary>
        private int selectedDtmNumOfVertices;
        private string _mainDtmName;
        public string SelectedDtm;
        public int Operation;
        public string FilePath;
        public bool ReportFile;
        public bool SingleDtm;
        public DTM.CreateDTM.CreateDTMData CreateParams;
        public MassDialog(string mainDtm)
        {
            InitializeComponent();
            this._mainDtmName = mainDtm;
            // Both horizon checkboxes start unchecked, so the radio buttons and level box start
            // disabled.
            this.DrawHorizontChanged();
            // InitSelectedDtm reads index 1 when the main DTM comes first, so two-DTM mode needs
            // at least two entries.
            if (DtmManager.Instance.GetDtmListInfo().Count > 1)
            {
                this.InitSelectedDtm(mainDtm);
                this.RefreshDtmList(mainDtm);
            }
            else
            {
                // Setting Checked raises singleDtmCB_CheckedChanged, which leaves only the main
                // DTM name in the combo box and disables it.
                this.singleDtmCB.Checked = true;
                this.singleDtmCB.Enabled = false;
            }
            // Report path defaults to the active drawing's folder and base name, e.g. drawing
            // site.dwg gives "site Mass Report.txt" beside it.
            this.FilePath = Path.GetDirectoryName(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + "\\" + Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + " Mass Report.txt";
            this.checkBoxCreateTop.Text = "Höchster Z-Wert";
            this.checkBoxCreateBottom.Text = "Niedrigster Z-Wert";
            this.radioButtonTopMaxZ.Text = "Oben: MAX Z";
            this.radioButtonTopMinZ.Text = "Oben: MIN Z";
            this.radioButtonBottomMaxZ.Text = "Unten: MAX Z";
            this.radioButtonBottomMinZ.Text = "Unten: MIN Z";
            this.groupBoxCreateHorizont.Text = "Erstelle Delta/Differenz-Horizont";
        }

        private void selectFileBtn_Click(object sender, EventArgs e)
        {
            SaveFileDialog openFileDialog = new SaveFileDialog();
            openFileDialog.Filter = "Text format files (*.txt)|*.txt";
            openFileDialog.RestoreDirectory = true;
            // If the dialog is cancelled, the earlier FilePath is kept.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                FilePath = openFileDialog.FileName;
            }
        }

        private void selectDtmCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In single mode the combo box holds only the main DTM, which is not in dtmInfoList,
            // so its index would not match.
            if(singleDtmCB.Checked)
                return;
            ComboBox comboBox = sender as ComboBox;
            SelectedDtm = dtmInfoList[comboBox.SelectedIndex].Name;
            dtmNumOfPointsLB.Text = "Elemente: " + dtmInfoList[comboBox.SelectedIndex].NumberOfVertices.ToString();
            selectedDtmNumOfVertices = dtmInfoList[comboBox.SelectedIndex].NumberOfVertices;
        }

        private void RefreshDtmList(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            // When no name matches, mainDtmIndex stays 0 and the first entry is removed.
            var mainDtmIndex = 0;
            for (int i = 0; i < dtmInfoList.Count; i++)
            {
                if (dtmInfoList[i].Name == mainDtm)
                {
                    mainDtmIndex = i;
                    break;
                }
            }
            dtmInfoList.RemoveAt(mainDtmIndex);

            selectDtmCB.Items.Clear();

            if (dtmInfoList.Count > 0)
            {
                foreach (var dtm in dtmInfoList)
                {
                    selectDtmCB.Items.Add(dtm.Name);
                    // Only the entry matching SelectedDtm updates the label and vertex count;
                    // setting Text afterwards selects that item in the drop-down list.
                    if(dtm.Name == SelectedDtm)
                    {
                        dtmNumOfPointsLB.Text = "Elemente: " + dtm.NumberOfVertices.ToString();
                        selectedDtmNumOfVertices = dtm.NumberOfVertices;
                    }
                }
                selectDtmCB.Text = SelectedDtm;
            }
        }

        private void InitSelectedDtm(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            // Takes the first DTM unless it is the main one, then the second; e.g. list [A, B, C]
            // with main A gives B.
            SelectedDtm = dtmInfoList[0].Name == mainDtm ? dtmInfoList[1].Name : dtmInfoList[0].Name;
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            if (!singleDtmCB.Checked)
            {
                if (selectedDtmNumOfVertices == 0)
                {
                    MessageBox.Show("Keine Elemente im Modell!");
                    return;
                }
            }
            // TopMax is the default; the radio buttons share one group box, so at most one of the
            // following checks overrides it.
            this.CreateParams = new DTM.CreateDTM.CreateDTMData()
            {
                DrawTop = this.checkBoxCreateTop.Checked,
                DrawBottom = this.checkBoxCreateBottom.Checked,
                AlignmentPosition = DTM.CreateDTM.AlignmentPosition.TopMax,
            };
            if (this.radioButtonTopMinZ.Checked)
            {
                this.CreateParams.AlignmentPosition = DTM.CreateDTM.AlignmentPosition.TopMin;
            }
            if (this.radioButtonBottomMaxZ.Checked)
            {
                this.CreateParams.AlignmentPosition = DTM.CreateDTM.AlignmentPosition.BottomMax;
            }
            if (this.radioButtonBottomMinZ.Checked)
            {
                this.CreateParams.AlignmentPosition = DTM.CreateDTM.AlignmentPosition.BottomMin;
            }
            // The level text is parsed only when IsDrawn is set; otherwise AlignmentHeight keeps
            // its default.
            if (this.CreateParams.IsDrawn)
            {
                double hVal;
                // Invariant culture makes the dot the decimal separator: "2.5" gives 2.5, while
                // "2,5" fails and the dialog stays open.
                if (double.TryParse(this.textBoxAlignmentLevel.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out hVal))
                {
                    this.CreateParams.AlignmentHeight = hVal;
                }
                else
                {
                    MessageBox.Show("Height must be a number!");
                    return;
                }
            }
            ReportFile = reportCB.Checked;
            SingleDtm = singleDtmCB.Checked;
            // 1 marks an accepted dialog; cancel sets 0, which is also the value if the form is
            // closed any other way.
            Operation = 1;
            this.Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Operation = 0;
            this.Close();
        }

        private void singleDtmCB_CheckedChanged(object sender, EventArgs e)
        {
            if (singleDtmCB.Checked)
            {
                selectDtmCB.Items.Clear();
                selectDtmCB.Items.Add(_mainDtmName);
                selectDtmCB.Text = _mainDtmName;
                selectDtmCB.Enabled = false;
                dtmNumOfPointsLB.Text = "";
            }
            else
            {
                selectDtmCB.Enabled = true;
                // Unchecking rebuilds the list from the manager and resets the choice to the
                // default second DTM.
                InitSelectedDtm(_mainDtmName); 
                RefreshDtmList(_mainDtmName);
            }
        }

        private void checkBoxCreateTop_CheckedChanged(object sender, EventArgs e)
        {
            this.DrawHorizontChanged();
        }

        private void checkBoxCreateBottom_CheckedChanged(object sender, EventArgs e)
        {
            this.DrawHorizontChanged();
        }

        private void DrawHorizontChanged()
        {
            // Either checkbox enables the alignment choice and the level box.
            bool enabled = this.checkBoxCreateTop.Checked || this.checkBoxCreateBottom.Checked;
            this.radioButtonTopMinZ.Enabled = enabled;
            this.radioButtonTopMaxZ.Enabled = enabled;
            this.radioButtonBottomMaxZ.Enabled = enabled;
            this.radioButtonBottomMinZ.Enabled = enabled;
            this.textBoxAlignmentLevel.Enabled = enabled;
        }
    }

    /// <summary>
    /// Outer boundary points plus a list of inner boundaries, each as a list of 3D points.
    /// </summary>
    public class PolygonWithIslands
    {
        public List<Autodesk.AutoCAD.Geometry.Point3d> Polygon { get; set; }
        public List<List<Autodesk.AutoCAD.Geometry.Point3d>> Islands { get; set; }
    }
}
