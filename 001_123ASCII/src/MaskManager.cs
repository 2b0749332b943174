using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MyBlocks;

namespace _123ASCII.MaskControl
{
    /// <summary>
    /// Step 2 "Spalten Zuweisen": which columns hold X, Y and Z, whether the points are drawn as
    /// points or blocks (one block, or a group per value of a column, each with its layer, block
    /// and attributes), and the line connections (LineConnectionDialog). The assignment is kept in
    /// the static MaskControl for the next import.
    /// </summary>
    public class MaskManager : Form
    {
        public static MaskController MaskControl { get; private set; } = new MaskController();

        private readonly BlockManager blockManager;
        private readonly _123ASCIIController controller;
        private readonly List<string> layers;
        private readonly List<string> columns;
        /// <summary>The attribute tags of each block loaded.</summary>
        private readonly Dictionary<string, List<string>> blockTags = new Dictionary<string, List<string>>();
        private readonly BindingList<Group> shownGroups = new BindingList<Group>();
        private LineConnectionDialog lineConnectionDialog;
        private bool loading;

        private ComboBox comboBoxX, comboBoxY, comboBoxZ, comboBoxGroupingColumn;
        private RadioButton radioButtonPoints, radioButtonBlocks, radioButtonSingleBlock, radioButtonGroups;
        private DataGridView dataGridViewGroups, dataGridViewAttributes;
        private Button buttonLoadBlock, buttonLineConnections, buttonOk, buttonCancel;

        public MaskManager(BlockManager blockManager, List<string> layers, _123ASCIIController controller)
        {
            this.blockManager = blockManager;
            this.controller = controller;
            this.layers = new List<string>(layers);
            columns = Enumerable.Range(1, controller.ColumnCount).Select(c => "Spalte " + c).ToList();
            InitializeComponent();
            LoadMask();
        }

        private static Label NewLabel(string text, int x, int y) =>
            new Label { Text = text, Location = new Point(x, y + 3), AutoSize = true };

        private ComboBox NewColumnCombo(string name, int x, int y)
        {
            var combo = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(x, y), Width = 90 };
            combo.Items.AddRange(columns.ToArray());
            return combo;
        }

        private void InitializeComponent()
        {
            Text = "123ASCII Spalten Zuweisen - Schritt 2";
            ClientSize = new Size(600, 470);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;

            Controls.Add(NewLabel("X", 10, 10));
            Controls.Add(comboBoxX = NewColumnCombo("comboBoxX", 30, 10));
            Controls.Add(NewLabel("Y", 140, 10));
            Controls.Add(comboBoxY = NewColumnCombo("comboBoxY", 160, 10));
            Controls.Add(NewLabel("Z", 270, 10));
            Controls.Add(comboBoxZ = NewColumnCombo("comboBoxZ", 290, 10));

            var groupBoxType = new GroupBox { Text = "Darstellung", Location = new Point(10, 45), Size = new Size(200, 75) };
            groupBoxType.Controls.Add(radioButtonPoints = new RadioButton { Name = "radioButtonPoints", Text = "Punkte", Location = new Point(10, 20), AutoSize = true });
            groupBoxType.Controls.Add(radioButtonBlocks = new RadioButton { Name = "radioButtonBlocks", Text = "Blöcke", Location = new Point(10, 45), AutoSize = true });
            Controls.Add(groupBoxType);

            var groupBoxBlocks = new GroupBox { Text = "Blöcke", Location = new Point(220, 45), Size = new Size(370, 75) };
            groupBoxBlocks.Controls.Add(radioButtonSingleBlock = new RadioButton { Name = "radioButtonSingleBlock", Text = "Ein Block", Location = new Point(10, 20), AutoSize = true });
            groupBoxBlocks.Controls.Add(radioButtonGroups = new RadioButton { Name = "radioButtonGroups", Text = "Gruppen", Location = new Point(10, 45), AutoSize = true });
            groupBoxBlocks.Controls.Add(NewLabel("Gruppen-Spalte", 130, 45));
            groupBoxBlocks.Controls.Add(comboBoxGroupingColumn = NewColumnCombo("comboBoxGroupingColumn", 240, 45));
            Controls.Add(groupBoxBlocks);

            dataGridViewGroups = new DataGridView
            {
                Name = "dataGridViewGroups", Location = new Point(10, 130), Size = new Size(580, 120),
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false,
            };
            dataGridViewGroups.DataSource = shownGroups;
            Controls.Add(dataGridViewGroups);
            Controls.Add(buttonLoadBlock = new Button { Name = "buttonLoadBlock", Text = "Block laden", Location = new Point(10, 255), Width = 120 });

            dataGridViewAttributes = new DataGridView
            {
                Name = "dataGridViewAttributes", Location = new Point(10, 285), Size = new Size(580, 140),
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false,
            };
            Controls.Add(dataGridViewAttributes);

            Controls.Add(buttonLineConnections = new Button { Name = "buttonLineConnections", Text = "Linien Verbindungen", Location = new Point(10, 435), Width = 150 });
            Controls.Add(buttonOk = new Button { Name = "buttonOk", Text = "OK", Location = new Point(420, 435) });
            Controls.Add(buttonCancel = new Button { Name = "buttonCancel", Text = "Abbruch", DialogResult = DialogResult.Cancel, Location = new Point(505, 435) });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            radioButtonPoints.CheckedChanged += (o, e) => TypeChanged();
            radioButtonSingleBlock.CheckedChanged += (o, e) => TypeChanged();
            comboBoxGroupingColumn.SelectedIndexChanged += (o, e) => GroupingColumnChanged();
            dataGridViewGroups.SelectionChanged += (o, e) => ShowAttributes();
            buttonLoadBlock.Click += buttonLoadBlock_Click;
            buttonLineConnections.Click += buttonLineConnections_Click;
            buttonOk.Click += buttonOk_Click;
        }

        /// <summary>Shows the kept assignment; a column past this file's columns is not chosen.</summary>
        private void LoadMask()
        {
            loading = true;
            comboBoxX.SelectedIndex = MaskControl.XCoordinate < columns.Count ? MaskControl.XCoordinate : -1;
            comboBoxY.SelectedIndex = MaskControl.YCoordinate < columns.Count ? MaskControl.YCoordinate : -1;
            comboBoxZ.SelectedIndex = MaskControl.ZCoordinate < columns.Count ? MaskControl.ZCoordinate : -1;
            comboBoxGroupingColumn.SelectedIndex = MaskControl.SelectedGroupingColumn < columns.Count ? MaskControl.SelectedGroupingColumn : -1;
            radioButtonPoints.Checked = MaskControl.Type == MaskType.Points;
            radioButtonBlocks.Checked = MaskControl.Type == MaskType.Blocks;
            radioButtonSingleBlock.Checked = MaskControl.GroupBlock == BlockGoup.Block;
            radioButtonGroups.Checked = MaskControl.GroupBlock == BlockGoup.Group;
            loading = false;
            GroupingColumnChanged();
        }

        private void TypeChanged()
        {
            if (loading)
                return;
            MaskControl.Type = radioButtonPoints.Checked ? MaskType.Points : MaskType.Blocks;
            MaskControl.GroupBlock = radioButtonSingleBlock.Checked ? BlockGoup.Block : BlockGoup.Group;
            ShowGroups();
        }

        /// <summary>A group for each value of the grouping column; groups kept from before keep their settings.</summary>
        private void GroupingColumnChanged()
        {
            if (loading)
                return;
            int column = comboBoxGroupingColumn.SelectedIndex;
            MaskControl.SelectedGroupingColumn = column;
            var groups = new List<Group>();
            if (column >= 0)
            {
                var table = controller.GetTable();
                var mask = controller.GetCommentMask();
                for (int i = 0; i < table.Count; i++)
                {
                    string name = !mask[i] && table[i].Count > column ? table[i][column] : null;
                    if (name != null && !groups.Any(g => g.GroupName == name))
                        groups.Add(MaskControl.GetGroup(name) ?? new Group(name, "0"));
                }
            }
            MaskControl.Groups = groups;
            TypeChanged();
        }

        private void ShowGroups()
        {
            shownGroups.Clear();
            if (MaskControl.Type == MaskType.Blocks)
                foreach (var group in MaskControl.GroupBlock == BlockGoup.Block ? new List<Group> { MaskControl.SingleGroup } : MaskControl.Groups)
                    shownGroups.Add(group);
            if (dataGridViewGroups.Columns.Contains("GroupName"))
                dataGridViewGroups.Columns["GroupName"].ReadOnly = true;
            ShowAttributes();
            lineConnectionDialog?.RefreshGroups();
        }

        /// <summary>The group of the grid's current row (none current: the first).</summary>
        private Group SelectedGroup
        {
            get
            {
                int row = dataGridViewGroups.CurrentRow?.Index ?? 0;
                return row < shownGroups.Count ? shownGroups[row] : null;
            }
        }

        private void ShowAttributes()
        {
            var group = SelectedGroup;
            dataGridViewAttributes.DataSource = group?.Attributes;
            if (dataGridViewAttributes.Columns.Contains("Tag"))
                dataGridViewAttributes.Columns["Tag"].ReadOnly = true;
        }

        /// <summary>Loads a block file into the block manager and gives it to the selected group.</summary>
        private void buttonLoadBlock_Click(object sender, EventArgs e)
        {
            var group = SelectedGroup;
            if (group == null)
                return;
            // starts in the folder of the coordinate file
            var open = new OpenFileDialog { Filter = "Zeichnung (*.dwg)|*.dwg|Alle Dateien (*.*)|*.*", CheckFileExists = true };
            string input = FileHandler.Instance.GetLastUsedInputFile();
            if (!string.IsNullOrEmpty(input))
                open.InitialDirectory = Path.GetDirectoryName(input);
            if (open.ShowDialog() != DialogResult.OK)
                return;
            LoadBlock(group, open.FileName);
        }

        internal void LoadBlock(Group group, string file)
        {
            string path = Path.GetDirectoryName(file) + Path.DirectorySeparatorChar;
            string name = Path.GetFileName(file);
            var blockLayers = new List<string>();
            var tags = new List<string>();
            blockManager.OpenBlock(path, name, ref blockLayers, ref tags);
            blockTags[name] = tags;
            SetBlock(group, name);
        }

        internal void SetBlock(Group group, string name)
        {
            group.BlockName = name;
            List<string> tags;
            if (blockTags.TryGetValue(name, out tags))
                group.AddAttributes(tags);
            dataGridViewGroups.Refresh();
            ShowAttributes();
        }

        private void buttonLineConnections_Click(object sender, EventArgs e)
        {
            if (lineConnectionDialog == null)
                lineConnectionDialog = new LineConnectionDialog(this);
            else
                lineConnectionDialog.RefreshLayers();
            lineConnectionDialog.ShowDialog(this);
            // its buttons end it by hiding it, after which Mono leaves this form disabled
            Enabled = true;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            if (comboBoxX.SelectedIndex < 0 || comboBoxY.SelectedIndex < 0)
            {
                MessageBox.Show("Bitte X- und Y-Spalte zuweisen.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (MaskControl.LineConnectionSettings.IsLineConnectionUsed && lineConnectionDialog != null && !lineConnectionDialog.ValidateLineConnectionSettings())
            {
                MessageBox.Show("Linien Verbindungen sind unvollständig.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            MaskControl.XCoordinate = comboBoxX.SelectedIndex;
            MaskControl.YCoordinate = comboBoxY.SelectedIndex;
            MaskControl.ZCoordinate = comboBoxZ.SelectedIndex;
            foreach (var group in MaskControl.Groups.Concat(new[] { MaskControl.SingleGroup }))
                SetBlock(group, group.BlockName ?? "");
            DialogResult = DialogResult.OK;
        }

        /// <summary>The names of the file's columns.</summary>
        public List<string> GetColumns() => columns;

        /// <summary>The drawing's layers and those added here.</summary>
        public ICollection<string> GetLayers() => layers;

        /// <summary>The groups of the points: one per value of the grouping column, or the one group of all points.</summary>
        public ICollection<string> GetAllGroups() =>
            MaskControl.Type == MaskType.Blocks && MaskControl.GroupBlock == BlockGoup.Group
                ? MaskControl.Groups.Select(g => g.GroupName).ToList()
                : new List<string> { MaskControl.SingleGroup.GroupName };

        public void AddNewLayers(List<string> newLayers)
        {
            foreach (string layer in newLayers)
                if (!string.IsNullOrWhiteSpace(layer) && !layers.Contains(layer))
                    layers.Add(layer);
        }

        /// <summary>Adds a layer (created in the drawing when used) and shows it in the line dialog.</summary>
        public void AddNewLayer(string layer)
        {
            AddNewLayers(new List<string> { layer });
            lineConnectionDialog?.RefreshLayers();
        }
    }
}
