/*
 * A Windows Forms dialog that implements INameManagerView. It exposes its inputs as string and
 * bool properties and its previews as write-only setters. Every edit raises one parameterless
 * DataChanged event, so a listener can read the inputs again and push new preview labels and
 * character-counter text. Ok and Cancel only raise CloseOk or CloseCancel; closing the form is
 * left to whoever calls Close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;

namespace SewageCommands.NameManager {
    public class NameManagerView : Form, INameManagerView {
        public NameManagerView() {
            // Handlers are attached after InitializeComponent, so the designer's initial values
            // raise no DataChanged.
            InitializeComponent();
            textBoxStreetId.TextChanged += control_TextChanged;
            comboBoxPipeType.SelectedIndexChanged += control_TextChanged;
            comboBoxShaftType.SelectedIndexChanged += control_TextChanged;
            textBoxPipeId.TextChanged += control_TextChanged;
            textBoxStep.TextChanged += control_TextChanged;
            dataGridView1.ColumnDisplayIndexChanged += (e1, e2) => OnDataChanged();
            // Index 2 selects the item "3", and it is set before the handler below is attached, so
            // construction raises no event.
            comboBoxDigitsCount.SelectedIndex = 2;
            comboBoxDigitsCount.SelectedIndexChanged += (e1, e2) => OnDataChanged();
            checkBoxAdd0Before.CheckedChanged += (e1, e2) => OnDataChanged();
        }

        /// <summary>
        /// Holds the grid editing TextBox that tb_TextChanged is attached to. It is detached before
        /// another one is hooked, so a control that comes back is never subscribed twice.
        /// </summary>
        private TextBox lastUsed;
        private void dataGridView1_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            if (lastUsed != null) lastUsed.TextChanged -= tb_TextChanged;
            var tb = e.Control as TextBox;
            if (tb != null) {
                tb.TextChanged += tb_TextChanged;
                lastUsed = tb;
            }
            // Raises DataChanged as soon as editing starts, including for the combo-box columns,
            // whose editing control is not a TextBox and gets no text handler.
            tb_TextChanged(null, null);
        }

        private void tb_TextChanged(object sender, EventArgs e) {
            OnDataChanged();
        }

        private void control_TextChanged(object sender, EventArgs e) {
            OnDataChanged();
        }

        public string StreetId {
            get { return textBoxStreetId.Text; }
            set { textBoxStreetId.Text = value; }
        }

        public string PipeType {
            // Returns null when nothing is selected.
            get { return (string)comboBoxPipeType.SelectedItem; }
            set { comboBoxPipeType.SelectedItem = value; }
        }

        public List<string> PipeTypes {
            get { return (List<string>)comboBoxPipeType.DataSource; }
            set {
                comboBoxPipeType.DataSource = value;
                // Selects the first entry so PipeType is never null right after binding; an empty
                // list makes this assignment throw.
                comboBoxPipeType.SelectedIndex = 0;
            }
        }

        public string ShaftType {
            get { return (string)comboBoxShaftType.SelectedItem; }
            set { comboBoxShaftType.SelectedItem = value; }
        }

        public List<string> ShaftTypes {
            get { return (List<string>)comboBoxShaftType.DataSource; }
            set {
                comboBoxShaftType.DataSource = value;
                comboBoxShaftType.SelectedIndex = 0;
            }
        }

        public string StartId {
            get { return textBoxPipeId.Text; }
            set { textBoxPipeId.Text = value; }
        }

        public string StepId {
            get { return textBoxStep.Text; }
            set { textBoxStep.Text = value; }
        }

        /// <summary>
        /// The events are null while nobody subscribes, so each On* method checks before invoking.
        /// </summary>
        public event Action CloseOk;
        private void OnCloseOk() {
            if (CloseOk != null) CloseOk();
        }
        public event Action CloseCancel;
        private void OnCloseCancel() {
            if (CloseCancel != null) CloseCancel();
        }
        public event Action DataChanged;
        private void OnDataChanged() {
            if (DataChanged != null) DataChanged();
        }
        public string PreviewLabel1 { set { labelPreview1.Text = value; } }
        public string PreviewLabel2 { set { labelPreview2.Text = value; } }
        public string PreviewLabel3 { set { labelPreview3.Text = value; } }
        private void buttonCancel_Click(object sender, EventArgs e) {
            OnCloseCancel();
        }
        private void buttonOk_Click(object sender, EventArgs e) {
            OnCloseOk();
        }

        /// <summary>
        /// These return the column's visual position after the user drags columns, not its place in
        /// Columns; dragging Pipe Id to the front makes PipeIdColumnIndex 0.
        /// </summary>
        public int StreetIdColumnIndex { get { return ColumnStreetId.DisplayIndex; } }
        public int PipeTypeColumnIndex { get { return ColumnPipeType.DisplayIndex; } }
        public int ShaftTypeColumnIndex { get { return ColumnShaftType.DisplayIndex; } }
        public int PipeIdColumnIndex { get { return ColumnPipeId.DisplayIndex; } }

        /// <summary>
        /// Unticking disables the input and its label and hides the matching grid column, then asks
        /// for a refresh so the preview drops that part.
        /// </summary>
        private void checkBoxUseStreetId_CheckedChanged(object sender, EventArgs e) {
            bool isChecked = checkBoxUseStreetId.Checked;
            textBoxStreetId.Enabled = isChecked;
            labelStreetId.Enabled = isChecked;
            ColumnStreetId.Visible = isChecked;
            OnDataChanged();
        }

        /// <summary>
        /// Same pattern as the street-id toggle, for the pipe type.
        /// </summary>
        private void checkBoxUsePipeType_CheckedChanged(object sender, EventArgs e) {
            bool isChecked = checkBoxUsePipeType.Checked;
            comboBoxPipeType.Enabled = isChecked;
            labelPipeType.Enabled = isChecked;
            ColumnPipeType.Visible = isChecked;
            OnDataChanged();
        }

        private void checkBoxUseShaftType_CheckedChanged(object sender, EventArgs e) {
            bool isChecked = checkBoxUseShaftType.Checked;
            comboBoxShaftType.Enabled = isChecked;
            labelShaftType.Enabled = isChecked;
            ColumnShaftType.Visible = isChecked;
            OnDataChanged();
        }

        public bool IsStreetIdUsed { get { return checkBoxUseStreetId.Checked; } }
        public bool IsPipeTypeUsed { get { return checkBoxUsePipeType.Checked; } }
        public bool IsShaftTypeUsed { get { return checkBoxUseShaftType.Checked; } }

        /// <summary>
        /// Returns the selected text, "1" to "8", not a number.
        /// </summary>
        public string DigitsCount { get { return (string)comboBoxDigitsCount.SelectedItem; } }
        public bool Is0Displayed { get { return checkBoxAdd0Before.Checked; } }

        /// <summary>
        /// Stays null here, so Dispose only reaches base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the dialog and sets its defaults: the three Use boxes and "Add prefix 0" start
        /// ticked, Step starts at "10", and the one-row grid lets users reorder but not add rows or
        /// resize columns.
        /// </summary>
        private void InitializeComponent() {
            labelStreetId = new Label();
            labelPipeType = new Label();
            labelShaftType = new Label();
            labelPipeId = new Label();
            textBoxStreetId = new TextBox();
            comboBoxPipeType = new ComboBox();
            comboBoxShaftType = new ComboBox();
            textBoxPipeId = new TextBox();
            labelStep = new Label();
            textBoxStep = new TextBox();
            buttonOk = new Button();
            buttonCancel = new Button();
            dataGridView1 = new DataGridView();
            ColumnStreetId = new DataGridViewTextBoxColumn();
            ColumnPipeType = new DataGridViewComboBoxColumn();
            ColumnShaftType = new DataGridViewComboBoxColumn();
            ColumnPipeId = new DataGridViewTextBoxColumn();
            checkBoxUseStreetId = new CheckBox();
            checkBoxUsePipeType = new CheckBox();
            checkBoxUseShaftType = new CheckBox();
            labelDigitsCount = new Label();
            comboBoxDigitsCount = new ComboBox();
            label2 = new Label();
            labelPreview1 = new Label();
            labelPreview2 = new Label();
            labelPreview3 = new Label();
            checkBoxAdd0Before = new CheckBox();
            groupBox1 = new GroupBox();
            labelCharacterCount = new Label();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // labelStreetId
            labelStreetId.AutoSize = true;
            labelStreetId.Location = new System.Drawing.Point(20, 66);
            labelStreetId.Name = "labelStreetId";
            labelStreetId.Size = new System.Drawing.Size(46, 13);
            labelStreetId.TabIndex = 0;
            labelStreetId.Text = "Street id";
            // labelPipeType
            labelPipeType.AutoSize = true;
            labelPipeType.Location = new System.Drawing.Point(110, 66);
            labelPipeType.Name = "labelPipeType";
            labelPipeType.Size = new System.Drawing.Size(51, 13);
            labelPipeType.TabIndex = 1;
            labelPipeType.Text = "Pipe type";
            // labelShaftType
            labelShaftType.AutoSize = true;
            labelShaftType.Location = new System.Drawing.Point(195, 66);
            labelShaftType.Name = "labelShaftType";
            labelShaftType.Size = new System.Drawing.Size(55, 13);
            labelShaftType.TabIndex = 2;
            labelShaftType.Text = "Shaft type";
            // labelPipeId
            labelPipeId.AutoSize = true;
            labelPipeId.Location = new System.Drawing.Point(277, 66);
            labelPipeId.Name = "labelPipeId";
            labelPipeId.Size = new System.Drawing.Size(39, 13);
            labelPipeId.TabIndex = 3;
            labelPipeId.Text = "Pipe id";
            // textBoxStreetId
            textBoxStreetId.Location = new System.Drawing.Point(23, 87);
            textBoxStreetId.Margin = new Padding(3, 3, 20, 3);
            textBoxStreetId.Name = "textBoxStreetId";
            textBoxStreetId.Size = new System.Drawing.Size(70, 20);
            textBoxStreetId.TabIndex = 4;
            // comboBoxPipeType
            comboBoxPipeType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxPipeType.FlatStyle = FlatStyle.System;
            comboBoxPipeType.FormattingEnabled = true;
            comboBoxPipeType.Location = new System.Drawing.Point(113, 87);
            comboBoxPipeType.Margin = new Padding(0, 3, 20, 3);
            comboBoxPipeType.Name = "comboBoxPipeType";
            comboBoxPipeType.Size = new System.Drawing.Size(62, 21);
            comboBoxPipeType.TabIndex = 5;
            // comboBoxShaftType
            comboBoxShaftType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxShaftType.FlatStyle = FlatStyle.System;
            comboBoxShaftType.FormattingEnabled = true;
            comboBoxShaftType.Location = new System.Drawing.Point(198, 87);
            comboBoxShaftType.Margin = new Padding(3, 3, 20, 3);
            comboBoxShaftType.Name = "comboBoxShaftType";
            comboBoxShaftType.Size = new System.Drawing.Size(62, 21);
            comboBoxShaftType.TabIndex = 6;
            // textBoxPipeId
            textBoxPipeId.Location = new System.Drawing.Point(280, 87);
            textBoxPipeId.Name = "textBoxPipeId";
            textBoxPipeId.Size = new System.Drawing.Size(65, 20);
            textBoxPipeId.TabIndex = 7;
            // labelStep
            labelStep.AutoSize = true;
            labelStep.Location = new System.Drawing.Point(25, 188);
            labelStep.Name = "labelStep";
            labelStep.Size = new System.Drawing.Size(29, 13);
            labelStep.TabIndex = 8;
            labelStep.Text = "Step";
            // textBoxStep
            textBoxStep.Location = new System.Drawing.Point(93, 185);
            textBoxStep.Name = "textBoxStep";
            textBoxStep.Size = new System.Drawing.Size(36, 20);
            textBoxStep.TabIndex = 9;
            textBoxStep.Text = "10";
            // buttonOk
            buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOk.Location = new System.Drawing.Point(195, 321);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 10;
            buttonOk.Text = "Ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // buttonCancel
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonCancel.Location = new System.Drawing.Point(280, 321);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 11;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // dataGridView1
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.BackgroundColor = System.Drawing.SystemColors.Control;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(ColumnStreetId, ColumnPipeType, ColumnShaftType, ColumnPipeId);
            dataGridView1.EditMode = DataGridViewEditMode.EditOnEnter;
            dataGridView1.Location = new System.Drawing.Point(23, 31);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.Size = new System.Drawing.Size(332, 23);
            dataGridView1.TabIndex = 17;
            // ColumnStreetId
            ColumnStreetId.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnStreetId.HeaderText = "Street Id";
            ColumnStreetId.Name = "ColumnStreetId";
            // ColumnPipeType
            ColumnPipeType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnPipeType.HeaderText = "Pipe type";
            ColumnPipeType.Name = "ColumnPipeType";
            // ColumnShaftType
            ColumnShaftType.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnShaftType.HeaderText = "Shaft type";
            ColumnShaftType.Name = "ColumnShaftType";
            ColumnShaftType.Resizable = DataGridViewTriState.True;
            ColumnShaftType.SortMode = DataGridViewColumnSortMode.Automatic;
            // ColumnPipeId
            ColumnPipeId.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            ColumnPipeId.HeaderText = "Pipe Id";
            ColumnPipeId.Name = "ColumnPipeId";
            // checkBoxUseStreetId
            checkBoxUseStreetId.AutoSize = true;
            checkBoxUseStreetId.Checked = true;
            checkBoxUseStreetId.CheckState = CheckState.Checked;
            checkBoxUseStreetId.Location = new System.Drawing.Point(23, 116);
            checkBoxUseStreetId.Name = "checkBoxUseStreetId";
            checkBoxUseStreetId.Size = new System.Drawing.Size(45, 17);
            checkBoxUseStreetId.TabIndex = 18;
            checkBoxUseStreetId.Text = "Use";
            checkBoxUseStreetId.UseVisualStyleBackColor = true;
            checkBoxUseStreetId.CheckedChanged += checkBoxUseStreetId_CheckedChanged;
            // checkBoxUsePipeType
            checkBoxUsePipeType.AutoSize = true;
            checkBoxUsePipeType.Checked = true;
            checkBoxUsePipeType.CheckState = CheckState.Checked;
            checkBoxUsePipeType.Location = new System.Drawing.Point(113, 116);
            checkBoxUsePipeType.Name = "checkBoxUsePipeType";
            checkBoxUsePipeType.Size = new System.Drawing.Size(45, 17);
            checkBoxUsePipeType.TabIndex = 19;
            checkBoxUsePipeType.Text = "Use";
            checkBoxUsePipeType.UseVisualStyleBackColor = true;
            checkBoxUsePipeType.CheckedChanged += checkBoxUsePipeType_CheckedChanged;
            // checkBoxUseShaftType
            checkBoxUseShaftType.AutoSize = true;
            checkBoxUseShaftType.Checked = true;
            checkBoxUseShaftType.CheckState = CheckState.Checked;
            checkBoxUseShaftType.Location = new System.Drawing.Point(198, 116);
            checkBoxUseShaftType.Name = "checkBoxUseShaftType";
            checkBoxUseShaftType.Size = new System.Drawing.Size(45, 17);
            checkBoxUseShaftType.TabIndex = 20;
            checkBoxUseShaftType.Text = "Use";
            checkBoxUseShaftType.UseVisualStyleBackColor = true;
            checkBoxUseShaftType.CheckedChanged += checkBoxUseShaftType_CheckedChanged;
            // labelDigitsCount
            labelDigitsCount.AutoSize = true;
            labelDigitsCount.Location = new System.Drawing.Point(25, 217);
            labelDigitsCount.Name = "labelDigitsCount";
            labelDigitsCount.Size = new System.Drawing.Size(50, 13);
            labelDigitsCount.TabIndex = 21;
            labelDigitsCount.Text = "Digits Nr.";
            // comboBoxDigitsCount
            comboBoxDigitsCount.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDigitsCount.FormattingEnabled = true;
            comboBoxDigitsCount.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8" });
            comboBoxDigitsCount.Location = new System.Drawing.Point(93, 214);
            comboBoxDigitsCount.Name = "comboBoxDigitsCount";
            comboBoxDigitsCount.Size = new System.Drawing.Size(36, 21);
            comboBoxDigitsCount.TabIndex = 22;
            // label2
            label2.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(315, 317);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(0, 13);
            label2.TabIndex = 25;
            // labelPreview1
            labelPreview1.AutoSize = true;
            labelPreview1.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            labelPreview1.Location = new System.Drawing.Point(6, 16);
            labelPreview1.Name = "labelPreview1";
            labelPreview1.Size = new System.Drawing.Size(109, 22);
            labelPreview1.TabIndex = 13;
            labelPreview1.Text = "106RME000";
            // labelPreview2
            labelPreview2.AutoSize = true;
            labelPreview2.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            labelPreview2.Location = new System.Drawing.Point(6, 48);
            labelPreview2.Name = "labelPreview2";
            labelPreview2.Size = new System.Drawing.Size(109, 22);
            labelPreview2.TabIndex = 15;
            labelPreview2.Text = "106RME000";
            // labelPreview3
            labelPreview3.AutoSize = true;
            labelPreview3.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            labelPreview3.Location = new System.Drawing.Point(6, 80);
            labelPreview3.Name = "labelPreview3";
            labelPreview3.Size = new System.Drawing.Size(109, 22);
            labelPreview3.TabIndex = 16;
            labelPreview3.Text = "106RME000";
            // checkBoxAdd0Before
            checkBoxAdd0Before.AutoSize = true;
            checkBoxAdd0Before.Checked = true;
            checkBoxAdd0Before.CheckState = CheckState.Checked;
            checkBoxAdd0Before.Location = new System.Drawing.Point(28, 261);
            checkBoxAdd0Before.Name = "checkBoxAdd0Before";
            checkBoxAdd0Before.Size = new System.Drawing.Size(82, 17);
            checkBoxAdd0Before.TabIndex = 26;
            checkBoxAdd0Before.Text = "Add prefix 0";
            checkBoxAdd0Before.UseVisualStyleBackColor = true;
            // groupBox1
            groupBox1.AutoSize = true;
            groupBox1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            groupBox1.Controls.Add(labelPreview1);
            groupBox1.Controls.Add(labelPreview2);
            groupBox1.Controls.Add(labelPreview3);
            groupBox1.Location = new System.Drawing.Point(195, 166);
            groupBox1.MinimumSize = new System.Drawing.Size(65, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Padding = new Padding(3, 3, 10, 3);
            groupBox1.Size = new System.Drawing.Size(128, 118);
            groupBox1.TabIndex = 27;
            groupBox1.TabStop = false;
            groupBox1.Text = "Preview";
            // labelCharacterCount
            labelCharacterCount.AutoSize = true;
            labelCharacterCount.Location = new System.Drawing.Point(25, 326);
            labelCharacterCount.Name = "labelCharacterCount";
            labelCharacterCount.Size = new System.Drawing.Size(35, 13);
            labelCharacterCount.TabIndex = 28;
            labelCharacterCount.Text = "label1";
            // NameManagerView
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Control;
            ClientSize = new System.Drawing.Size(378, 356);
            Controls.Add(labelCharacterCount);
            Controls.Add(groupBox1);
            Controls.Add(checkBoxAdd0Before);
            Controls.Add(label2);
            Controls.Add(comboBoxDigitsCount);
            Controls.Add(labelDigitsCount);
            Controls.Add(checkBoxUseShaftType);
            Controls.Add(checkBoxUsePipeType);
            Controls.Add(checkBoxUseStreetId);
            Controls.Add(dataGridView1);
            Controls.Add(buttonCancel);
            Controls.Add(buttonOk);
            Controls.Add(textBoxStep);
            Controls.Add(labelStep);
            Controls.Add(textBoxPipeId);
            Controls.Add(comboBoxShaftType);
            Controls.Add(comboBoxPipeType);
            Controls.Add(textBoxStreetId);
            Controls.Add(labelPipeId);
            Controls.Add(labelShaftType);
            Controls.Add(labelPipeType);
            Controls.Add(labelStreetId);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NameManagerView";
            Padding = new Padding(0, 0, 23, 0);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Name manager";
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
        private Label labelStreetId;
        private Label labelPipeType;
        private Label labelShaftType;
        private Label labelPipeId;
        private TextBox textBoxStreetId;
        private ComboBox comboBoxPipeType;
        private ComboBox comboBoxShaftType;
        private TextBox textBoxPipeId;
        private Label labelStep;
        private TextBox textBoxStep;
        private Button buttonOk;
        private Button buttonCancel;
        private DataGridView dataGridView1;
        private DataGridViewTextBoxColumn ColumnStreetId;
        private DataGridViewComboBoxColumn ColumnPipeType;
        private DataGridViewComboBoxColumn ColumnShaftType;
        private DataGridViewTextBoxColumn ColumnPipeId;
        private CheckBox checkBoxUseStreetId;
        private CheckBox checkBoxUsePipeType;
        private CheckBox checkBoxUseShaftType;
        private Label labelDigitsCount;
        private ComboBox comboBoxDigitsCount;
        private Label label2;
        private Label labelPreview1;
        private Label labelPreview2;
        private Label labelPreview3;
        private CheckBox checkBoxAdd0Before;
        private GroupBox groupBox1;

        /// <summary>
        /// An explicit interface member that forwards to Form.Close, so callers holding only
        /// INameManagerView can close the dialog.
        /// </summary>
        void INameManagerView.Close() => Close();

        /// <summary>
        /// Write-only setters let the listener color the first preview and the counter without
        /// reaching the labels.
        /// </summary>
        public System.Drawing.Color Preview1Color { set { labelPreview1.ForeColor = value; } }
        public System.Drawing.Color CharacterCounterColor { set { labelCharacterCount.ForeColor = value; } }
        public string CharacterCounterText { set { labelCharacterCount.Text = value; } }

        private Label labelCharacterCount;
    }
}
