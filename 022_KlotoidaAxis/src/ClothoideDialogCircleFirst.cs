/*
 * Dialog that previews a clothoid between a given line and circle and lets the user adjust it,
 * either by typing a value in gon or by picking a point. Every change goes to the calculation
 * object, which redraws the preview. The A and L labels are then refreshed from its _cloth result
 * with five decimals. Closing the form by any route erases the preview through the handle value
 * that object holds, and SelectedOption tells the caller whether OK was chosen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AxisCad;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace Klotoida.Axis
{
    public class ClothoideDialogCircleFirst : Form
    {
        public ClothDialogCalculationCircleFirst _clothoideCalculation;
        Button changeBtn;

        Button pointBtn;
        PictureBox pictureBox5;
        Button cancelBtn;
        Button okBtn;
        TextBox gonTB;
        Label label3;
        /// <summary>
        /// Read by the caller after the form closes. It is 1 after OK, and 0 after Cancel or when
        /// the window is closed any other way, since nothing else sets it.
        /// </summary>
        public int SelectedOption = 0;
        Label aParLB;
        Label lParLB;
        private IContainer components = null;

        public ClothoideDialogCircleFirst(LineEntity line, CircleEntity circle)
        {
            InitializeComponent();
            _clothoideCalculation = new ClothDialogCalculationCircleFirst(line, circle);
            // Seeds the text box from the line's 2D direction angle passed through
            // Helper.RadToGon.
            gonTB.Text = Helper.RadToGon(line.line.GetVector2d().Angle).ToString();
            _clothoideCalculation.CalcAndDrawArc();
            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");
        }
        private void changeBtn_Click(object sender, EventArgs e)
        {
            if (gonTB.Text == "")
            {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
                return;
            }
            Double gon;
            // Commas are turned into dots before an invariant-culture parse, so "100,5" and
            // "100.5" both give 100.5. Zero and negative values pass this check.
            if (!Double.TryParse(gonTB.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out gon))
            {
                MessageBox.Show("Bitte eine “Zahl” eingeben!");
                return;
            }

            _clothoideCalculation.CalcAndDrawArc(gon);
            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");

        }

        private void pointBtn_Click(object sender, EventArgs e)
        {

            // Waits for the user to pick a point in the drawing; the picked point goes to the
            // point overload of CalcAndDrawArc.
            Point2d centerPoint = ObjectSelector.SelectPoint();


            _clothoideCalculation.CalcAndDrawArc(centerPoint);
            aParLB.Text = "A= " + _clothoideCalculation._cloth.clothoide.A.ToString("0.00000");
            lParLB.Text = "L= " + _clothoideCalculation._cloth.clothoide.L.ToString("0.00000");

        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing before it returns, so the preview is already erased when
            // SelectedOption is set.
            this.Close();
            SelectedOption = 1;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            this.Close();
            SelectedOption = 0;
        }

        /// <summary>
        /// Runs for OK, Cancel and the window's close box alike, erasing the object whose handle
        /// value is held in arcId.
        /// </summary>
        private void ClothoideDialogCircleFirst_FormClosing(object sender, FormClosingEventArgs e)
        {
            Helper.EraseObject(_clothoideCalculation.arcId);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClothoideDialogCircleFirst));
            this.changeBtn = new System.Windows.Forms.Button();
            this.pointBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.okBtn = new System.Windows.Forms.Button();
            this.gonTB = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.aParLB = new System.Windows.Forms.Label();
            this.lParLB = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // changeBtn
            // 
            this.changeBtn.Location = new System.Drawing.Point(147, 17);
            this.changeBtn.Name = "changeBtn";
            this.changeBtn.Size = new System.Drawing.Size(52, 22);
            this.changeBtn.TabIndex = 49;
            this.changeBtn.Text = "Change";
            this.changeBtn.UseVisualStyleBackColor = true;
            this.changeBtn.Click += new System.EventHandler(this.changeBtn_Click);
            // 
            // pointBtn
            // 
            this.pointBtn.Location = new System.Drawing.Point(21, 49);
            this.pointBtn.Name = "pointBtn";
            this.pointBtn.Size = new System.Drawing.Size(49, 22);
            this.pointBtn.TabIndex = 48;
            this.pointBtn.Text = "Point";
            this.pointBtn.UseVisualStyleBackColor = true;
            this.pointBtn.Click += new System.EventHandler(this.pointBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(147, 291);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 46;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(48, 291);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 45;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // gonTB
            // 
            this.gonTB.Location = new System.Drawing.Point(54, 19);
            this.gonTB.Name = "gonTB";
            this.gonTB.Size = new System.Drawing.Size(85, 20);
            this.gonTB.TabIndex = 44;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(18, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 43;
            this.label3.Text = "Gon =";
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox5.BackgroundImage = global::Klotoida.Properties.Resources.d_cloth;
            this.pictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox5.Location = new System.Drawing.Point(21, 147);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(175, 109);
            this.pictureBox5.TabIndex = 47;
            this.pictureBox5.TabStop = false;
            // 
            // aParLB
            // 
            this.aParLB.AutoSize = true;
            this.aParLB.Location = new System.Drawing.Point(19, 95);
            this.aParLB.Name = "aParLB";
            this.aParLB.Size = new System.Drawing.Size(35, 13);
            this.aParLB.TabIndex = 50;
            this.aParLB.Text = "label1";
            // 
            // lParLB
            // 
            this.lParLB.AutoSize = true;
            this.lParLB.Location = new System.Drawing.Point(19, 120);
            this.lParLB.Name = "lParLB";
            this.lParLB.Size = new System.Drawing.Size(35, 13);
            this.lParLB.TabIndex = 51;
            this.lParLB.Text = "label2";
            // 
            // ClothoideDialogCircleFirst
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(235, 332);
            this.Controls.Add(this.lParLB);
            this.Controls.Add(this.aParLB);
            this.Controls.Add(this.changeBtn);
            this.Controls.Add(this.pointBtn);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.gonTB);
            this.Controls.Add(this.label3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ClothoideDialogCircleFirst";
            this.Text = "ClothoideDialogCircleFirst";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ClothoideDialogCircleFirst_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
