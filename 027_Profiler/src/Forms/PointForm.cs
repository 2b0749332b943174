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
    /// Dialog for a point on the left or right side: built from a point by a slope (1:N, N:1,
    /// degrees, percent, the slope between two points or of a line) and a length, optionally
    /// replaced by a condition.
    /// </summary>
    public partial class PointForm : Form
    {
        /// <summary> The open point dialog; the controller reads its from point and side. </summary>
        internal static PointForm Instance { get; private set; }

        /// <summary>
        /// This array is in the same order as the items added to comboBoxParameter, so a list index
        /// is also an index here. The default index 2 is DEGREE.
        /// </summary>
        private static readonly PointParameterType[] ParameterTypes = { PointParameterType.ONE_N, PointParameterType.N_ONE, PointParameterType.DEGREE, PointParameterType.PERCENT, PointParameterType.SLOPE_POINTS, PointParameterType.SLOPE_LINE };

        private readonly ControllerPointWindow controller;
        private bool updating;

        internal TextBox textBoxName;
        internal TextBox textBoxPrefix;
        internal RadioButton radioButtonLeft;
        internal RadioButton radioButtonRight;
        internal ComboBox comboBoxFromPoint;
        internal ComboBox comboBoxParameter;
        internal TextBox textBoxValue;
        internal TextBox textBoxLenght;
        internal CheckBox checkBoxSlopeLenght;
        internal ComboBox comboBoxSlopeFrom;
        internal ComboBox comboBoxSlopeTo;
        internal ComboBox comboBoxSlopeLine;
        internal TextBox textBoxDelta;
        internal CheckBox checkBoxDeltaHorizontal;
        internal CheckBox checkBoxUseCondition;
        internal ComboBox comboBoxCondition;
        internal TextBox textBoxConditionValue;
        internal TextBox textBoxConditionLenght;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        /// <summary> What the dialog returns; null until OK is accepted. </summary>
        internal PointData Result { get; private set; }

        private PointForm(ControllerPointWindow controller)
        {
            this.controller = controller;
            // Only one point dialog can be open at a time. A second one would replace Instance,
            // and Run clears it when the dialog closes.
            Instance = this;
            InitializeComponent();
        }

        internal ComboBox ComboBoxFromPoint
        {
            get { return comboBoxFromPoint; }
        }

        internal DisplaySide Side
        {
            get { return radioButtonLeft.Checked ? DisplaySide.LEFT : DisplaySide.RIGHT; }
        }

        public static PointData AddNewPoint(ControllerPointWindow controller)
        {
            return AddNewPoint(controller, null);
        }

        /// <summary> A new point; with data, a copy of that point under a new name. </summary>
        public static PointData AddNewPoint(ControllerPointWindow controller, IPointData data)
        {
            using (PointForm form = new PointForm(controller))
            {
                form.Text = PointFormText.AddPoint;
                form.SetData(data, false);
                return form.Run();
            }
        }

        public static PointData EditPoint(IPointData data, ControllerPointWindow controller)
        {
            using (PointForm form = new PointForm(controller))
            {
                form.Text = PointFormText.EditPoint;
                form.buttonOK.Text = PointFormText.Edit;
                form.SetData(data, true);
                return form.Run();
            }
        }

        private PointData Run()
        {
            // The finally block clears Instance even if ShowDialog throws, so Instance does not
            // outlive the dialog.
            try
            {
                return ShowDialog() == DialogResult.OK ? Result : null;
            }
            finally
            {
                Instance = null;
            }
        }

        private void InitializeComponent()
        {
            int y = 10;
            SuspendLayout();
            textBoxName = DialogLayout.Row(this, PointFormText.Name, new TextBox(), ref y);
            textBoxPrefix = DialogLayout.Row(this, PointFormText.Prefix, new TextBox(), ref y);
            radioButtonLeft = DialogLayout.Row(this, PointFormText.Side, new RadioButton { Text = PointFormText.Left, Checked = true }, ref y);
            radioButtonRight = DialogLayout.Row(this, null, new RadioButton { Text = PointFormText.Right }, ref y);
            comboBoxFromPoint = DialogLayout.Row(this, PointFormText.FromPoint, DialogLayout.List(), ref y);
            comboBoxParameter = DialogLayout.Row(this, PointFormText.Parameters, DialogLayout.List(), ref y);
            comboBoxParameter.Items.AddRange(new object[] { PointFormText.OneN, PointFormText.NOne, PointFormText.Degrees, PointFormText.Percent, PointFormText.SlopePoints, PointFormText.SlopeLine });
            comboBoxParameter.SelectedIndex = 2;
            textBoxValue = DialogLayout.Row(this, PointFormText.Value, new TextBox(), ref y);
            textBoxLenght = DialogLayout.Row(this, PointFormText.Lenght, new TextBox(), ref y);
            checkBoxSlopeLenght = DialogLayout.Row(this, null, new CheckBox { Text = PointFormText.SlopeLenght }, ref y);
            comboBoxSlopeFrom = DialogLayout.Row(this, PointFormText.SlopePoints + " " + PointFormText.From, DialogLayout.List(), ref y);
            comboBoxSlopeTo = DialogLayout.Row(this, PointFormText.SlopePoints + " " + PointFormText.To, DialogLayout.List(), ref y);
            comboBoxSlopeLine = DialogLayout.Row(this, PointFormText.SlopeLine, DialogLayout.List(), ref y);
            textBoxDelta = DialogLayout.Row(this, PointFormText.Delta, new TextBox { Text = "0" }, ref y);
            checkBoxDeltaHorizontal = DialogLayout.Row(this, null, new CheckBox { Text = PointFormText.UseDeltaHorizontal }, ref y);
            checkBoxUseCondition = DialogLayout.Row(this, PointFormText.Condition, new CheckBox { Text = PointFormText.Apply }, ref y);
            comboBoxCondition = DialogLayout.Row(this, PointFormText.ConditionName, DialogLayout.List(), ref y);
            textBoxConditionValue = DialogLayout.Row(this, PointFormText.Value, new TextBox { Text = "0" }, ref y);
            textBoxConditionLenght = DialogLayout.Row(this, PointFormText.Lenght, new TextBox { Text = "0" }, ref y);
            buttonOK = new Button { Text = PointFormText.Add };
            buttonCancel = new Button { Text = PointFormText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);

            radioButtonLeft.CheckedChanged += sideChanged;
            comboBoxFromPoint.SelectedIndexChanged += comboBoxFromPoint_SelectedIndexChanged;
            comboBoxParameter.SelectedIndexChanged += (s, e) => EnableParameterFields();
            checkBoxUseCondition.CheckedChanged += (s, e) => EnableParameterFields();
            buttonOK.Click += buttonOK_Click;
            ResumeLayout(false);
        }

        private void SetData(IPointData data, bool edit)
        {
            // While updating is set, the side and from-point handlers return at once. This keeps
            // the lists from being refilled for every value set here; they are filled once below.
            updating = true;
            if (data != null)
            {
                // A copy starts without a name, so a new one has to be entered.
                textBoxName.Text = edit ? data.Name : "";
                textBoxPrefix.Text = data.Prefix;
                // Any side other than RIGHT shows as left.
                radioButtonLeft.Checked = data.Side != DisplaySide.RIGHT;
                radioButtonRight.Checked = data.Side == DisplaySide.RIGHT;
                // A type missing from ParameterTypes gives -1, which means no selection.
                // SelectedParameter then reads it as ONE_N.
                comboBoxParameter.SelectedIndex = Array.IndexOf(ParameterTypes, data.ParameterType);
                textBoxValue.Text = AppSettings.FormatDoubleForDisplay(data.ParameterValue);
                textBoxLenght.Text = AppSettings.FormatDoubleForDisplay(data.ParameterLenght);
                checkBoxSlopeLenght.Checked = data.UseSlopeLenght;
                textBoxDelta.Text = AppSettings.FormatDoubleForDisplay(data.Delta);
                checkBoxDeltaHorizontal.Checked = data.UseDeltaHorizontaly;
                checkBoxUseCondition.Checked = data.UseCondition;
                textBoxConditionValue.Text = AppSettings.FormatDoubleForDisplay(data.ValueOfCondition);
                textBoxConditionLenght.Text = AppSettings.FormatDoubleForDisplay(data.LenghtOfCondition);
            }
            // When editing, the name and the side cannot be changed.
            textBoxName.Enabled = radioButtonLeft.Enabled = radioButtonRight.Enabled = !edit;
            // The lists are filled after the side is set, so they hold that side's points. Items
            // are selected only after this call, once the names are in the lists.
            PopulateLists();
            if (data != null)
            {
                comboBoxFromPoint.SelectedItem = data.FromPoint;
                string[] slope = data.SlopeFrom;
                // SLOPE_POINTS needs two names in SlopeFrom and SLOPE_LINE needs one. Otherwise
                // the slope lists keep their current selection.
                if (data.ParameterType == PointParameterType.SLOPE_POINTS && slope != null && slope.Length > 1)
                {
                    comboBoxSlopeFrom.SelectedItem = slope[0];
                    comboBoxSlopeTo.SelectedItem = slope[1];
                }
                else if (data.ParameterType == PointParameterType.SLOPE_LINE && slope != null && slope.Length > 0)
                {
                    comboBoxSlopeLine.SelectedItem = slope[0];
                }
                // The from-point handler is muted by updating, so its steps run here instead. The
                // conditions are refilled before the stored condition name is selected.
                controller.FromPointChanged();
                PopulateConditions();
                comboBoxCondition.SelectedItem = data.ConditionName;
            }
            // This runs even when no change event fired, for example when there is no data.
            EnableParameterFields();
            updating = false;
        }

        /// <summary> The points, lines and conditions of the chosen side. </summary>
        private void PopulateLists()
        {
            bool left = Side == DisplaySide.LEFT;
            object from = comboBoxFromPoint.SelectedItem;
            // Each list is refilled with its current selection passed along. The same side's
            // points fill the from list and both slope lists.
            DialogLayout.Fill(comboBoxFromPoint, left ? controller.GetLeftPoints() : controller.GetRightPoints(), from as string);
            DialogLayout.Fill(comboBoxSlopeFrom, left ? controller.GetLeftPoints() : controller.GetRightPoints(), comboBoxSlopeFrom.SelectedItem as string);
            DialogLayout.Fill(comboBoxSlopeTo, left ? controller.GetLeftPoints() : controller.GetRightPoints(), comboBoxSlopeTo.SelectedItem as string);
            DialogLayout.Fill(comboBoxSlopeLine, left ? controller.GetLeftLines() : controller.GetRightLines(), comboBoxSlopeLine.SelectedItem as string);
            // A new side can change the from point, so the controller is told and the conditions
            // are refilled.
            controller.FromPointChanged();
            PopulateConditions();
        }

        private void PopulateConditions()
        {
            DialogLayout.Fill(comboBoxCondition, Side == DisplaySide.LEFT ? controller.GetLeftConditions() : controller.GetRightConditions(), comboBoxCondition.SelectedItem as string);
        }

        private void EnableParameterFields()
        {
            PointParameterType type = SelectedParameter;
            bool slope = type == PointParameterType.SLOPE_POINTS || type == PointParameterType.SLOPE_LINE;
            textBoxValue.Enabled = !slope;
            checkBoxSlopeLenght.Enabled = slope;
            comboBoxSlopeFrom.Enabled = comboBoxSlopeTo.Enabled = type == PointParameterType.SLOPE_POINTS;
            comboBoxSlopeLine.Enabled = type == PointParameterType.SLOPE_LINE;
            comboBoxCondition.Enabled = textBoxConditionValue.Enabled = textBoxConditionLenght.Enabled = checkBoxUseCondition.Checked;
        }

        private PointParameterType SelectedParameter
        {
            // No selection (-1) is read as the first type, ONE_N.
            get { return ParameterTypes[Math.Max(comboBoxParameter.SelectedIndex, 0)]; }
        }

        /// <summary>
        /// Only the left button is wired, because switching sides in either direction changes its
        /// Checked.
        /// </summary>
        private void sideChanged(object sender, EventArgs e)
        {
            if (updating) return;
            PopulateLists();
        }

        private void comboBoxFromPoint_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating) return;
            controller.FromPointChanged();
            PopulateConditions();
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            // If the checks fail, the dialog stays open with a message. Result is set only after
            // the checks pass.
            PointParameterType type = SelectedParameter;
            if (!controller.Validate(textBoxName.Text.Trim(), Side, DialogLayout.Selected(comboBoxFromPoint), type, textBoxValue.Text, textBoxLenght.Text,
                DialogLayout.Selected(comboBoxSlopeFrom), DialogLayout.Selected(comboBoxSlopeTo), DialogLayout.Selected(comboBoxSlopeLine), checkBoxSlopeLenght.Checked,
                DialogLayout.Selected(comboBoxCondition), checkBoxUseCondition.Checked, textBoxConditionValue.Text, textBoxConditionLenght.Text))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            Result = controller.CreateData(textBoxName.Text.Trim(), Side, textBoxPrefix.Text, DialogLayout.Selected(comboBoxFromPoint), type, textBoxValue.Text, textBoxLenght.Text,
                DialogLayout.Selected(comboBoxSlopeFrom), DialogLayout.Selected(comboBoxSlopeTo), DialogLayout.Selected(comboBoxSlopeLine), textBoxDelta.Text, checkBoxSlopeLenght.Checked,
                DialogLayout.Selected(comboBoxCondition), checkBoxUseCondition.Checked, textBoxConditionValue.Text, textBoxConditionLenght.Text, checkBoxDeltaHorizontal.Checked);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
