using System;
using System.Windows.Forms;
using Profiler.Construction;
using Profiler.Controllers;
using Profiler.Enums;
using Profiler.Language;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for a line between two points of one side.
    /// </summary>
    public partial class LineForm : Form
    {
        private readonly ControllerLineWindow controller;

        internal TextBox textBoxName;
        internal RadioButton radioButtonLeft;
        internal RadioButton radioButtonRight;
        internal ComboBox comboBoxStartPoint;
        internal ComboBox comboBoxEndPoint;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal LineData Result { get; private set; }

        private LineForm(ControllerLineWindow controller)
        {
            // Must come before InitializeComponent, which fills the point lists through the
            // controller.
            this.controller = controller;
            InitializeComponent();
        }

        public static LineData AddLine(ControllerLineWindow controller)
        {
            return AddLine(controller, null);
        }

        /// <summary> A new line; with data, a copy of that line under a new name. </summary>
        public static LineData AddLine(ControllerLineWindow controller, ILineData data)
        {
            using (LineForm form = new LineForm(controller))
            {
                if (data != null)
                {
                    // Side first: changing it refills both lists, which would clear points
                    // selected before it.
                    form.radioButtonRight.Checked = data.Side == DisplaySide.RIGHT;
                    form.comboBoxStartPoint.SelectedItem = data.StartPoint;
                    form.comboBoxEndPoint.SelectedItem = data.EndPoint;
                }
                // Null on Cancel or when closed without OK.
                return form.ShowDialog() == DialogResult.OK ? form.Result : null;
            }
        }

        private DisplaySide Side
        {
            get { return radioButtonLeft.Checked ? DisplaySide.LEFT : DisplaySide.RIGHT; }
        }

        /// <summary>
        /// Points are filled for the default left side, then again on every side change through
        /// Left's CheckedChanged, which also fires when Right is checked.
        /// </summary>
        private void InitializeComponent()
        {
            int y = 10;
            SuspendLayout();
            Text = LineFormText.AddLine;
            textBoxName = DialogLayout.Row(this, LineFormText.Name, new TextBox(), ref y);
            radioButtonLeft = DialogLayout.Row(this, LineFormText.Side, new RadioButton { Text = LineFormText.Left, Checked = true }, ref y);
            radioButtonRight = DialogLayout.Row(this, null, new RadioButton { Text = LineFormText.Right }, ref y);
            comboBoxStartPoint = DialogLayout.Row(this, LineFormText.StartPoint, DialogLayout.List(), ref y);
            comboBoxEndPoint = DialogLayout.Row(this, LineFormText.EndPoint, DialogLayout.List(), ref y);
            buttonOK = new Button { Text = LineFormText.Add };
            buttonCancel = new Button { Text = LineFormText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);
            radioButtonLeft.CheckedChanged += (s, e) => PopulatePoints();
            buttonOK.Click += buttonOK_Click;
            PopulatePoints();
            ResumeLayout(false);
        }

        private void PopulatePoints()
        {
            var points = Side == DisplaySide.LEFT ? controller.GetLeftPoints() : controller.GetRightPoints();
            // A point name present on the new side stays selected.
            DialogLayout.Fill(comboBoxStartPoint, points, DialogLayout.Selected(comboBoxStartPoint));
            DialogLayout.Fill(comboBoxEndPoint, points, DialogLayout.Selected(comboBoxEndPoint));
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            if (!controller.Validate(name, Side, DialogLayout.Selected(comboBoxStartPoint), DialogLayout.Selected(comboBoxEndPoint)))
            {
                // OK is refused and the dialog stays open.
                labelMessage.Text = "Check the input.";
                return;
            }
            Result = controller.CreateData(name, Side, DialogLayout.Selected(comboBoxStartPoint), DialogLayout.Selected(comboBoxEndPoint));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
