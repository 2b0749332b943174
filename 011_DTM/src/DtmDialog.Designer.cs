using DTM.Utility;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DTM
{
    public class DtmDialog : Form
    {
        public DrawType drawType;
        public List<List<Autodesk.AutoCAD.Geometry.Point2d>> InnerPolylinesList;
        public List<List<Autodesk.AutoCAD.Geometry.Point2d>> OuterPolylinesList;

        public int Operation = 0;
        public string FilePath = "";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Button triangulationBtn;
        private System.Windows.Forms.Button drawBtn;
        private System.Windows.Forms.Button drapeBtn;
        private System.Windows.Forms.GroupBox drawTypeGB;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.Button innerBoundaryBtn;
        private System.Windows.Forms.Button outerBoundaryBtn;
        private System.Windows.Forms.Label innerBoundaryLB;
        private System.Windows.Forms.Label outerBoundaryLB;
        private System.Windows.Forms.Button flipBtn;
        private System.Windows.Forms.RadioButton radioButton6;
        private System.Windows.Forms.Button importBtn;
        private System.Windows.Forms.Button exportBtn;
        private System.Windows.Forms.RadioButton radioButton7;

        public DtmDialog()
        {
            InitializeComponent();
            InnerPolylinesList = new List<List<Autodesk.AutoCAD.Geometry.Point2d>>();
            OuterPolylinesList = new List<List<Autodesk.AutoCAD.Geometry.Point2d>>();
        }

        public void SetDrawType(DrawType dType)
        {
            switch (dType)
            {
                case DrawType.None:
                    this.radioButton1.Checked = true;
                    break;
                case DrawType.Lines:
                    this.radioButton2.Checked = true;
                    break;
                case DrawType.Faces:
                    this.radioButton3.Checked = true;
                    break;
                case DrawType.PolyFaceMesh:
                    this.radioButton4.Checked = true;
                    break;
                case DrawType.SubDMesh:
                    this.radioButton5.Checked = true;
                    break;
                case DrawType.ConvexHull:
                    this.radioButton6.Checked = true;
                    break;
                case DrawType.Grid:
                    radioButton7.Checked = true;
                    break;
                default:
                    break;
            }
        }

        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdbtn = sender as RadioButton;
            if (rdbtn.Checked)
            {
                switch (rdbtn.Text)
                {
                    case "None":
                        this.drawType = DrawType.None;
                        break;
                    case "Lines":
                        this.drawType = DrawType.Lines;
                        break;
                    case "3D Faces":
                        this.drawType = DrawType.Faces;
                        break;
                    case "Polyface Mesh":
                        this.drawType = DrawType.PolyFaceMesh;
                        break;
                    case "SubD Mesh":
                        this.drawType = DrawType.SubDMesh;
                        break;
                    case "Convex Hull":
                        this.drawType = DrawType.ConvexHull;
                        break;
                    case "Grid":
                        this.drawType = DrawType.Grid;
                        break;
                    default:
                        break;
                }
            }
        }

        private void triangulationBtn_Click(object sender, EventArgs e)
        {
            Operation = 1;
            this.Close();
        }

        private void drawBtn_Click(object sender, EventArgs e)
        {
            Operation = 2;
            this.Close();
        }

        private void drapeBtn_Click(object sender, EventArgs e)
        {
            Operation = 3;
            this.Close();
        }

        private void innerBoundaryBtn_Click(object sender, EventArgs e)
        {
            var selection = ObjectSelector.SelectMultipleEntities();
            InnerPolylinesList = new List<List<Autodesk.AutoCAD.Geometry.Point2d>>();
            foreach (Autodesk.AutoCAD.EditorInput.SelectedObject obj in selection)
            {
                if (PolylineReader.IsAnyPolyline(obj.ObjectId))
                {
                    var points = PolylineReader.ReadAnyPolylinePoints2d(obj.ObjectId);
                    InnerPolylinesList.Add(points);
                }
            }
            innerBoundaryLB.Text = "Count: " + InnerPolylinesList.Count.ToString();
        }

        private void outerBoundaryBtn_Click(object sender, EventArgs e)
        {
            var selection = ObjectSelector.SelectMultipleEntities();
            OuterPolylinesList = new List<List<Autodesk.AutoCAD.Geometry.Point2d>>();
            foreach (Autodesk.AutoCAD.EditorInput.SelectedObject obj in selection)
            {
                if (PolylineReader.IsAnyPolyline(obj.ObjectId))
                {
                    var points = PolylineReader.ReadAnyPolylinePoints2d(obj.ObjectId);
                    OuterPolylinesList.Add(points);
                }
            }
            outerBoundaryLB.Text = "Count: " + OuterPolylinesList.Count.ToString();
        }

        private void flipBtn_Click(object sender, EventArgs e)
        {
            Operation = 4;
            this.Close();
        }

        private void importBtn_Click(object sender, EventArgs e)
        {
            OpenFileDialog saveFileDialog = new OpenFileDialog();
            saveFileDialog.Filter = "XML format files (*.xml)|*.xml";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = saveFileDialog.FileName;
                Operation = 6;
                this.Close();
            }
        }

        private void exportBtn_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "XML format files (*.xml)|*.xml";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                FilePath = saveFileDialog.FileName;
                Operation = 5;
                this.Close();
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
            this.triangulationBtn = new System.Windows.Forms.Button();
            this.drawBtn = new System.Windows.Forms.Button();
            this.drapeBtn = new System.Windows.Forms.Button();
            this.drawTypeGB = new System.Windows.Forms.GroupBox();
            this.radioButton6 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.innerBoundaryBtn = new System.Windows.Forms.Button();
            this.outerBoundaryBtn = new System.Windows.Forms.Button();
            this.innerBoundaryLB = new System.Windows.Forms.Label();
            this.outerBoundaryLB = new System.Windows.Forms.Label();
            this.flipBtn = new System.Windows.Forms.Button();
            this.importBtn = new System.Windows.Forms.Button();
            this.exportBtn = new System.Windows.Forms.Button();
            this.radioButton7 = new System.Windows.Forms.RadioButton();
            this.drawTypeGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // triangulationBtn
            // 
            this.triangulationBtn.Location = new System.Drawing.Point(204, 48);
            this.triangulationBtn.Name = "triangulationBtn";
            this.triangulationBtn.Size = new System.Drawing.Size(97, 43);
            this.triangulationBtn.TabIndex = 0;
            this.triangulationBtn.Text = "Triangulation";
            this.triangulationBtn.UseVisualStyleBackColor = true;
            this.triangulationBtn.Click += new System.EventHandler(this.triangulationBtn_Click);
            // 
            // drawBtn
            // 
            this.drawBtn.Location = new System.Drawing.Point(204, 104);
            this.drawBtn.Name = "drawBtn";
            this.drawBtn.Size = new System.Drawing.Size(97, 43);
            this.drawBtn.TabIndex = 1;
            this.drawBtn.Text = "Draw";
            this.drawBtn.UseVisualStyleBackColor = true;
            this.drawBtn.Click += new System.EventHandler(this.drawBtn_Click);
            // 
            // drapeBtn
            // 
            this.drapeBtn.Location = new System.Drawing.Point(204, 161);
            this.drapeBtn.Name = "drapeBtn";
            this.drapeBtn.Size = new System.Drawing.Size(97, 43);
            this.drapeBtn.TabIndex = 2;
            this.drapeBtn.Text = "Drape";
            this.drapeBtn.UseVisualStyleBackColor = true;
            this.drapeBtn.Click += new System.EventHandler(this.drapeBtn_Click);
            // 
            // drawTypeGB
            // 
            this.drawTypeGB.Controls.Add(this.radioButton7);
            this.drawTypeGB.Controls.Add(this.radioButton6);
            this.drawTypeGB.Controls.Add(this.radioButton5);
            this.drawTypeGB.Controls.Add(this.radioButton4);
            this.drawTypeGB.Controls.Add(this.radioButton3);
            this.drawTypeGB.Controls.Add(this.radioButton2);
            this.drawTypeGB.Controls.Add(this.radioButton1);
            this.drawTypeGB.Location = new System.Drawing.Point(12, 32);
            this.drawTypeGB.Name = "drawTypeGB";
            this.drawTypeGB.Size = new System.Drawing.Size(123, 193);
            this.drawTypeGB.TabIndex = 3;
            this.drawTypeGB.TabStop = false;
            this.drawTypeGB.Text = "Draw type";
            // 
            // radioButton6
            // 
            this.radioButton6.AutoSize = true;
            this.radioButton6.Location = new System.Drawing.Point(12, 143);
            this.radioButton6.Name = "radioButton6";
            this.radioButton6.Size = new System.Drawing.Size(82, 17);
            this.radioButton6.TabIndex = 5;
            this.radioButton6.TabStop = true;
            this.radioButton6.Text = "Convex Hull";
            this.radioButton6.UseVisualStyleBackColor = true;
            this.radioButton6.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton5
            // 
            this.radioButton5.AutoSize = true;
            this.radioButton5.Location = new System.Drawing.Point(12, 120);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(81, 17);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "SubD Mesh";
            this.radioButton5.UseVisualStyleBackColor = true;
            this.radioButton5.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton4
            // 
            this.radioButton4.AutoSize = true;
            this.radioButton4.Location = new System.Drawing.Point(12, 97);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(95, 17);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "Polyface Mesh";
            this.radioButton4.UseVisualStyleBackColor = true;
            this.radioButton4.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton3
            // 
            this.radioButton3.AutoSize = true;
            this.radioButton3.Location = new System.Drawing.Point(12, 74);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(71, 17);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "3D Faces";
            this.radioButton3.UseVisualStyleBackColor = true;
            this.radioButton3.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(12, 51);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(50, 17);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "Lines";
            this.radioButton2.UseVisualStyleBackColor = true;
            this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(12, 28);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(51, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "None";
            this.radioButton1.UseVisualStyleBackColor = true;
            this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // innerBoundaryBtn
            // 
            this.innerBoundaryBtn.Location = new System.Drawing.Point(17, 233);
            this.innerBoundaryBtn.Name = "innerBoundaryBtn";
            this.innerBoundaryBtn.Size = new System.Drawing.Size(98, 23);
            this.innerBoundaryBtn.TabIndex = 4;
            this.innerBoundaryBtn.Text = "Inner Boundary";
            this.innerBoundaryBtn.UseVisualStyleBackColor = true;
            this.innerBoundaryBtn.Click += new System.EventHandler(this.innerBoundaryBtn_Click);
            // 
            // outerBoundaryBtn
            // 
            this.outerBoundaryBtn.Location = new System.Drawing.Point(17, 266);
            this.outerBoundaryBtn.Name = "outerBoundaryBtn";
            this.outerBoundaryBtn.Size = new System.Drawing.Size(98, 23);
            this.outerBoundaryBtn.TabIndex = 5;
            this.outerBoundaryBtn.Text = "Outer Boundary";
            this.outerBoundaryBtn.UseVisualStyleBackColor = true;
            this.outerBoundaryBtn.Click += new System.EventHandler(this.outerBoundaryBtn_Click);
            // 
            // innerBoundaryLB
            // 
            this.innerBoundaryLB.AutoSize = true;
            this.innerBoundaryLB.Location = new System.Drawing.Point(130, 238);
            this.innerBoundaryLB.Name = "innerBoundaryLB";
            this.innerBoundaryLB.Size = new System.Drawing.Size(47, 13);
            this.innerBoundaryLB.TabIndex = 6;
            this.innerBoundaryLB.Text = "Count: 0";
            // 
            // outerBoundaryLB
            // 
            this.outerBoundaryLB.AutoSize = true;
            this.outerBoundaryLB.Location = new System.Drawing.Point(130, 271);
            this.outerBoundaryLB.Name = "outerBoundaryLB";
            this.outerBoundaryLB.Size = new System.Drawing.Size(47, 13);
            this.outerBoundaryLB.TabIndex = 7;
            this.outerBoundaryLB.Text = "Count: 0";
            // 
            // flipBtn
            // 
            this.flipBtn.Location = new System.Drawing.Point(204, 219);
            this.flipBtn.Name = "flipBtn";
            this.flipBtn.Size = new System.Drawing.Size(97, 43);
            this.flipBtn.TabIndex = 8;
            this.flipBtn.Text = "Flip";
            this.flipBtn.UseVisualStyleBackColor = true;
            this.flipBtn.Click += new System.EventHandler(this.flipBtn_Click);
            // 
            // importBtn
            // 
            this.importBtn.Location = new System.Drawing.Point(38, 336);
            this.importBtn.Name = "importBtn";
            this.importBtn.Size = new System.Drawing.Size(97, 27);
            this.importBtn.TabIndex = 9;
            this.importBtn.Text = "Import";
            this.importBtn.UseVisualStyleBackColor = true;
            this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
            // 
            // exportBtn
            // 
            this.exportBtn.Location = new System.Drawing.Point(160, 336);
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.Size = new System.Drawing.Size(97, 27);
            this.exportBtn.TabIndex = 10;
            this.exportBtn.Text = "Export";
            this.exportBtn.UseVisualStyleBackColor = true;
            this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
            // 
            // radioButton7
            // 
            this.radioButton7.AutoSize = true;
            this.radioButton7.Location = new System.Drawing.Point(12, 166);
            this.radioButton7.Name = "radioButton7";
            this.radioButton7.Size = new System.Drawing.Size(44, 17);
            this.radioButton7.TabIndex = 6;
            this.radioButton7.TabStop = true;
            this.radioButton7.Text = "Grid";
            this.radioButton7.UseVisualStyleBackColor = true;
            this.radioButton7.CheckedChanged += new System.EventHandler(this.radioButton1_CheckedChanged);
            // 
            // DtmDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 385);
            this.Controls.Add(this.exportBtn);
            this.Controls.Add(this.importBtn);
            this.Controls.Add(this.flipBtn);
            this.Controls.Add(this.outerBoundaryLB);
            this.Controls.Add(this.innerBoundaryLB);
            this.Controls.Add(this.outerBoundaryBtn);
            this.Controls.Add(this.innerBoundaryBtn);
            this.Controls.Add(this.drawTypeGB);
            this.Controls.Add(this.drapeBtn);
            this.Controls.Add(this.drawBtn);
            this.Controls.Add(this.triangulationBtn);
            this.Name = "DtmDialog";
            this.Text = "DtmDialog";
            this.drawTypeGB.ResumeLayout(false);
            this.drawTypeGB.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
