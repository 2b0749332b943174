using System;
using System.Windows.Forms;
using Profiler.Controllers;
using Profiler.Enums;
using Profiler.IntersectionPoint;
using Profiler.Language;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for an intersection point: the place where two lines of one side cross.
    /// </summary>
    public partial class IntersectionPointForm : Form
    {
        private readonly ControllerIntersectionPoint controller;

        internal TextBox textBoxName;
        internal RadioButton radioButtonLeft;
        internal RadioButton radioButtonRight;
        internal ComboBox comboBoxFirstLine;
        internal ComboBox comboBoxSecondLine;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal IntersectionPointData Result { get; private set; }

        private IntersectionPointForm(ControllerIntersectionPoint controller)
        {
            // Set before InitializeComponent, which already fills the line lists through the
            // controller.
            this.controller = controller;
            InitializeComponent();
        }

        public static IntersectionPointData AddIntersectionPoint(ControllerIntersectionPoint controller)
        {
            return Show(controller, null, false);
        }

        public static IntersectionPointData DuplicateIntersectionPoint(IntersectionPointSingle point, ControllerIntersectionPoint controller)
        {
            return Show(controller, point, false);
        }

        public static IntersectionPointData EditIntersectionPoint(IntersectionPointSingle point, ControllerIntersectionPoint controller)
        {
            return Show(controller, point, true);
        }

        /// <summary>
        /// With no point the dialog starts blank. A duplicate keeps side and lines but not the
        /// name. An edit keeps the name and locks name and side.
        /// </summary>
        private static IntersectionPointData Show(ControllerIntersectionPoint controller, IntersectionPointSingle point, bool edit)
        {
            using (IntersectionPointForm form = new IntersectionPointForm(controller))
            {
                form.Text = edit ? IntersectionPointText.EditIntersection : IntersectionPointText.AddIntersection;
                if (point != null)
                {
                    form.textBoxName.Text = edit ? point.Name : "";
                    // Side goes first: checking Right unchecks Left, whose CheckedChanged refills
                    // both lists with that side's lines and would drop lines selected earlier.
                    form.radioButtonRight.Checked = point.Side == DisplaySide.RIGHT;
                    // A line not in the list for that side leaves the box empty.
                    form.comboBoxFirstLine.SelectedItem = point.FirstLine;
                    form.comboBoxSecondLine.SelectedItem = point.SecondLine;
                }
                if (edit)
                {
                    form.buttonOK.Text = IntersectionPointText.Edit;
                    form.textBoxName.Enabled = form.radioButtonLeft.Enabled = form.radioButtonRight.Enabled = false;
                }
                // Null when the dialog is cancelled or closed without OK.
                return form.ShowDialog() == DialogResult.OK ? form.Result : null;
            }
        }

        private DisplaySide Side
        {
            get { return radioButtonLeft.Checked ? DisplaySide.LEFT : DisplaySide.RIGHT; }
        }

        /// <summary>
        /// Only Left's CheckedChanged is hooked. It also fires when Right is chosen, as the two
        /// buttons on one parent clear each other.
        /// </summary>
        private void InitializeComponent()
        {
            int y = 10;
            SuspendLayout();
            textBoxName = DialogLayout.Row(this, IntersectionPointText.Name, new TextBox(), ref y);
            radioButtonLeft = DialogLayout.Row(this, IntersectionPointText.Side, new RadioButton { Text = IntersectionPointText.Left, Checked = true }, ref y);
            radioButtonRight = DialogLayout.Row(this, null, new RadioButton { Text = IntersectionPointText.Right }, ref y);
            comboBoxFirstLine = DialogLayout.Row(this, IntersectionPointText.FirstLine, DialogLayout.List(), ref y);
            comboBoxSecondLine = DialogLayout.Row(this, IntersectionPointText.SecondLine, DialogLayout.List(), ref y);
            buttonOK = new Button { Text = IntersectionPointText.Add };
            buttonCancel = new Button { Text = IntersectionPointText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);
            radioButtonLeft.CheckedChanged += (s, e) => PopulateLines();
            buttonOK.Click += buttonOK_Click;
            PopulateLines();
            ResumeLayout(false);
        }

        private void PopulateLines()
        {
            var lines = Side == DisplaySide.LEFT ? controller.GetLeftLines() : controller.GetRightLines();
            // A line whose name exists on the new side stays selected after a side change.
            DialogLayout.Fill(comboBoxFirstLine, lines, DialogLayout.Selected(comboBoxFirstLine));
            DialogLayout.Fill(comboBoxSecondLine, lines, DialogLayout.Selected(comboBoxSecondLine));
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            if (!controller.Validate(name, Side, DialogLayout.Selected(comboBoxFirstLine), DialogLayout.Selected(comboBoxSecondLine)))
            {
                // The dialog stays open so the input can be corrected.
                labelMessage.Text = "Check the input.";
                return;
            }
            Result = controller.CreateData(name, Side, DialogLayout.Selected(comboBoxFirstLine), DialogLayout.Selected(comboBoxSecondLine));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
