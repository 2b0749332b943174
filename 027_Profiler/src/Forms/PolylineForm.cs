using System;
using System.Drawing;
using Point = System.Drawing.Point;
using System.Windows.Forms;
using Profiler.Construction;
using Profiler.Controllers;
using Profiler.Language;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for a polyline: a named chain of the station's points, lines and arcs, in order, that
    /// becomes a level line. The chain is drawn over the station while it is built.
    /// </summary>
    public partial class PolylineForm : Form
    {
        /// <summary> The open polyline dialog; the controller works on its grids. </summary>
        internal static PolylineForm Instance { get; private set; }

        private readonly ControllerPolylineWindow controller;
        private IPolylineData editedData;
        private DataGridView lastObjectsView;

        internal ComboBox comboBoxName;
        internal TextBox textBoxLevelline;
        internal DataGridView dataGridViewPoints;
        internal DataGridView dataGridViewLines;
        internal DataGridView dataGridViewArcs;
        internal DataGridView dataGridViewPolylineObjects;
        internal Button buttonAdd;
        internal Button buttonInsert;
        internal Button buttonRemove;
        internal Button buttonUp;
        internal Button buttonDown;
        internal PictureBox pictureBoxMiddle;
        internal PictureBox pictureBoxTop;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal PolylineData Result { get; private set; }

        private PolylineForm(ControllerPolylineWindow controller)
        {
            this.controller = controller;
            Instance = this;
            InitializeComponent();
        }

        internal DataGridView DataGridViewPoints { get { return dataGridViewPoints; } }
        internal DataGridView DataGridViewLines { get { return dataGridViewLines; } }
        internal DataGridView DataGridViewArcs { get { return dataGridViewArcs; } }
        internal DataGridView DataGridViewPolylineObjects { get { return dataGridViewPolylineObjects; } }
        internal PictureBox PictureBoxTop { get { return pictureBoxTop; } }
        internal PictureBox PictureBoxMiddle { get { return pictureBoxMiddle; } }

        public static PolylineData AddPolyline(ControllerPolylineWindow controller)
        {
            return Show(controller, null);
        }

        public static PolylineData EditPolyline(IPolylineData data, ControllerPolylineWindow controller)
        {
            return Show(controller, data);
        }

        /// <summary>
        /// The finally block wraps the whole using block, so Instance is reset even if building or
        /// showing the dialog throws.
        /// </summary>
        private static PolylineData Show(ControllerPolylineWindow controller, IPolylineData data)
        {
            try
            {
                using (PolylineForm form = new PolylineForm(controller))
                {
                    // The edited polyline's objects are loaded in Load. By then the controller has
                    // the form and the grids are filled.
                    form.editedData = data;
                    form.Text = data == null ? PolylineFormText.AddPolyline : PolylineFormText.EditPolyline;
                    if (data != null)
                    {
                        form.buttonOK.Text = PolylineFormText.Edit;
                        // Setting the name fires TextChanged, which may fill in a default level
                        // line. The stored level is set after that, so it is the one kept.
                        form.comboBoxName.Text = data.Name;
                        form.comboBoxName.Enabled = false;
                        form.textBoxLevelline.Text = data.Level.ToString();
                    }
                    else
                    {
                        // A default name brings its level line through TextChanged. If no default
                        // name is free, the box stays empty.
                        form.comboBoxName.Text = controller.GetFirstAvailableDefaultName() ?? "";
                    }
                    return form.ShowDialog() == DialogResult.OK ? form.Result : null;
                }
            }
            finally
            {
                Instance = null;
            }
        }

        /// <summary>
        /// The grids are read-only and select one full row at a time. Each column's name is also
        /// its header.
        /// </summary>
        private static DataGridView Grid(params string[] columns)
        {
            DataGridView view = new DataGridView
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            foreach (string column in columns)
            {
                view.Columns.Add(column, column);
            }
            return view;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Controls.Add(new Label { Text = PolylineFormText.Name, Location = new Point(10, 13), AutoSize = true });
            comboBoxName = new ComboBox { Location = new Point(90, 10), Width = 220 };
            comboBoxName.Items.AddRange(controller.GetDefaultNames());
            comboBoxName.TextChanged += comboBoxName_TextChanged;
            Controls.Add(comboBoxName);
            Controls.Add(new Label { Text = PolylineFormText.Levelline, Location = new Point(330, 13), AutoSize = true });
            textBoxLevelline = new TextBox { Location = new Point(410, 10), Width = 60 };
            Controls.Add(textBoxLevelline);

            dataGridViewPoints = Grid(PolylineFormText.PointName, PolylineFormText.Side);
            dataGridViewLines = Grid(PolylineFormText.LineName, PolylineFormText.Side);
            dataGridViewArcs = Grid(PolylineFormText.ArcName, PolylineFormText.Side);
            dataGridViewPolylineObjects = Grid(PolylineFormText.Name, PolylineFormText.Type, PolylineFormText.Side);
            int x = 10;
            foreach (DataGridView view in new[] { dataGridViewPoints, dataGridViewLines, dataGridViewArcs })
            {
                view.Bounds = new Rectangle(x, 40, 150, 200);
                view.CellPainting += (s, e) => controller.DataGridViewCellPainting((DataGridView)s, e);
                view.CellDoubleClick += (s, e) => controller.AddObject((DataGridView)s);
                view.Enter += (s, e) => lastObjectsView = (DataGridView)s;
                Controls.Add(view);
                x += 155;
            }
            lastObjectsView = dataGridViewPoints;
            buttonAdd = new Button { Text = PolylineFormText.Add + " >", Bounds = new Rectangle(x, 60, 75, 25) };
            buttonInsert = new Button { Text = PolylineFormText.Insert + " >", Bounds = new Rectangle(x, 90, 75, 25) };
            buttonRemove = new Button { Text = "<", Bounds = new Rectangle(x, 120, 75, 25) };
            buttonUp = new Button { Text = "^", Bounds = new Rectangle(x, 160, 35, 25) };
            buttonDown = new Button { Text = "v", Bounds = new Rectangle(x + 40, 160, 35, 25) };
            buttonAdd.Click += (s, e) => controller.AddObject(lastObjectsView);
            buttonInsert.Click += (s, e) => controller.InsertObject(lastObjectsView);
            buttonRemove.Click += (s, e) => controller.RemoveObject(dataGridViewPolylineObjects);
            buttonUp.Click += (s, e) => controller.MovePolylineObjectUp();
            buttonDown.Click += (s, e) => controller.MovePolylineObjectDown();
            Controls.AddRange(new Control[] { buttonAdd, buttonInsert, buttonRemove, buttonUp, buttonDown });
            dataGridViewPolylineObjects.Bounds = new Rectangle(x + 80, 40, 220, 200);
            Controls.Add(dataGridViewPolylineObjects);

            // The top layer lies in the middle one, so that its transparent parts show the drawing.
            pictureBoxMiddle = new PictureBox { Bounds = new Rectangle(10, 250, 755, 260), BackColor = Color.WhiteSmoke, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom };
            pictureBoxTop = new PictureBox { Bounds = new Rectangle(0, 0, 755, 260), BackColor = Color.Transparent, Dock = DockStyle.Fill };
            pictureBoxMiddle.Controls.Add(pictureBoxTop);
            Controls.Add(pictureBoxMiddle);

            labelMessage = new Label { ForeColor = Color.Red, Bounds = new Rectangle(10, 520, 400, 20), Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
            buttonOK = new Button { Text = PolylineFormText.Add, Bounds = new Rectangle(600, 518, 80, 25), Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            buttonCancel = new Button { Text = PolylineFormText.Cancel, Bounds = new Rectangle(685, 518, 80, 25), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            buttonOK.Click += buttonOK_Click;
            Controls.AddRange(new Control[] { labelMessage, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new Size(775, 550);
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Load += PolylineForm_Load;
            ResumeLayout(false);
        }

        /// <summary>
        /// The controller gets the form first, then the grids are filled, and only then are the
        /// edited objects added.
        /// </summary>
        private void PolylineForm_Load(object sender, EventArgs e)
        {
            controller.FormLoaded(this);
            controller.PopulateDataGrids();
            if (editedData != null)
            {
                controller.PopulatePolylineObjectsForEdit(editedData.Objects);
            }
        }

        /// <summary> A default name brings its level line number with it. </summary>
        private void comboBoxName_TextChanged(object sender, EventArgs e)
        {
            // Only a name from the default list changes the level line; a typed name leaves it as
            // it is.
            if (Array.IndexOf(controller.GetDefaultNames(), comboBoxName.Text) >= 0)
            {
                textBoxLevelline.Text = controller.GetLevellineForDefaultName(comboBoxName.Text).ToString();
            }
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = comboBoxName.Text.Trim();
            // If the checks fail, the dialog stays open with a message. Result is set only after
            // the checks pass.
            if (!controller.Validate(name, textBoxLevelline.Text))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            Result = controller.CreateData(name, textBoxLevelline.Text);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
