/*
 * Dialog that lets the user pick a second DTM to pair with the active one. The constructor lists
 * every DTM except the active one by name and selects the first, and the selection handler keeps
 * secondDtm and the triangle count label in step with the combo box. Callers read CurrentDtmName
 * and SecondDtmName after an OK result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DrawingPoint = System.Drawing.Point;
using AcColor = Autodesk.AutoCAD.Colors.Color;

namespace DTM.DTM.Views
{
    public class SelectSecondDtm : Form
    {
        List<DtmObjectInfo> dtmInfoList;
        DtmObject currentDtm;
        DtmObjectInfo secondDtm;
        private ComboBox comboBoxDtmList;
        private Button okBtn;
        private Button cancelBtn;
        private Label dtmNumOfPointsLB;
        private Label labelTriangleCount;
        private IContainer components = null;
        public string CurrentDtmName { get => currentDtm.Name; }
        /// <summary>
        /// Set by the selection handler, which the constructor triggers, so it is filled before the
        /// dialog is shown whenever another surface exists.
        /// </summary>
        public string SecondDtmName { get => secondDtm.Name; }
        public SelectSecondDtm()
        {
            InitializeComponent();
            currentDtm = DtmManager.Instance.ActiveDtm;
            // Surfaces are told apart by name, so any surface sharing the active one's name is
            // left out.
            dtmInfoList = DtmManager.Instance.GetDtmListInfo().Where(x => x.Name != currentDtm.Name).ToList();
            comboBoxDtmList.Items.AddRange(dtmInfoList.Select(x => x.Name).ToArray());            
            // Setting the index raises SelectedIndexChanged, which fills secondDtm and the
            // triangle label. With no other surface there is nothing to select, so OK stays disabled.
            if (dtmInfoList.Count > 0)
                comboBoxDtmList.SelectedIndex = 0;
            else
                okBtn.Enabled = false;
        }
        private void comboBoxDtmList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo box holds names only, so the info object is found again by name; with
            // equal names the first match wins.
            secondDtm = dtmInfoList.First(x => x.Name == (string)comboBoxDtmList.SelectedItem);
            labelTriangleCount.Text = "Triangles: " + secondDtm.NumberOfTriangles;            
        }
        private void okBtn_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it.
            DialogResult = DialogResult.OK;
        }
        private void cancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(SelectSecondDtm));
            comboBoxDtmList = new ComboBox();
            okBtn = new Button();
            cancelBtn = new Button();
            dtmNumOfPointsLB = new Label();
            labelTriangleCount = new Label();
            SuspendLayout();
            // 
            // comboBoxDtmList
            // 
            comboBoxDtmList.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxDtmList.FormattingEnabled = true;
            comboBoxDtmList.Location = new DrawingPoint(12, 34);
            comboBoxDtmList.Name = "comboBoxDtmList";
            comboBoxDtmList.Size = new Size(100, 21);
            comboBoxDtmList.TabIndex = 17;
            comboBoxDtmList.SelectedIndexChanged += new EventHandler(comboBoxDtmList_SelectedIndexChanged);
            // 
            // okBtn
            // 
            okBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            okBtn.Location = new DrawingPoint(79, 94);
            okBtn.Name = "okBtn";
            okBtn.Size = new Size(75, 23);
            okBtn.TabIndex = 21;
            okBtn.Text = "OK";
            okBtn.UseVisualStyleBackColor = true;
            okBtn.Click += new EventHandler(okBtn_Click);
            // 
            // cancelBtn
            // 
            cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            cancelBtn.Location = new DrawingPoint(175, 94);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new Size(75, 23);
            cancelBtn.TabIndex = 20;
            cancelBtn.Text = "Abbruch";
            cancelBtn.UseVisualStyleBackColor = true;
            cancelBtn.Click += new EventHandler(cancelBtn_Click);
            // 
            // dtmNumOfPointsLB
            // 
            dtmNumOfPointsLB.AutoSize = true;
            dtmNumOfPointsLB.Location = new DrawingPoint(12, 9);
            dtmNumOfPointsLB.Name = "dtmNumOfPointsLB";
            dtmNumOfPointsLB.Size = new Size(26, 13);
            dtmNumOfPointsLB.TabIndex = 22;
            dtmNumOfPointsLB.Text = "Dtm";
            // 
            // labelTriangleCount
            // 
            labelTriangleCount.AutoSize = true;
            labelTriangleCount.Location = new DrawingPoint(138, 37);
            labelTriangleCount.Name = "labelTriangleCount";
            labelTriangleCount.Size = new Size(13, 13);
            labelTriangleCount.TabIndex = 23;
            labelTriangleCount.Text = "0";
            // 
            // SelectSecondDtm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(272, 129);
            Controls.Add(labelTriangleCount);
            Controls.Add(dtmNumOfPointsLB);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            Controls.Add(comboBoxDtmList);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "SelectSecondDtm";
            Text = "Middle height";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
