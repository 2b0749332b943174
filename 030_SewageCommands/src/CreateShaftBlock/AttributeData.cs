/*
 * Dialog for editing the prefix, suffix and decimal count of each attribute in a
 * ShaftBlockSettings, writing changes straight into the ShaftBlockAttributeSettings objects taken
 * from settings.Attributes. Initialize must run before the form is shown, because it binds the
 * list box and hooks the selection, closing and load handlers. The controls show one attribute at
 * a time, remembered in lastAttribute. On a selection change that attribute is saved from the
 * controls before the new one is loaded, and on closing the current selection is saved. The nested
 * DecimalsSource converts between the combo box's format strings and decimal counts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace SewageCommands.CreateShaftBlock
{
    /// <summary>
    /// this class enables data exchange between the attributes from BlockTableRecord and the attributes saved in ShaftBlockSettings
    /// </summary>
    /// <remarks>the ordinary BlockReference attribute data is not sufficient for inserting correctly an shaft block.
    /// this class solves this problem by treating with additional informations like prefix/suffix and decimal count of each attribute</remarks>
    public class AttributeData : Form
    {
        private ShaftBlockSettings settings;
        /// <summary>
        /// Attributes with these names get no decimal setting: the combo box is emptied and
        /// disabled for them, and Reset leaves their DecimalCount unchanged. The name match is
        /// case-sensitive.
        /// </summary>
        private static HashSet<string> nonDecimalAttributes = new HashSet<string>() { "BEZEICHNUNG", "NAME" };
        private DecimalsSource decimalMgr = new DecimalsSource();

        private IContainer components = null;
        private ListBox listBoxAttributes;
        private Label labelBlockNameStatic;
        private Label labelBlockName;
        private Label labelPrefix;
        private Label label3;
        private TextBox textBoxPrefix;
        private TextBox textBoxSuffix;
        private Label labelSuffix;
        private Label labelDecimals;
        private ComboBox comboBoxDecimals;
        private Button buttonOk;
        private Button buttonResetAll;


        public AttributeData()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it overwrites the designer texts, and the
            // controls exist only after that call.
            setLanguage();
        }

        private void setLanguage()
        {
            Text = "Attribute Parameter";
            labelPrefix.Text = "Präfix";
            labelSuffix.Text = "Suffix";
            labelDecimals.Text = "Dezimal";
            buttonResetAll.Text = "Reset";
            buttonOk.Text = "OK";
            labelBlockNameStatic.Text = "Block-Name:";
        }

        public void Initialize(ShaftBlockSettings settings)
        {
            this.settings = settings;
            labelBlockName.Text = settings.BlockName;

            listBoxAttributes.DisplayMember = "Name";
            // With an empty ValueMember, SelectedValue returns the bound item itself, which
            // SaveAttribute and ReloadCurrentAttribute cast to ShaftBlockAttributeSettings.
            listBoxAttributes.ValueMember = string.Empty;
            listBoxAttributes.DataSource = settings.Attributes.Values.ToList();
            // The handler is attached after DataSource is set, so the initial binding saves
            // nothing; the first attribute is loaded by the Load handler instead.
            listBoxAttributes.SelectedIndexChanged += ListBoxAttributes_SelectedIndexChanged;
            // A selection change saves only the attribute being left, so the one still shown when
            // the dialog closes is saved here.
            this.FormClosing += (_, __) => SaveAttribute(null);
            Load += AttributeData_Load;
        }

        private void AttributeData_Load(object sender, EventArgs e)
        {
            ReloadCurrentAttribute();
            comboBoxDecimals.Items.AddRange(decimalMgr.GetAllDecimals());
        }

        /// <summary>
        /// The attribute whose values the controls currently show; ReloadCurrentAttribute sets it,
        /// possibly to null.
        /// </summary>
        ShaftBlockAttributeSettings lastAttribute = null;
        private void SaveAttribute(ShaftBlockAttributeSettings attribute = null)
        {
            var att = attribute ?? listBoxAttributes.SelectedValue as ShaftBlockAttributeSettings;
            if (att == null) return;
            // only sets the attribute data
            att.Prefix = textBoxPrefix.Text;
            att.Suffix = textBoxSuffix.Text;
            // For non-decimal attributes, and after Reset, the combo box has no selection, so
            // DecimalCount keeps its stored value.
            if (comboBoxDecimals.SelectedItem != null)
                att.DecimalCount = decimalMgr.GetDecimalsPlaces((string)comboBoxDecimals.SelectedItem);
        }

        private void ListBoxAttributes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // on user index change, save only the last attribute
            if (lastAttribute != null)
            {
                SaveAttribute(lastAttribute);
            }
            ReloadCurrentAttribute();
        }

        private void ReloadCurrentAttribute()
        {
            var att = listBoxAttributes.SelectedValue as ShaftBlockAttributeSettings;
            lastAttribute = att;
            if (att == null) return;

            textBoxPrefix.Text = att.Prefix;
            textBoxSuffix.Text = att.Suffix;
            if (nonDecimalAttributes.Contains(att.Name))
            {
                comboBoxDecimals.Enabled = false;
                comboBoxDecimals.Items.Clear();
                comboBoxDecimals.SelectedItem = null;
            }
            else
            {
                comboBoxDecimals.Enabled = true;
                comboBoxDecimals.Items.Clear();
                comboBoxDecimals.Items.AddRange(decimalMgr.GetAllDecimals());
                // GetFormat clamps the count into the list: 2 gives "0.00", 9 gives "0.0000" and
                // -1 gives "-".
                comboBoxDecimals.SelectedItem = decimalMgr.GetFormat(att.DecimalCount);
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void buttonResetAll_Click(object sender, EventArgs e)
        {
            textBoxPrefix.Text = "";
            textBoxSuffix.Text = "";
            // With no selection, a later save does not overwrite the DecimalCount of 1 set below,
            // which corresponds to "0.0".
            comboBoxDecimals.SelectedItem = null;

            foreach (var att in settings.Attributes.Values)
            {
                att.Prefix = "";
                att.Suffix = "";
                if (!nonDecimalAttributes.Contains(att.Name))
                    att.DecimalCount = 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttributeData));
            this.listBoxAttributes = new ListBox();
            this.labelBlockNameStatic = new Label();
            this.labelBlockName = new Label();
            this.labelPrefix = new Label();
            this.label3 = new Label();
            this.textBoxPrefix = new TextBox();
            this.textBoxSuffix = new TextBox();
            this.labelSuffix = new Label();
            this.labelDecimals = new Label();
            this.comboBoxDecimals = new ComboBox();
            this.buttonOk = new Button();
            this.buttonResetAll = new Button();
            this.SuspendLayout();
            // 
            // listBoxAttributes
            // 
            this.listBoxAttributes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.listBoxAttributes.FormattingEnabled = true;
            this.listBoxAttributes.Location = new Point(24, 77);
            this.listBoxAttributes.Name = "listBoxAttributes";
            this.listBoxAttributes.Size = new Size(120, 134);
            this.listBoxAttributes.TabIndex = 0;
            // 
            // labelBlockNameStatic
            // 
            this.labelBlockNameStatic.AutoSize = true;
            this.labelBlockNameStatic.Location = new Point(21, 19);
            this.labelBlockNameStatic.Name = "labelBlockNameStatic";
            this.labelBlockNameStatic.Size = new Size(69, 13);
            this.labelBlockNameStatic.TabIndex = 1;
            this.labelBlockNameStatic.Text = "Block name: ";
            // 
            // labelBlockName
            // 
            this.labelBlockName.AutoSize = true;
            this.labelBlockName.Location = new Point(87, 19);
            this.labelBlockName.Name = "labelBlockName";
            this.labelBlockName.Size = new Size(84, 13);
            this.labelBlockName.TabIndex = 2;
            this.labelBlockName.Text = "labelBlockName";
            // 
            // labelPrefix
            // 
            this.labelPrefix.Location = new Point(164, 77);
            this.labelPrefix.Name = "labelPrefix";
            this.labelPrefix.Size = new Size(59, 20);
            this.labelPrefix.TabIndex = 3;
            this.labelPrefix.Text = "Prefix";
            this.labelPrefix.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(21, 60);
            this.label3.Name = "label3";
            this.label3.Size = new Size(46, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Attribute";
            // 
            // textBoxPrefix
            // 
            this.textBoxPrefix.Location = new Point(229, 77);
            this.textBoxPrefix.Name = "textBoxPrefix";
            this.textBoxPrefix.Size = new Size(100, 20);
            this.textBoxPrefix.TabIndex = 5;
            // 
            // textBoxSuffix
            // 
            this.textBoxSuffix.Location = new Point(229, 112);
            this.textBoxSuffix.Name = "textBoxSuffix";
            this.textBoxSuffix.Size = new Size(100, 20);
            this.textBoxSuffix.TabIndex = 6;
            // 
            // labelSuffix
            // 
            this.labelSuffix.Location = new Point(167, 115);
            this.labelSuffix.Name = "labelSuffix";
            this.labelSuffix.RightToLeft = RightToLeft.No;
            this.labelSuffix.Size = new Size(56, 13);
            this.labelSuffix.TabIndex = 7;
            this.labelSuffix.Text = "Suffix";
            this.labelSuffix.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelDecimals
            // 
            this.labelDecimals.Location = new Point(167, 149);
            this.labelDecimals.Name = "labelDecimals";
            this.labelDecimals.RightToLeft = RightToLeft.No;
            this.labelDecimals.Size = new Size(56, 13);
            this.labelDecimals.TabIndex = 8;
            this.labelDecimals.Text = "Decimals";
            this.labelDecimals.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboBoxDecimals
            // 
            this.comboBoxDecimals.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxDecimals.FormattingEnabled = true;
            this.comboBoxDecimals.Location = new Point(229, 146);
            this.comboBoxDecimals.Name = "comboBoxDecimals";
            this.comboBoxDecimals.Size = new Size(54, 21);
            this.comboBoxDecimals.TabIndex = 9;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(254, 226);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 11;
            this.buttonOk.Text = "Ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            // 
            // buttonResetAll
            // 
            this.buttonResetAll.Location = new Point(254, 37);
            this.buttonResetAll.Name = "buttonResetAll";
            this.buttonResetAll.Size = new Size(75, 23);
            this.buttonResetAll.TabIndex = 12;
            this.buttonResetAll.Text = "Reset all";
            this.buttonResetAll.UseVisualStyleBackColor = true;
            this.buttonResetAll.Click += new EventHandler(this.buttonResetAll_Click);
            // 
            // AttributeData
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(353, 261);
            this.Controls.Add(this.buttonResetAll);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.comboBoxDecimals);
            this.Controls.Add(this.labelDecimals);
            this.Controls.Add(this.labelSuffix);
            this.Controls.Add(this.textBoxSuffix);
            this.Controls.Add(this.textBoxPrefix);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.labelPrefix);
            this.Controls.Add(this.labelBlockName);
            this.Controls.Add(this.labelBlockNameStatic);
            this.Controls.Add(this.listBoxAttributes);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MaximumSize = new Size(369, 1000);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(369, 39);
            this.Name = "AttributeData";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "AttributeData";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        class DecimalsSource
        {
            /// <summary>
            /// Each entry's index equals its number of decimal places, with "-" standing for zero.
            /// </summary>
            private string[] decimals = new string[] { "-", "0.0", "0.00", "0.000", "0.0000" };

            public string[] GetAllDecimals() => decimals;

            public string GetFormat(int decimalCount)
            {
                int i = decimalCount;
                if (i >= decimals.Length) i = decimals.Length - 1;
                else if (i < 0) i = 0;
                return decimals[i];
            }

            /// <summary>
            /// "-" gives 0. Any other listed format gives its length minus the leading "0.", so
            /// "0.000" (length 5) gives 3. An unlisted string gives 0.
            /// </summary>
            public int GetDecimalsPlaces(string format)
            {
                string match = null;
                int count = 0;
                if (format == decimals[0])
                {
                    count = 0;
                }
                else
                {
                    foreach (var c in decimals)
                    {
                        if (c == format)
                        {
                            match = c;
                            count = c.Length - 2;
                            break;
                        }
                    }
                }
                return count;
            }
        }
    }
}
