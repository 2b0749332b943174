/*
 * Shows a topmost modal dialog where the user picks either one item from a single list or one item
 * from each of two lists. Each static entry point clears its result field, sets the shared mode
 * flag, builds the form with the matching constructor and blocks in ShowDialog. It then returns
 * whatever the OK or Cancel handler left in that static field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Profiler.Forms
{
    public class SimpleItemsSelection : Form
    {
        /// <summary>
        /// Sentinel placed at index 0 of both lists in two-list mode; choosing it gives an empty
        /// string for that side.
        /// </summary>
        private static string none = Language.SimpleItemSelectionForm.None;
        /// <summary>
        /// Two-list result, left then right; stays null unless OK succeeds.
        /// </summary>
        private static string[] result2;
        private static string result1;
        /// <summary>
        /// Read by the OK handler to decide whether one or both lists must have a selection.
        /// </summary>
        private static bool singleSelect;

        private IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private ListBox listBox1;
        private ListBox listBox2;
        private Label labelSelectLeft;
        private Label labelSelectRight;

        public static string[] SelectLeftAndRight(List<string> lefts, List<string> rights)
        {
            // Inserts into the caller's own lists, so each comes back one element longer with the
            // sentinel first.
            lefts.Insert(0, none);
            rights.Insert(0, none);
            singleSelect = false;
            result2 = null;
            SimpleItemsSelection panel = new SimpleItemsSelection(lefts, rights);
            panel.ShowDialog();
            // Example: left "A" and right sentinel return {"A", ""}; cancelling returns null.
            return result2;
        }

        public static string SelectItem(List<string> items)
        {
            singleSelect = true;
            result1 = null;
            SimpleItemsSelection panel = new SimpleItemsSelection(items);
            panel.ShowDialog();
            return result1;
        }
        /// <summary>
        /// Single-list mode hides the right label and list and adds no sentinel.
        /// </summary>
        private SimpleItemsSelection(List<string> items)
        {
            InitializeComponent();
            labelSelectLeft.Text = Language.SimpleItemSelectionForm.Select;
            labelSelectRight.Visible = false;
            listBox2.Visible = false;
            listBox1.DataSource = items;
            buttonOk.Text = Language.SimpleItemSelectionForm.Ok;
            buttonCancel.Text = Language.SimpleItemSelectionForm.Cancel;
        }
        private SimpleItemsSelection(List<string> left, List<string> right)
        {
            InitializeComponent();
            labelSelectLeft.Text = Language.SimpleItemSelectionForm.SelectLeft;
            labelSelectRight.Text = Language.SimpleItemSelectionForm.SelectRight;
            listBox1.DataSource = left;
            listBox2.DataSource = right;
            buttonOk.Text = Language.SimpleItemSelectionForm.Ok;
            buttonCancel.Text = Language.SimpleItemSelectionForm.Cancel;
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            bool selected1 = false;
            // SelectedIndex is -1 when no row is chosen.
            if(listBox1.SelectedIndex > -1)
            {
                selected1 = true;
            }
            if(singleSelect)
            {
                if(!selected1)
                {
                    MessageBox.Show("Item not selected!");
                    return;
                }
                result1 = (string)listBox1.SelectedItem;
            }
            else
            {
                bool selected2 = false;
                if(listBox2.SelectedIndex > -1)
                {
                    selected2 = true;
                }

                if (!selected1 || !selected2)
                {
                    // Names each side still unselected and keeps the dialog open.
                    MessageBox.Show((selected1 ? " " : "Left item not selected! ") + (selected2 ? "" : "Right item not selected!"));
                    return;
                }
                result2 = new string[] { (string)listBox1.SelectedItem, (string)listBox2.SelectedItem };
                // String == compares by value, so a chosen sentinel row becomes "".
                if (result2[0] == none)
                {
                    result2[0] = "";
                }
                if (result2[1] == none)
                {
                    result2[1] = "";
                }
            }
            // No DialogResult is set; callers learn the outcome only from the static result
            // fields.
            this.Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Clearing both fields makes either entry point return null after Cancel.
            result1 = null;
            result2 = null;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires Click handlers for OK and Cancel and a selection handler on the first list;
        /// ControlBox is off, so the buttons are the only way to close.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.listBox1 = new ListBox();
            this.listBox2 = new ListBox();
            this.labelSelectLeft = new Label();
            this.labelSelectRight = new Label();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonOk.Location = new Point(121, 231);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonCancel.Location = new Point(202, 231);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // listBox1
            // 
            this.listBox1.BackColor = Color.WhiteSmoke;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new Point(12, 34);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(120, 173);
            this.listBox1.TabIndex = 3;
            this.listBox1.SelectedIndexChanged += new EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // listBox2
            // 
            this.listBox2.BackColor = Color.WhiteSmoke;
            this.listBox2.FormattingEnabled = true;
            this.listBox2.Location = new Point(152, 34);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new Size(120, 173);
            this.listBox2.TabIndex = 4;
            // 
            // labelSelectLeft
            // 
            this.labelSelectLeft.AutoSize = true;
            this.labelSelectLeft.Location = new Point(12, 9);
            this.labelSelectLeft.Name = "labelSelectLeft";
            this.labelSelectLeft.Size = new Size(35, 13);
            this.labelSelectLeft.TabIndex = 5;
            this.labelSelectLeft.Text = "label1";
            // 
            // labelSelectRight
            // 
            this.labelSelectRight.AutoSize = true;
            this.labelSelectRight.Location = new Point(149, 9);
            this.labelSelectRight.Name = "labelSelectRight";
            this.labelSelectRight.Size = new Size(35, 13);
            this.labelSelectRight.TabIndex = 6;
            this.labelSelectRight.Text = "label2";
            // 
            // SimpleItemsSelection
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ControlLightLight;
            this.ClientSize = new Size(284, 262);
            this.ControlBox = false;
            this.Controls.Add(this.labelSelectRight);
            this.Controls.Add(this.labelSelectLeft);
            this.Controls.Add(this.listBox2);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleItemsSelection";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
