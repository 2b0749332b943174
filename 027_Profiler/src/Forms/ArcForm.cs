using System;
using System.Windows.Forms;
using Profiler.Construction;
using Profiler.Controllers;
using Profiler.Enums;
using Profiler.Language;
using Profiler.Settings;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for an arc from a point of one side: given by its length and depth, or by its radius
    /// and start and end angles, and the number of points it is drawn with.
    /// </summary>
    public partial class ArcForm : Form
    {
        private readonly ControllerArcWindow controller;

        internal TextBox textBoxName;
        internal RadioButton radioButtonLeft;
        internal RadioButton radioButtonRight;
        internal ComboBox comboBoxFromPoint;
        internal TextBox textBoxNumberOfPoints;
        internal RadioButton radioButtonLenght;
        internal RadioButton radioButtonAngle;
        internal TextBox textBoxLenght;
        internal TextBox textBoxDepth;
        internal TextBox textBoxRadius;
        internal TextBox textBoxStartAngle;
        internal TextBox textBoxEndAngle;
        internal CheckBox checkBoxInverted;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal ArcData Result { get; private set; }

        private ArcForm(ControllerArcWindow controller)
        {
            this.controller = controller;
            InitializeComponent();
        }

        public static ArcData AddArc(ControllerArcWindow controller)
        {
            return AddArc(controller, null);
        }

        /// <summary> A new arc; with data, a copy of that arc under a new name. </summary>
        public static ArcData AddArc(ControllerArcWindow controller, IArcData data)
        {
            return Show(controller, data, false);
        }

        public static ArcData EditArc(IArcData data, ControllerArcWindow controller)
        {
            return Show(controller, data, true);
        }

        private static ArcData Show(ControllerArcWindow controller, IArcData data, bool edit)
        {
            using (ArcForm form = new ArcForm(controller))
            {
                form.Text = edit ? ArcFormText.EditArc : ArcFormText.AddArc;
                if (data != null)
                {
                    // A copy starts with an empty name so a new one has to be given. When editing,
                    // the name and side are kept and locked.
                    form.textBoxName.Text = edit ? data.Name : "";
                    // Checking Right unchecks Left and refills the point list for that side. This
                    // must happen before the start point is selected.
                    form.radioButtonRight.Checked = data.Side == DisplaySide.RIGHT;
                    form.comboBoxFromPoint.SelectedItem = data.StartPoint;
                    form.textBoxNumberOfPoints.Text = data.NumberOfPoints.ToString();
                    double[] p = data.Parameters;
                    // Four parameters mean radius, start angle, end angle and an inverted flag
                    // that is true above 0. Two parameters mean length and depth. Any other count
                    // leaves the fields as they are.
                    if (p != null && p.Length == 4)
                    {
                        form.radioButtonAngle.Checked = true;
                        form.textBoxRadius.Text = AppSettings.FormatDoubleForDisplay(p[0]);
                        form.textBoxStartAngle.Text = AppSettings.FormatDoubleForDisplay(p[1]);
                        form.textBoxEndAngle.Text = AppSettings.FormatDoubleForDisplay(p[2]);
                        form.checkBoxInverted.Checked = p[3] > 0;
                    }
                    else if (p != null && p.Length == 2)
                    {
                        form.textBoxLenght.Text = AppSettings.FormatDoubleForDisplay(p[0]);
                        form.textBoxDepth.Text = AppSettings.FormatDoubleForDisplay(p[1]);
                    }
                }
                if (edit)
                {
                    form.buttonOK.Text = ArcFormText.Edit;
                    form.textBoxName.Enabled = form.radioButtonLeft.Enabled = form.radioButtonRight.Enabled = false;
                }
                // Result is set only after validation in buttonOK_Click, so cancelling or closing
                // returns null.
                return form.ShowDialog() == DialogResult.OK ? form.Result : null;
            }
        }

        private DisplaySide Side
        {
            get { return radioButtonLeft.Checked ? DisplaySide.LEFT : DisplaySide.RIGHT; }
        }

        private void InitializeComponent()
        {
            int y = 10;
            SuspendLayout();
            textBoxName = DialogLayout.Row(this, ArcFormText.Name, new TextBox(), ref y);
            radioButtonLeft = DialogLayout.Row(this, ArcFormText.Side, new RadioButton { Text = ArcFormText.Left, Checked = true }, ref y);
            radioButtonRight = DialogLayout.Row(this, null, new RadioButton { Text = ArcFormText.Right }, ref y);
            comboBoxFromPoint = DialogLayout.Row(this, ArcFormText.FromPoint, DialogLayout.List(), ref y);
            textBoxNumberOfPoints = DialogLayout.Row(this, ArcFormText.NumberOfPoints, new TextBox { Text = "8" }, ref y);
            // The two ways of giving the arc sit in their own group so that their buttons exclude
            // each other but not the side buttons.
            GroupBox group = new GroupBox { Location = new System.Drawing.Point(5, y), Size = new System.Drawing.Size(DialogLayout.LabelWidth + DialogLayout.FieldWidth + 20, 8 * DialogLayout.RowHeight + 20) };
            Controls.Add(group);
            int gy = 15;
            radioButtonLenght = DialogLayout.Row(group, null, new RadioButton { Text = ArcFormText.LenghtPage, Checked = true }, ref gy);
            textBoxLenght = DialogLayout.Row(group, ArcFormText.Lenght, new TextBox(), ref gy);
            textBoxDepth = DialogLayout.Row(group, ArcFormText.Depth, new TextBox(), ref gy);
            radioButtonAngle = DialogLayout.Row(group, null, new RadioButton { Text = ArcFormText.AnglePage }, ref gy);
            textBoxRadius = DialogLayout.Row(group, ArcFormText.Radius, new TextBox(), ref gy);
            textBoxStartAngle = DialogLayout.Row(group, ArcFormText.StartAngle, new TextBox(), ref gy);
            textBoxEndAngle = DialogLayout.Row(group, ArcFormText.EndAngle, new TextBox(), ref gy);
            checkBoxInverted = DialogLayout.Row(group, null, new CheckBox { Text = ArcFormText.IsAngleInverted }, ref gy);
            y += group.Height + 5;
            buttonOK = new Button { Text = ArcFormText.Add };
            buttonCancel = new Button { Text = ArcFormText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);
            radioButtonLeft.CheckedChanged += (s, e) => PopulatePoints();
            buttonOK.Click += buttonOK_Click;
            PopulatePoints();
            ResumeLayout(false);
        }

        private void PopulatePoints()
        {
            // The current selection is passed along with the points of the chosen side.
            DialogLayout.Fill(comboBoxFromPoint, Side == DisplaySide.LEFT ? controller.GetLeftPoints() : controller.GetRightPoints(), DialogLayout.Selected(comboBoxFromPoint));
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            string from = DialogLayout.Selected(comboBoxFromPoint);
            // Only the fields of the chosen way are read. The inverted box is passed in either
            // case.
            string[] parameter = radioButtonAngle.Checked
                ? new[] { textBoxRadius.Text, textBoxStartAngle.Text, textBoxEndAngle.Text }
                : new[] { textBoxLenght.Text, textBoxDepth.Text };
            if (!controller.Validate(name, Side, from, textBoxNumberOfPoints.Text, parameter))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            // Data is created only from input the controller has accepted.
            Result = controller.CreateData(name, Side, from, textBoxNumberOfPoints.Text, parameter, checkBoxInverted.Checked);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
