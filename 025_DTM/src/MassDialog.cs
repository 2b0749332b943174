/*
 * Modal WinForms dialog that lets the user pick a second DTM besides the main one, or choose the
 * main DTM alone, and say whether a report file is wanted. The constructor fills a combo box with
 * every DTM that DtmManager reports except the main one. When only one DTM exists, it locks the
 * dialog into single mode instead. Selection and checkbox events keep SelectedDtm, the vertex
 * count and the label in step with the combo box. The caller reads the public fields once the form
 * closes: Operation is 1 after OK and 0 after Cancel.
 */
using Autodesk.AutoCAD.ApplicationServices;
using DTM.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;

namespace DTM
{
    public class MassDialog : Form
    {
        #region Fields

        /// <summary>
        /// Snapshot of the DTM infos with the main DTM's entry removed; combo box indexes map one
        /// to one onto it.
        /// </summary>
        private List<DtmObjectInfo> dtmInfoList = null;
        /// <summary>
        /// Vertex count of SelectedDtm; in two-DTM mode OK refuses to close while this is zero.
        /// </summary>
        private int selectedDtmNumOfVertices = 0;
        private string _mainDtmName;
        #endregion Fields

        #region Constructors

        public MassDialog(string mainDtm)
        {
            this.InitializeComponent();
            _mainDtmName = mainDtm;
            // InitSelectedDtm must run before RefreshDtmList, because the refresh labels the entry
            // that matches SelectedDtm. With one DTM or none, setting Checked raises singleDtmCB's
            // CheckedChanged handler, which puts the main name into the combo box and disables it.
            if (DtmManager.Instance.GetDtmListInfo().Count > 1)
            {
                this.InitSelectedDtm(mainDtm);
                this.RefreshDtmList(mainDtm);
            }
            else
            {
                singleDtmCB.Checked = true;
                singleDtmCB.Enabled = false;
            }
            // The default report path sits next to the active drawing; for example, Site.dwg in
            // folder Jobs gives Jobs\Site Mass Report.txt.
            FilePath = System.IO.Path.GetDirectoryName(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + "\\" + System.IO.Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name) + " Mass Report.txt";
        }

        #endregion Constructors

        #region Public Fields

        /// <summary>
        /// These public fields are the dialog's result, which the caller reads after Close.
        /// </summary>
        public string SelectedDtm;
        public int Operation;
        public string FilePath;
        public bool ReportFile;
        public bool SingleDtm;
        #endregion Public Fields

        #region Private Methods

        private void selectFileBtn_Click(object sender, EventArgs e)
        {
            // FilePath is replaced only when the user confirms; cancelling keeps the previous
            // path.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = @"Text format files (*.txt)|*.txt";
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = saveFileDialog.FileName;
            }
        }

        private void selectDtmCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // In single mode the combo box holds only the main name, which is not in dtmInfoList,
            // so its index must not be used here.
            if (singleDtmCB.Checked)
            {
                return;
            }
            else
            {
                ComboBox cb = sender as ComboBox;
                // The index maps correctly only because RefreshDtmList added the names in
                // dtmInfoList order.
                SelectedDtm = dtmInfoList[cb.SelectedIndex].Name;
                dtmNumOfPointsLB.Text = "Elemente: " + dtmInfoList[cb.SelectedIndex].NumberOfVertices.ToString();
                selectedDtmNumOfVertices = dtmInfoList[cb.SelectedIndex].NumberOfVertices;
            }
        }

        private void RefreshDtmList(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            int index = 0;
            for (int i = 0; i < dtmInfoList.Count; i++)
            {
                if (dtmInfoList[i].Name == mainDtm)
                {
                    index = i;
                    break;
                }
            }
            // If mainDtm is not found, index stays 0 and the first entry is dropped instead.
            dtmInfoList.RemoveAt(index);
            selectDtmCB.Items.Clear();
            if (dtmInfoList.Count > 0)
            {
                foreach (DtmObjectInfo item in dtmInfoList)
                {
                    selectDtmCB.Items.Add(item.Name);

                    // The label and vertex count change only for the entry equal to SelectedDtm;
                    // if no entry matches, they keep their earlier values.
                    if (item.Name == SelectedDtm)
                    {
                        dtmNumOfPointsLB.Text = "Elemente: " + item.NumberOfVertices;
                        selectedDtmNumOfVertices = item.NumberOfVertices;
                    }
                }
                selectDtmCB.Text = SelectedDtm;
            }
        }

        private void InitSelectedDtm(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            // Picks the first entry that is not the main DTM; when the first entry is the main
            // one, at least two entries are needed for index 1.
            if (dtmInfoList[0].Name != mainDtm)
            {
                SelectedDtm = dtmInfoList[0].Name;
            }
            else
            {
                SelectedDtm = dtmInfoList[1].Name;
            }
        }

        #endregion Private Methods

        #region Private Fields

        private System.ComponentModel.IContainer components = null;

        #endregion Private Fields

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MassDialog));
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.dtmNumOfPointsLB = new System.Windows.Forms.Label();
            this.selectDtmCB = new System.Windows.Forms.ComboBox();
            this.reportCB = new System.Windows.Forms.CheckBox();
            this.selectFileBtn = new System.Windows.Forms.Button();
            this.singleDtmCB = new System.Windows.Forms.CheckBox();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            this.SuspendLayout();
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(68, 190);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 19;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(164, 190);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 18;
            this.cancelBtn.Text = "Abbruch";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // dtmNumOfPointsLB
            // 
            this.dtmNumOfPointsLB.AutoSize = true;
            this.dtmNumOfPointsLB.Location = new System.Drawing.Point(125, 27);
            this.dtmNumOfPointsLB.Name = "dtmNumOfPointsLB";
            this.dtmNumOfPointsLB.Size = new System.Drawing.Size(36, 13);
            this.dtmNumOfPointsLB.TabIndex = 17;
            this.dtmNumOfPointsLB.Text = "Empty";
            // 
            // selectDtmCB
            // 
            this.selectDtmCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.selectDtmCB.FormattingEnabled = true;
            this.selectDtmCB.Location = new System.Drawing.Point(12, 24);
            this.selectDtmCB.Name = "selectDtmCB";
            this.selectDtmCB.Size = new System.Drawing.Size(100, 21);
            this.selectDtmCB.TabIndex = 16;
            this.selectDtmCB.SelectedIndexChanged += new System.EventHandler(this.selectDtmCB_SelectedIndexChanged);
            // 
            // reportCB
            // 
            this.reportCB.AutoSize = true;
            this.reportCB.Location = new System.Drawing.Point(12, 75);
            this.reportCB.Name = "reportCB";
            this.reportCB.Size = new System.Drawing.Size(96, 17);
            this.reportCB.TabIndex = 20;
            this.reportCB.Text = "Ausgabe-Datei";
            this.reportCB.UseVisualStyleBackColor = true;
            // 
            // selectFileBtn
            // 
            this.selectFileBtn.Location = new System.Drawing.Point(115, 71);
            this.selectFileBtn.Name = "selectFileBtn";
            this.selectFileBtn.Size = new System.Drawing.Size(75, 23);
            this.selectFileBtn.TabIndex = 21;
            this.selectFileBtn.Text = "...";
            this.selectFileBtn.UseVisualStyleBackColor = true;
            this.selectFileBtn.Click += new System.EventHandler(this.selectFileBtn_Click);
            // 
            // singleDtmCB
            // 
            this.singleDtmCB.AutoSize = true;
            this.singleDtmCB.Location = new System.Drawing.Point(12, 104);
            this.singleDtmCB.Name = "singleDtmCB";
            this.singleDtmCB.Size = new System.Drawing.Size(83, 17);
            this.singleDtmCB.TabIndex = 22;
            this.singleDtmCB.Text = "Single DGM";
            this.singleDtmCB.UseVisualStyleBackColor = true;
            this.singleDtmCB.CheckedChanged += new System.EventHandler(this.singleDtmCB_CheckedChanged);
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackgroundImage = global::DTM.Properties.Resources.masses_big;
            this.pictureBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox6.Location = new System.Drawing.Point(12, 168);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(45, 45);
            this.pictureBox6.TabIndex = 23;
            this.pictureBox6.TabStop = false;
            // 
            // MassDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(251, 225);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.singleDtmCB);
            this.Controls.Add(this.selectFileBtn);
            this.Controls.Add(this.reportCB);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.dtmNumOfPointsLB);
            this.Controls.Add(this.selectDtmCB);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MassDialog";
            this.Text = "Massenberechnung";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code

        private void okBtn_Click(object sender, EventArgs e)
        {
            // The vertex check applies only in two-DTM mode; single mode skips it.
            if (!singleDtmCB.Checked)
            {
                if (selectedDtmNumOfVertices == 0)
                {
                    MessageBox.Show("Keine Elemente im Modell!");
                    return;
                }
            }
            ReportFile = reportCB.Checked;
            SingleDtm = singleDtmCB.Checked;
            // Operation stays 0 if the form is closed any way other than OK.
            Operation = 1;
            Close();
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Operation = 0;
            Close();
        }

        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.Label dtmNumOfPointsLB;
        private System.Windows.Forms.ComboBox selectDtmCB;
        private System.Windows.Forms.CheckBox reportCB;
        private System.Windows.Forms.Button selectFileBtn;

        private void singleDtmCB_CheckedChanged(object sender, EventArgs e)
        {
            // When checked, the combo box is locked to the main DTM. When unchecked, the first
            // non-main DTM is reselected and the list rebuilt, discarding any earlier combo
            // choice.
            if (singleDtmCB.Checked)
            {
                selectDtmCB.Items.Clear();
                selectDtmCB.Items.Add(_mainDtmName);
                selectDtmCB.Text = _mainDtmName;
                selectDtmCB.Enabled = false;
                dtmNumOfPointsLB.Text = "";
            }
            else
            {
                selectDtmCB.Enabled = true;
                InitSelectedDtm(_mainDtmName);
                this.RefreshDtmList(_mainDtmName);
            }
        }

        private System.Windows.Forms.CheckBox singleDtmCB;
        private PictureBox pictureBox6;
    }
}
