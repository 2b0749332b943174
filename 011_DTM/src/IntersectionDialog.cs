/*
 * Shows a small dialog for picking a second terrain model, different from the active one, from the
 * models that DtmManager reports. It also displays the vertex count of the chosen model. The
 * constructor first chooses a default model and then fills the combo box. The caller reads the
 * result from SelectedDtm and Operation once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DTM
{
    public class IntersectionDialog : Form
    {
        /// <summary>
        /// After RefreshDtmList, this list holds the models in the same order as the combo box
        /// items, so a combo index can be used directly as a list index.
        /// </summary>
        private List<DtmObjectInfo> dtmInfoList;
        /// <summary>
        /// This stays 0 until a model with vertices is shown or picked, and while it is 0 the OK
        /// button refuses to close the dialog.
        /// </summary>
        private int selectedDtmNumOfVertices;

        public string SelectedDtm;
        //0 - never click ok
        //1 - clicked ok
        public int Operation;

        private Label dtmNumOfPointsLB;
        private ComboBox selectDtmCB;
        private Button cancelBtn;
        private Button okBtn;
        private PictureBox pictureBox6;
        private IContainer components = null;

        public IntersectionDialog(string mainDtm)
        {
            InitializeComponent();
            // This call must come after InitSelectedDtm, because RefreshDtmList reads SelectedDtm
            // to fill the vertex label for the preselected model.
            InitSelectedDtm(mainDtm);
            RefreshDtmList(mainDtm);
        }

        private void RefreshDtmList(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();
            //Exclude active DTM object from list.
            int index = 0;
            for (int i = 0; i < dtmInfoList.Count; i++)
            {
                if (dtmInfoList[i].Name == mainDtm)
                {
                    index = i;
                    break;
                }
            }
            // Removing the entry here, before the combo box is filled, keeps each list index equal
            // to its combo box index.
            dtmInfoList.RemoveAt(index);

            selectDtmCB.Items.Clear();

            if (dtmInfoList.Count > 0)
            {
                foreach (var dtm in dtmInfoList)
                {
                    selectDtmCB.Items.Add(dtm.Name);
                    if (dtm.Name == SelectedDtm)
                    {
                        dtmNumOfPointsLB.Text = "Elemente: " + dtm.NumberOfVertices.ToString();
                        selectedDtmNumOfVertices = dtm.NumberOfVertices;
                    }
                }
                // Shows the preselected model as the current entry of the drop-down list.
                selectDtmCB.Text = SelectedDtm;
            }
        }

        private void InitSelectedDtm(string mainDtm)
        {
            dtmInfoList = DtmManager.Instance.GetDtmListInfo();

            // Picks the first model that is not the active one; SelectedDtm stays unset when the
            // active model is the only one.
            if (dtmInfoList[0].Name != mainDtm)
            {
                SelectedDtm = dtmInfoList[0].Name;
            }
            else if (dtmInfoList.Count > 1)
            {
                SelectedDtm = dtmInfoList[1].Name;
            }
        }
        private void selectDtmCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            var obj = sender as ComboBox;
            // SelectedIndex is used as a direct index into dtmInfoList, which works only because
            // both were filled in the same order.
            SelectedDtm = dtmInfoList[obj.SelectedIndex].Name;
            dtmNumOfPointsLB.Text = "Elemente: " + dtmInfoList[obj.SelectedIndex].NumberOfVertices.ToString();
            selectedDtmNumOfVertices = dtmInfoList[obj.SelectedIndex].NumberOfVertices;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            Operation = 0;
            Close();

        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // For example, if the chosen model reports 0 vertices, or no model was ever chosen,
            // the message appears and the dialog stays open with Operation unchanged.
            if (selectedDtmNumOfVertices == 0)
            {
                MessageBox.Show("Keine Elemente im Modell!");
            }
            else
            {
                Operation = 1;
                Close();
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(IntersectionDialog));
            dtmNumOfPointsLB = new Label();
            selectDtmCB = new ComboBox();
            cancelBtn = new Button();
            okBtn = new Button();
            pictureBox6 = new PictureBox();
            ((ISupportInitialize)pictureBox6).BeginInit();
            SuspendLayout();
            // 
            // dtmNumOfPointsLB
            // 
            dtmNumOfPointsLB.AutoSize = true;
            dtmNumOfPointsLB.Location = new Point(136, 32);
            dtmNumOfPointsLB.Name = "dtmNumOfPointsLB";
            dtmNumOfPointsLB.Size = new Size(36, 13);
            dtmNumOfPointsLB.TabIndex = 13;
            dtmNumOfPointsLB.Text = "Empty";
            // 
            // selectDtmCB
            // 
            selectDtmCB.DropDownStyle = ComboBoxStyle.DropDownList;
            selectDtmCB.FormattingEnabled = true;
            selectDtmCB.Location = new Point(23, 29);
            selectDtmCB.Name = "selectDtmCB";
            selectDtmCB.Size = new Size(100, 21);
            selectDtmCB.TabIndex = 12;
            selectDtmCB.SelectedIndexChanged += new EventHandler(selectDtmCB_SelectedIndexChanged);
            // 
            // cancelBtn
            // 
            cancelBtn.Location = new Point(168, 125);
            cancelBtn.Name = "cancelBtn";
            cancelBtn.Size = new Size(75, 23);
            cancelBtn.TabIndex = 14;
            cancelBtn.Text = "Abbruch";
            cancelBtn.UseVisualStyleBackColor = true;
            cancelBtn.Click += new EventHandler(cancelBtn_Click);
            // 
            // okBtn
            // 
            okBtn.Location = new Point(72, 125);
            okBtn.Name = "okBtn";
            okBtn.Size = new Size(75, 23);
            okBtn.TabIndex = 15;
            okBtn.Text = "OK";
            okBtn.UseVisualStyleBackColor = true;
            okBtn.Click += new EventHandler(okBtn_Click);
            // 
            // pictureBox6
            // 
            pictureBox6.BackgroundImage = global::DTM.Properties.Resources.cutting_lines_big;
            pictureBox6.BackgroundImageLayout = ImageLayout.Stretch;
            pictureBox6.Location = new Point(12, 103);
            pictureBox6.Name = "pictureBox6";
            pictureBox6.Size = new Size(45, 45);
            pictureBox6.TabIndex = 17;
            pictureBox6.TabStop = false;
            // 
            // IntersectionDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(255, 160);
            Controls.Add(pictureBox6);
            Controls.Add(okBtn);
            Controls.Add(cancelBtn);
            Controls.Add(dtmNumOfPointsLB);
            Controls.Add(selectDtmCB);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "IntersectionDialog";
            Text = "Schnittlinien";
            ((ISupportInitialize)pictureBox6).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
