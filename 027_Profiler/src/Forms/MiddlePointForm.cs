using System;
using System.Windows.Forms;
using Profiler.Construction;
using Profiler.Controllers;
using Profiler.Language;
using Profiler.Settings;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for a point on the axis (middle side), built from another middle point by a whole
    /// angle in degrees and a length.
    /// </summary>
    public partial class MiddlePointForm : Form
    {
        private readonly ControllerMiddlePointWindow controller;

        internal TextBox textBoxName;
        internal ComboBox comboBoxFromPoint;
        internal NumericUpDown numericUpDownAngle;
        internal TextBox textBoxLenght;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal PointData Result { get; private set; }

        /// <summary>
        /// The controller is given this dialog before the controls are built, and building them
        /// already asks the controller for the points.
        /// </summary>
        private MiddlePointForm(ControllerMiddlePointWindow controller)
        {
            this.controller = controller;
            controller.AxisPointForm = this;
            InitializeComponent();
        }

        public static PointData AddMiddlePoint(ControllerMiddlePointWindow controller)
        {
            using (MiddlePointForm form = new MiddlePointForm(controller))
            {
                form.Text = AxisPointFormText.AddPoint;
                // Cancel or closing the window gives null. Result is read before the using block
                // disposes the form.
                return form.ShowDialog() == DialogResult.OK ? form.Result : null;
            }
        }

        public static PointData EditMiddlePoint(IPointData data, ControllerMiddlePointWindow controller)
        {
            using (MiddlePointForm form = new MiddlePointForm(controller))
            {
                form.Text = AxisPointFormText.EditPoint;
                form.buttonOK.Text = AxisPointFormText.Edit;
                form.textBoxName.Text = data.Name;
                form.textBoxName.Enabled = false;
                form.comboBoxFromPoint.SelectedItem = data.FromPoint;
                // The field takes whole degrees from -90 to 90, and NumericUpDown throws for a
                // value outside that range. Math.Round sends halves to the even number, so 12.5
                // shows as 12 and 12.6 as 13.
                form.numericUpDownAngle.Value = (decimal)Math.Round(data.ParameterValue);
                form.textBoxLenght.Text = AppSettings.FormatDoubleForDisplay(data.ParameterLenght);
                return form.ShowDialog() == DialogResult.OK ? form.Result : null;
            }
        }

        private void InitializeComponent()
        {
            int y = 10;
            SuspendLayout();
            textBoxName = DialogLayout.Row(this, AxisPointFormText.Name, new TextBox(), ref y);
            comboBoxFromPoint = DialogLayout.Row(this, AxisPointFormText.FromPoint, DialogLayout.List(), ref y);
            numericUpDownAngle = DialogLayout.Row(this, AxisPointFormText.Angle, new NumericUpDown { Minimum = -90, Maximum = 90 }, ref y);
            textBoxLenght = DialogLayout.Row(this, AxisPointFormText.Lenght, new TextBox(), ref y);
            buttonOK = new Button { Text = AxisPointFormText.Add };
            buttonCancel = new Button { Text = AxisPointFormText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);
            DialogLayout.Fill(comboBoxFromPoint, controller.GetPoints(), null);
            buttonOK.Click += buttonOK_Click;
            ResumeLayout(false);
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            if (!controller.Validate(name, DialogLayout.Selected(comboBoxFromPoint), textBoxLenght.Text))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            // The angle is not validated because the field keeps it within -90..90. It is passed
            // on as an integer string, such as "-45".
            Result = controller.CreatePointData(name, ((int)numericUpDownAngle.Value).ToString(), DialogLayout.Selected(comboBoxFromPoint), textBoxLenght.Text);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
