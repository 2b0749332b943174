using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace C123GUI
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class dlgMultiAdd : System.Windows.Forms.Form
    {
        // Das Formular überschreibt den Löschvorgang, um die Komponentenliste zu bereinigen.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Wird vom Windows Form-Designer benötigt.
        private System.ComponentModel.IContainer components;

        // Hinweis: Die folgende Prozedur ist für den Windows Form-Designer erforderlich.
        // Das Bearbeiten ist mit dem Windows Form-Designer möglich.  
        // Das Bearbeiten mit dem Code-Editor ist nicht möglich.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            LabelName = new Label();
            TextBoxName = new TextBox();
            TextBoxLevelline = new TextBox();
            LabelLevelline = new Label();
            ListBoxProfiles = new ListBox();
            Label1 = new Label();
            ButtonCancel = new Button();
            ButtonOk = new Button();
            LabelCurrentQS = new Label();
            Label2 = new Label();
            TextBoxAxis = new TextBox();
            SuspendLayout();
            // 
            // LabelName
            // 
            LabelName.AutoSize = true;
            LabelName.Location = new System.Drawing.Point(29, 58);
            LabelName.Name = "LabelName";
            LabelName.Size = new System.Drawing.Size(69, 13);
            LabelName.TabIndex = 0;
            LabelName.Text = "Bezeichnung";
            // 
            // TextBoxName
            // 
            TextBoxName.Location = new System.Drawing.Point(179, 55);
            TextBoxName.Name = "TextBoxName";
            TextBoxName.Size = new System.Drawing.Size(140, 20);
            TextBoxName.TabIndex = 1;
            // 
            // TextBoxLevelline
            // 
            TextBoxLevelline.Location = new System.Drawing.Point(179, 82);
            TextBoxLevelline.Name = "TextBoxLevelline";
            TextBoxLevelline.Size = new System.Drawing.Size(82, 20);
            TextBoxLevelline.TabIndex = 3;
            // 
            // LabelLevelline
            // 
            LabelLevelline.AutoSize = true;
            LabelLevelline.Location = new System.Drawing.Point(29, 85);
            LabelLevelline.Name = "LabelLevelline";
            LabelLevelline.Size = new System.Drawing.Size(82, 13);
            LabelLevelline.TabIndex = 2;
            LabelLevelline.Text = "Kennzahl (REB)";
            // 
            // ListBoxProfiles
            // 
            ListBoxProfiles.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            ListBoxProfiles.FormattingEnabled = true;
            ListBoxProfiles.Location = new System.Drawing.Point(179, 121);
            ListBoxProfiles.Name = "ListBoxProfiles";
            ListBoxProfiles.SelectionMode = SelectionMode.MultiExtended;
            ListBoxProfiles.Size = new System.Drawing.Size(70, 251);
            ListBoxProfiles.TabIndex = 4;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new System.Drawing.Point(29, 121);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(124, 13);
            Label1.TabIndex = 5;
            Label1.Text = "Querschnitte auswählen:";
            // 
            // ButtonCancel
            // 
            ButtonCancel.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            ButtonCancel.Location = new System.Drawing.Point(174, 441);
            ButtonCancel.Name = "ButtonCancel";
            ButtonCancel.Size = new System.Drawing.Size(75, 23);
            ButtonCancel.TabIndex = 6;
            ButtonCancel.Text = "Abbrechen";
            ButtonCancel.UseVisualStyleBackColor = true;
            // 
            // ButtonOk
            // 
            ButtonOk.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            ButtonOk.Location = new System.Drawing.Point(174, 412);
            ButtonOk.Name = "ButtonOk";
            ButtonOk.Size = new System.Drawing.Size(75, 23);
            ButtonOk.TabIndex = 7;
            ButtonOk.Text = "Ok";
            ButtonOk.UseVisualStyleBackColor = true;
            // 
            // LabelCurrentQS
            // 
            LabelCurrentQS.AutoSize = true;
            LabelCurrentQS.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.5f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            LabelCurrentQS.ForeColor = System.Drawing.Color.Brown;
            LabelCurrentQS.Location = new System.Drawing.Point(28, 402);
            LabelCurrentQS.Name = "LabelCurrentQS";
            LabelCurrentQS.Size = new System.Drawing.Size(42, 20);
            LabelCurrentQS.TabIndex = 8;
            LabelCurrentQS.Text = "label";
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new System.Drawing.Point(29, 30);
            Label2.Name = "Label2";
            Label2.Size = new System.Drawing.Size(37, 13);
            Label2.TabIndex = 9;
            Label2.Text = "Achse";
            // 
            // TextBoxAxis
            // 
            TextBoxAxis.Location = new System.Drawing.Point(179, 27);
            TextBoxAxis.Name = "TextBoxAxis";
            TextBoxAxis.ReadOnly = true;
            TextBoxAxis.Size = new System.Drawing.Size(101, 20);
            TextBoxAxis.TabIndex = 10;
            // 
            // dlgMultiAdd
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(331, 476);
            ControlBox = false;
            Controls.Add(TextBoxAxis);
            Controls.Add(Label2);
            Controls.Add(LabelCurrentQS);
            Controls.Add(ButtonOk);
            Controls.Add(ButtonCancel);
            Controls.Add(Label1);
            Controls.Add(ListBoxProfiles);
            Controls.Add(TextBoxLevelline);
            Controls.Add(LabelLevelline);
            Controls.Add(TextBoxName);
            Controls.Add(LabelName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(347, 2000);
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(347, 475);
            Name = "dlgMultiAdd";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Geländelinien";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }

        private Label _LabelName;

        internal virtual Label LabelName
        {
            get
            {
                return _LabelName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _LabelName = value;
            }
        }

        private TextBox _TextBoxName;

        internal virtual TextBox TextBoxName
        {
            get
            {
                return _TextBoxName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TextBoxName = value;
            }
        }

        private TextBox _TextBoxLevelline;

        internal virtual TextBox TextBoxLevelline
        {
            get
            {
                return _TextBoxLevelline;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TextBoxLevelline = value;
            }
        }

        private Label _LabelLevelline;

        internal virtual Label LabelLevelline
        {
            get
            {
                return _LabelLevelline;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _LabelLevelline = value;
            }
        }

        private ListBox _ListBoxProfiles;

        internal virtual ListBox ListBoxProfiles
        {
            get
            {
                return _ListBoxProfiles;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ListBoxProfiles = value;
            }
        }

        private Label _Label1;

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        private Button _ButtonCancel;

        internal virtual Button ButtonCancel
        {
            get
            {
                return _ButtonCancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__ButtonCancel_Click = _ButtonCancel;
                if (withEventsField__ButtonCancel_Click != null)
                {
                    withEventsField__ButtonCancel_Click.Click -= ButtonCancel_Click;
                }

                _ButtonCancel = value;
                if (_ButtonCancel != null)
                {
                    _ButtonCancel.Click += ButtonCancel_Click;
                }
            }
        }

        private Button _ButtonOk;

        internal virtual Button ButtonOk
        {
            get
            {
                return _ButtonOk;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__ButtonOk_Click = _ButtonOk;
                if (withEventsField__ButtonOk_Click != null)
                {
                    withEventsField__ButtonOk_Click.Click -= ButtonOk_Click;
                }

                _ButtonOk = value;
                if (_ButtonOk != null)
                {
                    _ButtonOk.Click += ButtonOk_Click;
                }
            }
        }

        private Label _LabelCurrentQS;

        internal virtual Label LabelCurrentQS
        {
            get
            {
                return _LabelCurrentQS;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _LabelCurrentQS = value;
            }
        }

        private Label _Label2;

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        private TextBox _TextBoxAxis;

        internal virtual TextBox TextBoxAxis
        {
            get
            {
                return _TextBoxAxis;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _TextBoxAxis = value;
            }
        }
    }
}
