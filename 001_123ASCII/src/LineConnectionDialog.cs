/*
 * Edits the shared line connection settings: point-name and connection columns, line type, line
 * object, a single target layer, and a layer for each group. The combo boxes write straight into
 * the settings whenever their selection changes, unless the refreshing flag is set. The group grid
 * runs in virtual mode: it reads and writes the group-to-layer dictionary through the groups list,
 * so row i always shows groups[i]. The Apply and Close buttons only hide the dialog, since every
 * change is already stored by then.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace _123ASCII
{
    public partial class LineConnectionDialog : Form
    {
        /// <summary>
        /// Supplies the column names, layers and groups, and creates new layers.
        /// </summary>
        MaskControl.MaskManager parentForm;
        /// <summary>
        /// Not stored here: every access reads the settings through the static MaskControl, so all
        /// edits land on that shared object.
        /// </summary>
        LineConnectionSettings lineSettings
        {
            get
            {
                return MaskControl.MaskManager.MaskControl.LineConnectionSettings;
            }
        }
        /// <summary>
        /// Row order of the group grid; stays null until RefreshGroups receives a non-null group
        /// collection.
        /// </summary>
        private List<String> groups;
        /// <summary>
        /// Index order must match the lineObjectTypes array in comboBox_SelectedIndexChanged.
        /// </summary>
        private List<string> LineObjects = new List<string> { "Line", "2D-Polyline", "3D-Polyline" };
        /// <summary>
        /// While true, comboBox_SelectedIndexChanged ignores events, so selections made by code do
        /// not overwrite the settings.
        /// </summary>
        private bool refreshing = false;
        public LineConnectionDialog(MaskControl.MaskManager form)
        {
            InitializeComponent();

            this.parentForm = form;
            // -1 means no column is chosen; this resets it to the first column. initialize may set
            // it back to -1 if there are too few columns.
            if (lineSettings.PointNameColumnIndex == -1)
                lineSettings.PointNameColumnIndex = 0;
            if (lineSettings.ConnectionPointColumnIndex == -1)
                lineSettings.ConnectionPointColumnIndex = 0;
            // An empty or unknown line type falls back to the first entry of Program.LineTypes.
            if (lineSettings.Linetype == "" || !Program.LineTypes.Contains(lineSettings.Linetype))
                lineSettings.Linetype = Program.LineTypes[0];

            // Replaces the English Designer captions, so it must run after InitializeComponent.
            setGermanText();
            initialize();
        }

        private void setGermanText()
        {
            Text = "Linien Verbindungen";
            labelPointNameColumn.Text = "Punkt-Name";
            labelConnectionDefinitionColumn.Text = "Linien-Verbindungen";
            labelLineType.Text = "Linien-Typ";
            buttonCreateNewLayer.Text = "Layer Hinzufügen";
            buttonApplyLayersGroups.Text = "OK";
            buttonApplySingleLayer.Text = "OK";
            buttonClose.Text = "Abbruch";
        }

        private void initialize()
        {
            refreshing = true;
            // DoubleBuffered is not public on DataGridView, so reflection sets it to reduce
            // flicker when the grid redraws.
            typeof(DataGridView).InvokeMember("DoubleBuffered", System.Reflection.BindingFlags.NonPublic |
                   System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty,
                   null, dataGridViewLayersGroups, new object[] { true });

            comboBoxLineObject.Items.Clear();
            comboBoxLineType.Items.Clear();
            comboBoxPointNameColumn.Items.Clear();
            comboBoxConnectionDefinitionColumn.Items.Clear();

            // Both combos get the same column list, so a stored index means the same column in
            // either box.
            comboBoxPointNameColumn.Items.AddRange(parentForm.GetColumns().ToArray());
            comboBoxConnectionDefinitionColumn.Items.AddRange(parentForm.GetColumns().ToArray());
            // An index past the end becomes -1, so the SelectedIndex assignment does not throw.
            // For example, index 5 with 3 columns gives no selection, and
            // ValidateLineConnectionSettings then returns false.
            if (comboBoxPointNameColumn.Items.Count <= lineSettings.PointNameColumnIndex)
                lineSettings.PointNameColumnIndex = -1;
            comboBoxPointNameColumn.SelectedIndex = lineSettings.PointNameColumnIndex;
            if (comboBoxConnectionDefinitionColumn.Items.Count <= lineSettings.ConnectionPointColumnIndex)
                lineSettings.ConnectionPointColumnIndex = -1;
            comboBoxConnectionDefinitionColumn.SelectedIndex = lineSettings.ConnectionPointColumnIndex;

            comboBoxLineObject.Items.AddRange(LineObjects.ToArray());
            // LINE maps to 0 and POLYLINE_2D to 1; any other value maps to 2.
            comboBoxLineObject.SelectedIndex = (lineSettings.ConnectionObject == LineConnectionObject.LINE) ? 0 :
                (lineSettings.ConnectionObject == LineConnectionObject.POLYLINE_2D) ? 1 : 2;
            comboBoxLineType.Items.AddRange(Program.LineTypes.ToArray());
            // A line type that is not in the list is appended, so the SelectedItem assignment can
            // still match it.
            if (!comboBoxLineType.Items.Contains(lineSettings.Linetype))
                comboBoxLineType.Items.Add(lineSettings.Linetype);
            comboBoxLineType.SelectedItem = lineSettings.Linetype;

            // Each refresh sets and clears the refreshing flag on its own.
            RefreshLayers();
            RefreshGroups();
            refreshing = false;

            // The grid handlers are attached only after the first fill. From this point, cell
            // values come from CellValueNeeded and edits go to CellValuePushed.
            dataGridViewLayersGroups.DataError += new DataGridViewDataErrorEventHandler(DataGridViewLayersGroups_DataError);
            dataGridViewLayersGroups.VirtualMode = true;
            dataGridViewLayersGroups.CellValueNeeded += new DataGridViewCellValueEventHandler(DataGridViewLayersGroups_CellValueNeeded);
            dataGridViewLayersGroups.CellValuePushed += new DataGridViewCellValueEventHandler(DataGridViewLayersGroups_CellValuePushed);
            dataGridViewLayersGroups.CellValueChanged += new DataGridViewCellEventHandler(DataGridViewLayersGroups_CellValueChanged);
            dataGridViewLayersGroups.CurrentCellDirtyStateChanged += new EventHandler(DataGridViewLayersGroups_CurrentCellDirtyStateChanged);

        }

        /// <summary>
        /// Commits a combo cell edit at once, so the chosen layer is pushed and copied without
        /// leaving the cell.
        /// </summary>
        private void DataGridViewLayersGroups_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridViewLayersGroups.IsCurrentCellDirty)
                dataGridViewLayersGroups.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Copies the changed layer to every selected row, so several groups can be set at once.
        /// Each of those assignments is pushed into the dictionary by CellValuePushed.
        /// </summary>
        private void DataGridViewLayersGroups_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewSelectedRowCollection selectedRows = dataGridViewLayersGroups.SelectedRows;
            string value = dataGridViewLayersGroups[e.ColumnIndex, e.RowIndex].Value as string;
            foreach (DataGridViewRow row in selectedRows)
                row.Cells[1].Value = value;
        }

        /// <summary>
        /// Only the layer column is stored, because the group column is read-only.
        /// </summary>
        private void DataGridViewLayersGroups_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == 1)
                lineSettings.GroupsLayers[groups[e.RowIndex]] = e.Value as string;
        }

        /// <summary>
        /// Column 0 shows the group name. Column 1 looks up that group's layer in the settings
        /// dictionary.
        /// </summary>
        private void DataGridViewLayersGroups_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.ColumnIndex == 0)
                e.Value = groups[e.RowIndex];
            else
                e.Value = lineSettings.GroupsLayers[groups[e.RowIndex]];
        }

        /// <summary>
        /// Handling DataError keeps the grid from showing its default error dialog. For example, a
        /// layer that is missing from the combo column's list is only written to debug output.
        /// </summary>
        private void DataGridViewLayersGroups_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            Debug.WriteLine(e.ColumnIndex.ToString() + " " + e.RowIndex.ToString() + " " + dataGridViewLayersGroups.Rows[e.RowIndex].Cells[e.ColumnIndex].Value?.ToString());
        }

        /// <summary>
        /// Refresh Layers using MaskManager
        /// </summary>
        public void RefreshLayers()
        {
            refreshing = true;
            ICollection<String> layers = parentForm.GetLayers();
            comboBoxLayers.Items.Clear();
            comboBoxLayers.Items.AddRange(layers.ToArray());

            // Select Layer or first one
            if (layers.Contains(lineSettings.Layer))
                comboBoxLayers.SelectedItem = lineSettings.Layer;
            else
                comboBoxLayers.SelectedIndex = 0;

            // Fill Combobox in Datagridview
            DataGridViewComboBoxColumn cmbColumn = (DataGridViewComboBoxColumn)dataGridViewLayersGroups.Columns[1];
            // Gives every layer cell of the grid a combo list of the current layers.
            cmbColumn.DataSource = layers.Select(x => x).ToList();

            // Refresh Data Source
            int count = dataGridViewLayersGroups.RowCount;
            // Dropping the row count to zero and restoring it makes the grid request every cell
            // again through CellValueNeeded.
            dataGridViewLayersGroups.RowCount = 0;
            dataGridViewLayersGroups.RowCount = count;
            refreshing = false;
        }

        /// <summary>
        /// Refresh Groups using MaskManager
        /// </summary>
        public void RefreshGroups()
        {
            refreshing = true;

            ICollection<String> layers = parentForm.GetLayers();
            ICollection<String> newGroups = parentForm.GetAllGroups();
            dataGridViewLayersGroups.RowCount = 0;
            // Any layer chosen earlier for a group is lost here: each group is reset to the first
            // layer.
            lineSettings.GroupsLayers.Clear();
            // When there are no groups, the old groups list is kept but the grid stays empty.
            if (newGroups != null)
            {
                groups = new List<string>();
                foreach (String group in newGroups)
                {
                    lineSettings.GroupsLayers.Add(group, layers.First()); // Add Group with first Layer
                    groups.Add(group);
                }
                // The row count equals the list size, so every row index is valid in groups.
                dataGridViewLayersGroups.RowCount = groups.Count;
            }
            refreshing = false;
        }

        public void LoadData(LineConnectionSettings settings)
        {
            refreshing = true;
            // Add Layers, if not exists
            parentForm.AddNewLayers(settings.GroupsLayers.Values.ToList());
            // Layers named in the incoming settings are created first, so the layer selection and
            // the grid cells can find them.
            ICollection<String> layers = parentForm.GetLayers().ToArray(); // Layers as Collection
            ICollection<String> newGroups = parentForm.GetAllGroups();

            // The combo events are muted by refreshing. The grid cell assignments below still
            // reach the settings through CellValuePushed.
            comboBoxPointNameColumn.SelectedIndex = settings.PointNameColumnIndex;
            comboBoxConnectionDefinitionColumn.SelectedIndex = settings.ConnectionPointColumnIndex;
            comboBoxLineType.SelectedItem = settings.Linetype;
            comboBoxLayers.SelectedItem = settings.Layer;

            foreach (DataGridViewRow row in dataGridViewLayersGroups.Rows)
            {
                string group = row.Cells[0].Value as string;
                // Groups that are missing from the incoming settings keep their current layer.
                if (settings.GroupsLayers.ContainsKey(group))
                    row.Cells[1].Value = settings.GroupsLayers[group];
            }

            // Changing the tab raises tabControl_Selected, which stores DrawOnSingleLayer.
            if (settings.DrawOnSingleLayer)
                tabControl.SelectedIndex = 0;
            else
                tabControl.SelectedIndex = 1;
            refreshing = false;
        }

        /// <summary>
        /// Update Groups Layer (e.g. after new layers are created)
        /// </summary>
        private void updateGroupsLayers(IDictionary<string, string> groupsLayers)
        {
            // A group gets its new layer only if that layer currently exists; otherwise its row
            // keeps the old value.
            HashSet<string> layers = new HashSet<string>(parentForm.GetLayers());
            foreach (DataGridViewRow row in dataGridViewLayersGroups.Rows)
            {
                string group = (string)row.Cells[0].Value;
                if (groupsLayers.ContainsKey(group))
                {
                    string layer = groupsLayers[group];
                    if (layers.Contains(layer))
                        row.Cells[1].Value = layer;
                }
            }
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void LineConnectionDialog_Load(object sender, EventArgs e)
        {

        }

        private void buttonCreateNewLayer_Click(object sender, EventArgs e)
        {
            // The text is passed as typed, with no check for an empty name.
            parentForm.AddNewLayer(textBoxNewLayerName.Text);
        }

        /// <summary>
        /// Store changed combobox index ad value in settings
        /// </summary>
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skips selections made by code during a refresh or load.
            if (refreshing)
                return;
            // All combos are written on every change, whichever one raised the event.
            lineSettings.PointNameColumnIndex = comboBoxPointNameColumn.SelectedIndex;
            lineSettings.ConnectionPointColumnIndex = comboBoxConnectionDefinitionColumn.SelectedIndex;
            lineSettings.Linetype = (string)comboBoxLineType.SelectedItem;
            // Same order as LineObjects, so the combo index selects the enum value.
            LineConnectionObject[] lineObjectTypes = new LineConnectionObject[]
                { LineConnectionObject.LINE,LineConnectionObject.POLYLINE_2D,LineConnectionObject.POLYLINE_3D };
            if (comboBoxLineObject.SelectedIndex > -1)
                lineSettings.ConnectionObject = lineObjectTypes[comboBoxLineObject.SelectedIndex];
            // With no layer selected, this stores null.
            lineSettings.Layer = (string)comboBoxLayers.SelectedItem;
        }

        /// <summary>
        /// Validate Line connection settings
        /// </summary>
        public bool ValidateLineConnectionSettings()
        {
            // Returns true only when all four combos have a selection; the line object combo is
            // not checked.
            bool valid = true;
            if (comboBoxPointNameColumn.SelectedIndex == -1)
                valid = false;
            if (comboBoxConnectionDefinitionColumn.SelectedIndex == -1)
                valid = false;
            if (comboBoxLayers.SelectedIndex == -1)
                valid = false;
            if (comboBoxLineType.SelectedIndex == -1)
                valid = false;
            return valid;
        }

        /// <summary>
        /// Hides instead of closing, so the form can be shown again; the settings were already
        /// written as the controls changed.
        /// </summary>
        private void buttonApplySingleLayer_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void buttonApplyLayersGroups_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

        private void buttonCreateGroupsLayers_Click(object sender, EventArgs e)
        {
        }

        private void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // True only when the single-layer tab is selected.
            lineSettings.DrawOnSingleLayer = e.TabPage == tabPageSingleLayer;
        }

        /// <summary>
        /// Hides the dialog without reverting anything, so changes made so far stay in the
        /// settings.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            Visible = false;
        }

    }
}
