using System;
using System.Drawing;
using System.Windows.Forms;
using Profiler.Controllers;
using Profiler.Language;
using Profiler.Settings;

namespace Profiler.Forms
{
    /// <summary>
    /// Dialog for cut and fill: the four construction files (fill-fill, fill-cut, cut-fill,
    /// cut-cut) and the conditions of the left and right side that choose between them.
    /// </summary>
    public partial class CutAndFillForm : Form
    {
        /// <summary> The open dialog; the controller fills and reads its fields. </summary>
        internal static CutAndFillForm Instance { get; private set; }

        private readonly ControllerCutAndFill controller;

        internal TextBox textBoxFF;
        internal TextBox textBoxFC;
        internal TextBox textBoxCF;
        internal TextBox textBoxCC;
        internal ListBox listBoxLeftCondition;
        internal ListBox listBoxRightCondition;
        internal DataGridView dataGridViewRecentConstructions;
        internal Button buttonApply;
        internal Button buttonCancel;
        private Label labelMessage;

        internal string[] Result { get; private set; }

        private CutAndFillForm(ControllerCutAndFill controller)
        {
            this.controller = controller;
            // The instance is published before the controls exist and stays set after the dialog
            // closes.
            Instance = this;
            InitializeComponent();
        }

        internal TextBox TextBoxFF { get { return textBoxFF; } }
        internal TextBox TextBoxFC { get { return textBoxFC; } }
        internal TextBox TextBoxCF { get { return textBoxCF; } }
        internal TextBox TextBoxCC { get { return textBoxCC; } }
        internal ListBox ListBoxLeftCondition { get { return listBoxLeftCondition; } }
        internal ListBox ListBoxRightCondition { get { return listBoxRightCondition; } }
        internal DataGridView DataGridViewRecentConstructions { get { return dataGridViewRecentConstructions; } }

        /// <summary>
        /// The four file names and two free places for the conditions, or null when cancelled.
        /// </summary>
        public static string[] GetCutAndFill(ControllerCutAndFill controller)
        {
            // The form stays the open instance after it closes: the controller reads the chosen
            // conditions from it then.
            CutAndFillForm form = new CutAndFillForm(controller);
            // Filled after the controls are built and before the dialog shows.
            controller.PopulateData();
            return form.ShowDialog() == DialogResult.OK ? form.Result : null;
        }

        private TextBox FileRow(string label, string toButton, int y)
        {
            Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), Size = new Size(90, 20) });
            TextBox box = new TextBox { Location = new Point(100, y), Width = 330 };
            Button browse = new Button { Text = CutAndFillFormText.BTBrowse, Location = new Point(435, y - 1), Width = 70 };
            browse.Click += (s, e) =>
            {
                // Only .cns files are offered, starting in the default construction folder.
                OpenFileDialog dialog = new OpenFileDialog { Filter = "Construction files (*.cns)|*.cns", InitialDirectory = AppSettings.DefaultConstructionFolder };
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            };
            Button recent = new Button { Text = toButton, Location = new Point(510, y - 1), Width = 110 };
            recent.Click += (s, e) =>
            {
                // Nothing happens unless a recent construction row is selected. The controller is
                // handed the box this row belongs to.
                if (dataGridViewRecentConstructions.CurrentRow != null)
                {
                    controller.UseRecentConstruction(box);
                }
            };
            Controls.AddRange(new Control[] { box, browse, recent });
            return box;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Text = CutAndFillFormText.FormName;
            textBoxFF = FileRow(CutAndFillFormText.LBFillFill, CutAndFillFormText.BTToFillFill, 10);
            textBoxFC = FileRow(CutAndFillFormText.LBFillCut, CutAndFillFormText.BTToFillCut, 37);
            textBoxCF = FileRow(CutAndFillFormText.LBCutFill, CutAndFillFormText.BTToCutFill, 64);
            textBoxCC = FileRow(CutAndFillFormText.LBCutCut, CutAndFillFormText.BTToCutCut, 91);
            Controls.Add(new Label { Text = CutAndFillFormText.LBLeftCondition, Location = new Point(10, 125), AutoSize = true });
            Controls.Add(new Label { Text = CutAndFillFormText.LBRightCondition, Location = new Point(220, 125), AutoSize = true });
            listBoxLeftCondition = new ListBox { Bounds = new Rectangle(10, 145, 200, 90) };
            listBoxRightCondition = new ListBox { Bounds = new Rectangle(220, 145, 200, 90) };
            Controls.Add(listBoxLeftCondition);
            Controls.Add(listBoxRightCondition);
            Controls.Add(new Label { Text = CutAndFillFormText.LBRecentConstruction, Location = new Point(10, 243), AutoSize = true });
            dataGridViewRecentConstructions = new DataGridView
            {
                Bounds = new Rectangle(10, 263, 530, 110),
                AllowUserToAddRows = false,
                ReadOnly = true,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false
            };
            dataGridViewRecentConstructions.Columns.Add("folder", CutAndFillFormText.DGVFolder);
            dataGridViewRecentConstructions.Columns.Add("file", CutAndFillFormText.DGVFile);
            dataGridViewRecentConstructions.Columns[0].Width = 60;
            dataGridViewRecentConstructions.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Controls.Add(dataGridViewRecentConstructions);
            Button open = new Button { Text = CutAndFillFormText.BTOpen, Location = new Point(545, 263), Width = 75 };
            open.Click += (s, e) =>
            {
                if (dataGridViewRecentConstructions.CurrentRow != null)
                {
                    controller.OpenFolder();
                }
            };
            Controls.Add(open);
            labelMessage = new Label { ForeColor = Color.Red, Bounds = new Rectangle(10, 385, 350, 20) };
            buttonApply = new Button { Text = CutAndFillFormText.BTApply, Location = new Point(455, 382), Width = 80 };
            buttonCancel = new Button { Text = CutAndFillFormText.BTCancel, Location = new Point(540, 382), Width = 80, DialogResult = DialogResult.Cancel };
            buttonApply.Click += buttonApply_Click;
            Controls.AddRange(new Control[] { labelMessage, buttonApply, buttonCancel });
            AcceptButton = buttonApply;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(630, 415);
            ResumeLayout(false);
        }

        internal void buttonApply_Click(object sender, EventArgs e)
        {
            // The order fill-fill, fill-cut, cut-fill, cut-cut is kept in Result.
            string[] files = { textBoxFF.Text.Trim(), textBoxFC.Text.Trim(), textBoxCF.Text.Trim(), textBoxCC.Text.Trim() };
            if (!controller.ValidateData(files[0], files[1], files[2], files[3]))
            {
                labelMessage.Text = "Check the input.";
                return;
            }
            // The two empty entries give the six places the caller expects.
            Result = new[] { files[0], files[1], files[2], files[3], "", "" };
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
