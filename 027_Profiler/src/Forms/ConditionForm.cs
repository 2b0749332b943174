using System;
using System.Windows.Forms;
using Profiler.Condition;
using Profiler.Controllers;
using Profiler.Enums;
using Profiler.Language;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for a condition: a comparison of the heights of two points of one side.
    /// </summary>
    public partial class ConditionForm : Form
    {
        private readonly ControllerConditionWindow controller;

        internal TextBox textBoxName;
        internal RadioButton radioButtonLeft;
        internal RadioButton radioButtonRight;
        internal ComboBox comboBoxParameter;
        internal ComboBox comboBoxPoint1;
        internal ComboBox comboBoxOperation;
        internal ComboBox comboBoxPoint2;
        internal Button buttonOK;
        internal Button buttonCancel;
        private Label labelMessage;

        internal ConditionData Result { get; private set; }

        private ConditionForm(ControllerConditionWindow controller)
        {
            this.controller = controller;
            InitializeComponent();
        }

        public static ConditionData AddCondition(ControllerConditionWindow controller)
        {
            return Show(controller, null, false);
        }

        public static ConditionData DuplicateCondition(ControllerConditionWindow controller, ConditionSingle condition)
        {
            return Show(controller, condition, false);
        }

        public static ConditionData EditCondition(ControllerConditionWindow controller, ConditionSingle condition)
        {
            return Show(controller, condition, true);
        }

        private static ConditionData Show(ControllerConditionWindow controller, ConditionSingle condition, bool edit)
        {
            using (ConditionForm form = new ConditionForm(controller))
            {
                form.Text = edit ? ConditionText.EditCondition : ConditionText.AddCondition;
                if (condition != null)
                {
                    // A duplicate starts with an empty name, so it needs a new one.
                    form.textBoxName.Text = edit ? condition.Name : "";
                    // The side is set first because it refills both point lists. Selecting points
                    // before it could pick from the other side's list.
                    form.radioButtonRight.Checked = condition.Side == DisplaySide.RIGHT;
                    // The controller maps the stored property and operation to list positions.
                    form.comboBoxParameter.SelectedIndex = controller.GetIndexForParameter(condition.Properties);
                    form.comboBoxOperation.SelectedIndex = controller.GetIndexForOperation(condition.Operation);
                    form.comboBoxPoint1.SelectedItem = condition.FirstPoint;
                    form.comboBoxPoint2.SelectedItem = condition.SecondPoint;
                }
                if (edit)
                {
                    form.buttonOK.Text = ConditionText.Edit;
                    form.textBoxName.Enabled = form.radioButtonLeft.Enabled = form.radioButtonRight.Enabled = false;
                }
                // Result is set only after validation, so cancelling or closing returns null.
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
            textBoxName = DialogLayout.Row(this, ConditionText.Name, new TextBox(), ref y);
            radioButtonLeft = DialogLayout.Row(this, ConditionText.Side, new RadioButton { Text = ConditionText.Left, Checked = true }, ref y);
            radioButtonRight = DialogLayout.Row(this, null, new RadioButton { Text = ConditionText.Right }, ref y);
            comboBoxParameter = DialogLayout.Row(this, ConditionText.Parameter, DialogLayout.List(), ref y);
            comboBoxPoint1 = DialogLayout.Row(this, ConditionText.Point1, DialogLayout.List(), ref y);
            comboBoxOperation = DialogLayout.Row(this, ConditionText.Operation, DialogLayout.List(), ref y);
            comboBoxPoint2 = DialogLayout.Row(this, ConditionText.Point2, DialogLayout.List(), ref y);
            buttonOK = new Button { Text = ConditionText.Add };
            buttonCancel = new Button { Text = ConditionText.Cancel };
            labelMessage = DialogLayout.Buttons(this, buttonOK, buttonCancel, ref y);
            DialogLayout.Fill(comboBoxParameter, controller.GetParameters(), null);
            DialogLayout.Fill(comboBoxOperation, controller.GetOperations(), null);
            comboBoxParameter.SelectedIndex = 0;
            comboBoxOperation.SelectedIndex = 0;
            radioButtonLeft.CheckedChanged += (s, e) => PopulatePoints();
            buttonOK.Click += buttonOK_Click;
            PopulatePoints();
            ResumeLayout(false);
        }

        private void PopulatePoints()
        {
            var points = Side == DisplaySide.LEFT ? controller.GetLeftPoints() : controller.GetRightPoints();
            // Both point lists hold the same points of the chosen side.
            DialogLayout.Fill(comboBoxPoint1, points, DialogLayout.Selected(comboBoxPoint1));
            DialogLayout.Fill(comboBoxPoint2, points, DialogLayout.Selected(comboBoxPoint2));
        }

        internal void buttonOK_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim();
            string p1 = DialogLayout.Selected(comboBoxPoint1), p2 = DialogLayout.Selected(comboBoxPoint2);
            // Parameter and operation are passed by list position, not by text.
            if (!controller.Validate(name, Side, comboBoxParameter.SelectedIndex, p1, comboBoxOperation.SelectedIndex, p2))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            Result = controller.CreateData(name, Side, comboBoxParameter.SelectedIndex, p1, comboBoxOperation.SelectedIndex, p2);
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
