namespace Klotoida.Axis
{
    partial class VerbundDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerbundDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.a1TB = new System.Windows.Forms.TextBox();
            this.l1TB = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rTB = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.okBtn = new System.Windows.Forms.Button();
            this.cancelBtn = new System.Windows.Forms.Button();
            this.l2TB = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.a2TB = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "A1 =";
            // 
            // a1TB
            // 
            this.a1TB.Location = new System.Drawing.Point(50, 28);
            this.a1TB.Name = "a1TB";
            this.a1TB.Size = new System.Drawing.Size(85, 20);
            this.a1TB.TabIndex = 2;
            this.a1TB.TextChanged += new System.EventHandler(this.a1TB_TextChanged);
            this.a1TB.Enter += new System.EventHandler(this.a1TB_Enter);
            // 
            // l1TB
            // 
            this.l1TB.Location = new System.Drawing.Point(202, 28);
            this.l1TB.Name = "l1TB";
            this.l1TB.Size = new System.Drawing.Size(80, 20);
            this.l1TB.TabIndex = 4;
            this.l1TB.TextChanged += new System.EventHandler(this.l1TB_TextChanged);
            this.l1TB.Enter += new System.EventHandler(this.l1TB_Enter);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(167, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(28, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "L1 =";
            // 
            // rTB
            // 
            this.rTB.Location = new System.Drawing.Point(50, 63);
            this.rTB.Name = "rTB";
            this.rTB.Size = new System.Drawing.Size(85, 20);
            this.rTB.TabIndex = 6;
            this.rTB.TextChanged += new System.EventHandler(this.rTB_TextChanged);
            this.rTB.Enter += new System.EventHandler(this.rTB_Enter);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(24, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "R =";
            // 
            // okBtn
            // 
            this.okBtn.Location = new System.Drawing.Point(343, 184);
            this.okBtn.Name = "okBtn";
            this.okBtn.Size = new System.Drawing.Size(75, 23);
            this.okBtn.TabIndex = 11;
            this.okBtn.Text = "OK";
            this.okBtn.UseVisualStyleBackColor = true;
            this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(442, 184);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(75, 23);
            this.cancelBtn.TabIndex = 12;
            this.cancelBtn.Text = "Abruch";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // l2TB
            // 
            this.l2TB.Location = new System.Drawing.Point(202, 99);
            this.l2TB.Name = "l2TB";
            this.l2TB.Size = new System.Drawing.Size(80, 20);
            this.l2TB.TabIndex = 16;
            this.l2TB.TextChanged += new System.EventHandler(this.l2TB_TextChanged);
            this.l2TB.Enter += new System.EventHandler(this.l2TB_Enter);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(167, 102);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(28, 13);
            this.label4.TabIndex = 15;
            this.label4.Text = "L2 =";
            // 
            // a2TB
            // 
            this.a2TB.Location = new System.Drawing.Point(50, 99);
            this.a2TB.Name = "a2TB";
            this.a2TB.Size = new System.Drawing.Size(85, 20);
            this.a2TB.TabIndex = 14;
            this.a2TB.TextChanged += new System.EventHandler(this.a2TB_TextChanged);
            this.a2TB.Enter += new System.EventHandler(this.a2TB_Enter);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 102);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(29, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "A2 =";
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBox5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox5.BackgroundImage")));
            this.pictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox5.Location = new System.Drawing.Point(342, 23);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(175, 109);
            this.pictureBox5.TabIndex = 20;
            this.pictureBox5.TabStop = false;
            // 
            // VerbundDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(547, 224);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.l2TB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.a2TB);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.okBtn);
            this.Controls.Add(this.rTB);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.l1TB);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.a1TB);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "VerbundDialog";
            this.Text = "Verbundkurve";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VerbundDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox a1TB;
        private System.Windows.Forms.TextBox l1TB;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox rTB;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button okBtn;
        private System.Windows.Forms.Button cancelBtn;
        private System.Windows.Forms.TextBox l2TB;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox a2TB;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.PictureBox pictureBox5;
    }
}
