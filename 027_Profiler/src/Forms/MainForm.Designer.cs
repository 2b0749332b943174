namespace Profiler.Forms
{
    partial class MainForm
    {
        private void SetText()
        {
            SuspendLayout();
            Text = Language.MainFormText.ProgramName + " v2.1";
            radioButtonRanges.Text = Language.MainFormText.RBSelectionStation;
            radioButtonSingleSelection.Text = Language.MainFormText.RBSingleStation;
            radioButtonMasterSelection.Text = Language.MainFormText.RBMasterStation;
            groupBoxSelection.Text = Language.MainFormText.RBSelectionStation;
            labelSelectionName.Text = Language.MainFormText.LSelectionName;
            buttonNewSelection.Text = Language.MainFormText.BNewSelection;
            dataGridViewStationRanges.Columns[0].HeaderText = Language.MainFormText.DGVAxisName;
            dataGridViewStationRanges.Columns[1].HeaderText = Language.MainFormText.DGVFromPoint;
            dataGridViewStationRanges.Columns[2].HeaderText = Language.MainFormText.DGVToPoint;
            tabPageLevellines.Text = Language.MainFormText.TabLevellines;
            tabPageConstruction.Text = Language.MainFormText.TabConstruction;
            dataGridViewLevellines.Columns[0].HeaderText = Language.MainFormText.DGVLevellineName;
            dataGridViewLevellines.Columns[1].HeaderText = Language.MainFormText.DGVLevellineLevel;
            dataGridViewLevellines.Columns[2].HeaderText = Language.MainFormText.DGVLevellineNumber;
            dataGridViewLevellines.Columns[3].HeaderText = Language.MainFormText.DGVLevellinePoint1;
            dataGridViewLevellines.Columns[4].HeaderText = Language.MainFormText.DGVLevellinePoint2;
            dataGridViewLevellines.Columns[5].HeaderText = Language.MainFormText.DGVLevellinePoint3;
            dataGridViewLevellines.Columns[6].HeaderText = Language.MainFormText.DGVLevellinePoint4;
            None = Language.MainFormText.CBNothingSelected;
            labelHumusOffset.Text = Language.MainFormText.LOffset;
            buttonCreateHumus.Text = Language.MainFormText.BCreateHumus;
            groupBoxcrownOfTheRoad.Text = Language.MainFormText.GBCrownOfTheRoad;
            groupBoxGroundLevel.Text = Language.MainFormText.GBGroundlevel;
            groupBoxHumusLine.Text = Language.MainFormText.GBHumusLine;
            checkBoxDrawCrownOfTheRoad.Text = Language.MainFormText.CBDraw;
            checkBoxDrawGroundLevel.Text = Language.MainFormText.GBGroundlevel;
            checkBoxDrawHumusLine.Text = Language.MainFormText.GBHumusLine;
            buttonLoad66File.Text = Language.MainFormText.BLoad66File;
            buttonExport066File.Text = Language.MainFormText.BExport66File;
            groupBoxExport066File.Text = Language.MainFormText.GB66Export;
            labelExport.Text = Language.MainFormText.LExport;
            labelDrawLevelline.Text = Language.MainFormText.LDrawLevelline;
            buttonSaveConstruction.Text = Language.MainFormText.BSaveConstruction;
            buttonLoadConstruction.Text = Language.MainFormText.BLoadConstruction;
            buttonCutAndFill1.Text = Language.MainFormText.BCutAndFill;
            buttonLoadedCnsFiles.Text = Language.MainFormText.BLoadedCnsFiles;
            radioButtonExport66ByLevels.Text = Language.MainFormText.RBExportLevels66;
            radioButtonExport66ByStations.Text = Language.MainFormText.RBExportStations66;
            tabPagePoints.Text = Language.MainFormText.TabPoints;
            tabPageLines.Text = Language.MainFormText.TabLines;
            tabPageArcs.Text = Language.MainFormText.TabArcs;
            tabPagePolylines.Text = Language.MainFormText.TabPolylines;
            tabPageConditions.Text = Language.MainFormText.TabConditions;
            tabPageIntersection.Text = Language.MainFormText.TabIntersection;
            labelShowSide.Text = Language.MainFormText.LShow;
            radioButtonDisplayBothSides.Text = Language.MainFormText.RBBothSide;
            radioButtonDisplayLeftSide.Text = Language.MainFormText.RBLeftSide;
            radioButtonDisplayRightSide.Text = Language.MainFormText.RBRightSide;
            labelDrawLabels.Text = Language.MainFormText.LLabels;
            checkBoxDrawAllLabels.Text = Language.MainFormText.CBAll;
            checkBoxDrawPointLabels.Text = Language.MainFormText.CBPoints;
            checkBoxDrawLineLabels.Text = Language.MainFormText.CBLines;
            checkBoxDrawArcLabels.Text = Language.MainFormText.CBArcs;
            checkBoxDrawPolylineLabels.Text = Language.MainFormText.CBPolylines;
            labelDrawObjects.Text = Language.MainFormText.LDraw;
            checkBoxDrawPoints.Text = Language.MainFormText.CBPoints;
            checkBoxDrawLines.Text = Language.MainFormText.CBLines;
            checkBoxDrawArcs.Text = Language.MainFormText.CBArcs;
            checkBoxDrawPolylines.Text = Language.MainFormText.CBPolylines;
            dataGridViewPoints.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewPoints.Columns[1].HeaderText = Language.MainFormText.DGVPrefix;
            dataGridViewPoints.Columns[2].HeaderText = Language.MainFormText.DGVName;
            dataGridViewPoints.Columns[3].HeaderText = Language.MainFormText.DGVFromPoint;
            dataGridViewPoints.Columns[4].HeaderText = Language.MainFormText.DGVSide;
            dataGridViewPoints.Columns[5].HeaderText = Language.MainFormText.DGVLenghtTF;
            dataGridViewPoints.Columns[6].HeaderText = Language.MainFormText.DGVParameter;
            dataGridViewPoints.Columns[7].HeaderText = Language.MainFormText.DGVValueTF;
            dataGridViewPoints.Columns[8].HeaderText = Language.MainFormText.DGVCondition;
            dataGridViewPoints.Columns[9].HeaderText = Language.MainFormText.DGVDraw;
            dataGridViewPoints.Columns[10].HeaderText = Language.MainFormText.DGVLabel;
            dataGridViewLines.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewLines.Columns[1].HeaderText = Language.MainFormText.DGVName;
            dataGridViewLines.Columns[2].HeaderText = Language.MainFormText.DGVFromPoint;
            dataGridViewLines.Columns[3].HeaderText = Language.MainFormText.DGVSide;
            dataGridViewLines.Columns[4].HeaderText = Language.MainFormText.DGVToPoint;
            dataGridViewLines.Columns[5].HeaderText = Language.MainFormText.DGVLenght;
            dataGridViewLines.Columns[6].HeaderText = Language.MainFormText.DGVAngle;
            dataGridViewLines.Columns[7].HeaderText = Language.MainFormText.DGVDraw;
            dataGridViewLines.Columns[8].HeaderText = Language.MainFormText.DGVLabel;
            dataGridViewArcs.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewArcs.Columns[1].HeaderText = Language.MainFormText.DGVPrefix;
            dataGridViewArcs.Columns[2].HeaderText = Language.MainFormText.DGVName;
            dataGridViewArcs.Columns[3].HeaderText = Language.MainFormText.DGVNumberOfPoints;
            dataGridViewArcs.Columns[4].HeaderText = Language.MainFormText.DGVSide;
            dataGridViewArcs.Columns[5].HeaderText = Language.MainFormText.DGVFromPoint;
            dataGridViewArcs.Columns[6].HeaderText = Language.MainFormText.DGVLenght;
            dataGridViewArcs.Columns[8].HeaderText = Language.MainFormText.DGVParameterType;
            dataGridViewArcs.Columns[7].HeaderText = Language.MainFormText.DGVParameter;
            dataGridViewArcs.Columns[9].HeaderText = Language.MainFormText.DGVDraw;
            dataGridViewArcs.Columns[10].HeaderText = Language.MainFormText.DGVLabel;
            dataGridViewPolylines.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewPolylines.Columns[1].HeaderText = Language.MainFormText.DGVTerrainLevel;
            dataGridViewPolylines.Columns[2].HeaderText = Language.MainFormText.DGVName;
            dataGridViewPolylines.Columns[3].HeaderText = Language.MainFormText.DGVPolylineObjects;
            dataGridViewPolylines.Columns[4].HeaderText = Language.MainFormText.DGVDraw;
            dataGridViewPolylines.Columns[5].HeaderText = Language.MainFormText.DGVLabel;
            buttonApplyPolyline.Text = Language.MainFormText.BApplyPolyline;
            buttonApplyAllPolylines.Text = Language.MainFormText.BApplyAllPolylines;
            dataGridViewConditions.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewConditions.Columns[1].HeaderText = Language.MainFormText.DGVName;
            dataGridViewConditions.Columns[2].HeaderText = Language.MainFormText.DGVParameter;
            dataGridViewConditions.Columns[3].HeaderText = Language.MainFormText.DGVLevellinePoint1;
            dataGridViewConditions.Columns[4].HeaderText = Language.MainFormText.DGVOperation;
            dataGridViewConditions.Columns[5].HeaderText = Language.MainFormText.DGVLevellinePoint3;
            dataGridViewConditions.Columns[6].HeaderText = Language.MainFormText.DGVSide;
            buttonSelectStationsWithConditions.Text = Language.MainFormText.BStationsWithCondition;
            buttonSelectStationsT.Text = Language.MainFormText.BstationsConditionTrue;
            buttonSelectStationsF.Text = Language.MainFormText.BStationsConditionFalse;
            dataGridViewIntersectionPoints.Columns[0].HeaderText = Language.MainFormText.DGVNumber;
            dataGridViewIntersectionPoints.Columns[1].HeaderText = Language.MainFormText.DGVName;
            dataGridViewIntersectionPoints.Columns[2].HeaderText = Language.MainFormText.DGVFirstLine;
            dataGridViewIntersectionPoints.Columns[3].HeaderText = Language.MainFormText.DGVSecondLine;
            dataGridViewIntersectionPoints.Columns[4].HeaderText = Language.MainFormText.DGVSide;
            groupBoxIntersectionPointSelection.Text = Language.MainFormText.GBSelection;
            buttonSelectIntersectionPointNoStations.Text = Language.MainFormText.BStationsWithNoIntersectionPoint;
            buttonApplyIntersectionPointCurrent.Text = Language.MainFormText.BIntersectionPointApply;
            buttonApplyAllIntersectionPoint.Text = Language.MainFormText.BIntersectionPointsAllApply;
            buttonSelectAlternativeIntersectionPointStations.Text = Language.MainFormText.BStationsWithAlternativePoint;
            ResumeLayout(false);
            PerformLayout();
        }
        
        private void splitContainer1_Panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            
        }

        private void radioButtonStationSelect_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating)
                return;

            if (sender as System.Windows.Forms.RadioButton == radioButtonSingleSelection)
            {
                if (radioButtonSingleSelection.Checked)
                    controller.StationSelectionSwitched(Enums.SelectionOptions.SINGLE, false);
            }
            else if (sender as System.Windows.Forms.RadioButton == radioButtonMasterSelection)
            {
                if (radioButtonMasterSelection.Checked)
                    controller.StationSelectionSwitched(Enums.SelectionOptions.MASTER, false);
            }
            else if (sender as System.Windows.Forms.RadioButton == radioButtonRanges)
            {
                if (radioButtonRanges.Checked)
                    controller.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, false);
            }
        }

        private void buttonNewSelection_Click(object sender, System.EventArgs e)
        {
            controller.StationSelectionSwitched(Enums.SelectionOptions.MULTIPLE, true);
        }

        internal void SelectSingleStation()
        {
            SuspendLayout();
            StartUpdate();
            radioButtonSingleSelection.Checked = true;

            textBoxSelectionName.Text = "";

            dataGridViewStationRanges.Enabled = false;
            treeViewStations.Enabled = true;
            treeViewStations.Visible = true;
            treeViewStationsMultiselect.Visible = false;
            treeViewStations.SelectedNode = treeViewStations.Nodes[0].Nodes[0];

            dataGridViewStationRanges.Enabled = false;
            controller.PopulateLevellinesAndPLAP();
            EndUpdate();
            ResumeLayout(false);
            PerformLayout();
        }

        internal void SelectMasterStation()
        {
            SuspendLayout();
            StartUpdate();
            radioButtonMasterSelection.Checked = true;

            textBoxSelectionName.Text = "";

            dataGridViewStationRanges.Enabled = false;
            treeViewStations.Visible = true;
            treeViewStations.Enabled = false;
            treeViewStationsMultiselect.Visible = false;

            dataGridViewStationRanges.Enabled = false;
            controller.PopulateLevellinesAndPLAP();
            EndUpdate();
            ResumeLayout(false);
            PerformLayout();
        }

        internal void SelectRangesStations()
        {
            SuspendLayout();
            StartUpdate();
            radioButtonRanges.Checked = true;

            textBoxSelectionName.Text = controller.GetCurrentSelectionName();

            dataGridViewStationRanges.Enabled = false;
            treeViewStations.Visible = false;
            treeViewStations.Enabled = false;
            treeViewStationsMultiselect.Visible = true;

            dataGridViewStationRanges.Enabled = true;
            controller.SetSelectedFromAndTo();
                
            controller.PopulateLevellinesAndPLAP();
            EndUpdate();
            ResumeLayout(false);
            PerformLayout();
        }

        private void checkedListBoxAxes_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            if (updating) return;

            if (!controller.AxesSelectionChanged(e.Index, e.CurrentValue == System.Windows.Forms.CheckState.Checked))
                e.NewValue = e.CurrentValue;

            controller.PopulateAxes();
            controller.PopulateStations();
            controller.PopulateLevellinesAndPLAP();
        }

        private void textBoxMessageBar_DoubleClick(object sender, System.EventArgs e)
        {
            if (updating) return;

            listBoxMessages.Items.Clear();

            listBoxMessages.Items.AddRange(Messages.MessageHandler.GetMessageHistory().ToArray());

            if (listBoxMessages.Items.Count > 0)
                listBoxMessages.SelectedIndex = listBoxMessages.Items.Count - 1;

            listBoxMessages.Visible = true;
            listBoxMessages.BringToFront();
        }

        /////////////////////////////// Main tab \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
        private void comboBoxCrownOfTheRoadSelect_DropDown(object sender, System.EventArgs e)
        {
            if (updating) return;
            object temp = comboBoxCrownOfTheRoadSelect.SelectedItem;

            comboBoxCrownOfTheRoadSelect.Items.Clear();
            comboBoxCrownOfTheRoadSelect.Items.Add(None);
            foreach (int level in controller.GetCotrLevels())
                comboBoxCrownOfTheRoadSelect.Items.Add(level);

            StartUpdate();
            comboBoxCrownOfTheRoadSelect.SelectedItem = temp;
            EndUpdate();
        }

        private void comboBoxCrownOfTheRoadSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            string sTemp = comboBoxCrownOfTheRoadSelect.SelectedItem as string;
            int level = 0;
            if (sTemp != null)
                level = -1;
            else
                level = (int)comboBoxCrownOfTheRoadSelect.SelectedItem;

            controller.CotrChanged(level);
        }

        private void comboBoxGroundlevelSelect_DropDown(object sender, System.EventArgs e)
        {
            if (updating) return;

            object temp;
            temp = comboBoxGroundlevelSelect.SelectedItem;
            
            comboBoxGroundlevelSelect.Items.Clear();

            foreach (int level in controller.GetGLAndHLLevels())
                comboBoxGroundlevelSelect.Items.Add(level);

            StartUpdate();
            comboBoxGroundlevelSelect.SelectedItem = temp;
            EndUpdate();
        }

        private void comboBoxGroundlevelSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            string sTemp = comboBoxGroundlevelSelect.SelectedItem as string;
            int level = 0;
            if (sTemp != null)
                level = -1;
            else
                level = (int)comboBoxGroundlevelSelect.SelectedItem;

            controller.GLChanged(level);
        }

        private void comboBoxHumusLineSelect_DropDown(object sender, System.EventArgs e)
        {
            if (updating) return;
            object temp;
            temp = comboBoxHumusLineSelect.SelectedItem;

            comboBoxHumusLineSelect.Items.Clear();

            foreach (int level in controller.GetGLAndHLLevels())
                comboBoxHumusLineSelect.Items.Add(level);

            StartUpdate();
            comboBoxHumusLineSelect.SelectedItem = temp;
            EndUpdate();
        }

        private void comboBoxHumusLineSelect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (updating) return;
            string sTemp = comboBoxHumusLineSelect.SelectedItem as string;
            int level = 0;
            if (sTemp != null)
                level = -1;
            else
                level = (int)comboBoxHumusLineSelect.SelectedItem;

            controller.HLChanged(level);
        }

        private void checkBoxDrawMainLines_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            controller.ChangeMainLinesDrawing(checkBoxDrawCrownOfTheRoad.Checked, checkBoxDrawGroundLevel.Checked, checkBoxDrawHumusLine.Checked);
        }

        private void pictureBoxMainLayer3_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (updating) return;
            controller.MouseMoveOnDrawingArea(e.X, e.Y);
        }
        /////////////////////////////// Points tab \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
        private void buttonAddPoint_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.AddPoint();

            //Select last row inserted
            int row = dataGridViewPoints.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewPoints.CurrentCell = dataGridViewPoints.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPoints);
        }

        private void buttonDuplicatePoint_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewPoints.CurrentCell == null) return;
            controller.AddDuplicatePoint();

            //Select last row inserted
            int row = dataGridViewPoints.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewPoints.CurrentCell = dataGridViewPoints.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPoints);
        }

        private void buttonEditPoint_Click(object sender, System.EventArgs e)
        {
            if (updating) return;

            if (dataGridViewPoints.CurrentCell == null) return;
            int row = dataGridViewPoints.CurrentCell.RowIndex;
            controller.EditPoint();
            StartUpdate();
            dataGridViewPoints.CurrentCell = dataGridViewPoints.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPoints);
        }

        private void buttonDeletePoint_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewPoints.CurrentCell == null) return;
            int row = dataGridViewPoints.CurrentCell.RowIndex;
            controller.DeletePoint();

            if (dataGridViewPoints.Rows.Count == 0) return;

            StartUpdate();
            if (row >= dataGridViewPoints.Rows.Count)
                row--;
            dataGridViewPoints.CurrentCell = dataGridViewPoints.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPoints);
        }

        private void buttonAddMiddlePoint_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.AddMiddlePoint();

            //Select last row inserted
            int row = dataGridViewPoints.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewPoints.CurrentCell = dataGridViewPoints.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPoints);
        }

        private void buttonDeleteAllPoints_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.ClearPoints();
        }

        private void dataGridViewPoints_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            System.Windows.Forms.DataGridView grid = dataGridViewPoints;
            if (grid.CurrentRow == null || ((grid.CurrentCell.ColumnIndex != 9) && (grid.CurrentCell.ColumnIndex != 10)))
                return;

            
            StartUpdate();
            if (grid.IsCurrentCellInEditMode)
                grid.EndEdit();
            EndUpdate();
            if (!grid.IsCurrentCellInEditMode)
                controller.PointDrawLabelChanged();
        }

        private void dataGridViewPoints_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (updating) return;
            if (dataGridViewPoints.CurrentRow == null)
                return;

            controller.PointToggleDraw(e.RowIndex);
        }

        /////////////////////////////// Lines tab \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
        private void buttonAddLine_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.AddLine();

            //Select last row inserted
            int row = dataGridViewLines.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewLines.CurrentCell = dataGridViewLines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewLines);
        }

        private void buttonDuplicateLine_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewLines.CurrentCell == null) return;
            controller.AddDuplicateLine();

            //Select last row inserted
            int row = dataGridViewLines.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewLines.CurrentCell = dataGridViewLines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewLines);
        }

        private void buttonDeleteLine_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewLines.CurrentCell == null) return;
            int row = dataGridViewLines.CurrentCell.RowIndex;
            controller.DeleteLine();

            if (dataGridViewLines.Rows.Count == 0) return;

            StartUpdate();
            if (row >= dataGridViewLines.Rows.Count)
                row--;
            dataGridViewLines.CurrentCell = dataGridViewLines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewLines);
        }

        private void buttonDeleteAllLines_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
        }

        private void dataGridViewLines_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            System.Windows.Forms.DataGridView grid = dataGridViewLines;
            if (grid.CurrentRow == null || ((grid.CurrentCell.ColumnIndex != 7) && (grid.CurrentCell.ColumnIndex != 8)))
                return;


            StartUpdate();
            if (grid.IsCurrentCellInEditMode)
                grid.EndEdit();
            EndUpdate();
            if (!grid.IsCurrentCellInEditMode)
                controller.LineDrawLabelChanged();
        }

        private void dataGridViewLines_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (updating) return;
            if (dataGridViewLines.CurrentRow == null)
                return;

            controller.LineToggleDraw(e.RowIndex);
        }
        /////////////////////////////// Arcs tab \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
        private void buttonAddArc_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.AddArc();

            //Select last row inserted
            int row = dataGridViewArcs.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewArcs.CurrentCell = dataGridViewArcs.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewArcs);
        }

        private void buttonEditArc_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewArcs.CurrentCell == null) return;
            int row = dataGridViewArcs.CurrentCell.RowIndex;
            controller.EditArc();
            StartUpdate();
            dataGridViewArcs.CurrentCell = dataGridViewArcs.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewArcs);
        }

        private void buttonDeleteArc_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewArcs.CurrentCell == null) return;
            int row = dataGridViewArcs.CurrentCell.RowIndex;
            controller.DeleteArc();

            if (dataGridViewArcs.Rows.Count == 0) return;

            StartUpdate();
            if (row >= dataGridViewArcs.Rows.Count)
                row--;
            dataGridViewArcs.CurrentCell = dataGridViewArcs.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewArcs);
            
        }

        private void buttonDuplicateArc_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewArcs.CurrentCell == null) return;
            controller.AddDuplicateArc();

            //Select last row inserted
            int row = dataGridViewArcs.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewArcs.CurrentCell = dataGridViewArcs.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewArcs);
        }

        private void buttonDeleteAllArcs_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
        }

        private void dataGridViewArcs_CurrentCellDirtyStateChanged(object sender, System.EventArgs e)
        {
            if (updating) return;

            System.Windows.Forms.DataGridView grid = dataGridViewArcs;
            if (grid.CurrentRow == null || ((grid.CurrentCell.ColumnIndex != 9) && (grid.CurrentCell.ColumnIndex != 10)))
                return;


            StartUpdate();
            if (grid.IsCurrentCellInEditMode)
                grid.EndEdit();
            EndUpdate();
            if (!grid.IsCurrentCellInEditMode)
                controller.ArcDrawLabelChanged();
        }

        private void dataGridViewArcs_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (updating) return;
            if (dataGridViewArcs.CurrentRow == null)
                return;

            controller.ArcToggleDraw(e.RowIndex);
        }
        /////////////////////////////// Polylines tab \\\\\\\\\\\\\\\\\\\\\\\\\\\\\\
        private void buttonAddPolyline_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            controller.AddPolyline();

            //Select last row inserted
            int row = dataGridViewPolylines.Rows.Count - 1;
            if (row < 0) return;
            StartUpdate();
            dataGridViewPolylines.CurrentCell = dataGridViewPolylines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPolylines);
        }

        private void buttonEditPolyline_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewPolylines.CurrentCell == null) return;
            int row = dataGridViewPolylines.CurrentCell.RowIndex;
            controller.EditPolyline();
            StartUpdate();
            dataGridViewPolylines.CurrentCell = dataGridViewPolylines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPolylines);
        }

        private void buttonDeletePolyline_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewPolylines.CurrentCell == null) return;
            int row = dataGridViewPolylines.CurrentCell.RowIndex;
            controller.DeletePolyline();

            if (dataGridViewPolylines.Rows.Count == 0) return;

            StartUpdate();
            if (row >= dataGridViewPolylines.Rows.Count)
                row--;
            dataGridViewPolylines.CurrentCell = dataGridViewPolylines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPolylines);
        }

        private void buttonDeleteAllPolylines_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
        }

        private void buttonApplyAllPolylines_Click(object sender, System.EventArgs e)
        {
            if (updating) return;

            int row = dataGridViewPolylines.CurrentRow != null ? dataGridViewPolylines.CurrentRow.Index : -1;
            controller.ApplyAllPolylines();
            StartUpdate();
            if (row != -1)
                DataGridViewPolylines.CurrentCell = DataGridViewPolylines.Rows[row].Cells[0];
            EndUpdate();
        }

        private void buttonApplyPolyline_Click(object sender, System.EventArgs e)
        {
            if (updating) return;
            if (dataGridViewPolylines.CurrentCell == null) return;
            int row = dataGridViewPolylines.CurrentRow.Index;
            controller.ApplyPolyline();
            StartUpdate();
            DataGridViewPolylines.CurrentCell = DataGridViewPolylines.Rows[row].Cells[0];
            EndUpdate();
            controller.SelectedObjectChanged(dataGridViewPolylines);
        }
    }
}
