/*
 * Shows a menu of axis operations and reports which one the user picked, without carrying out any
 * of them itself. Each button handler stores an integer code in Operation, plus a file path, text
 * or number where needed, and then closes the form. Those public fields are set before Close, so
 * they can be read once the form has closed. If the form is closed any other way, or a file dialog
 * is cancelled, Operation keeps its initial 0.
 */
using System;
using System.Windows.Forms;
using System.Globalization;


namespace Klotoida.Axis
{
    /// <summary>
    /// Zusammenfassung für Axis
    /// </summary>
    public class AxisDialog : System.Windows.Forms.Form
    {
        //Operation of Button pressed
        public int Operation = 0;
        /// <summary>
        /// Holds the new axis name; set only together with Operation 16.
        /// </summary>
        public string StringParameter;
        /// <summary>
        /// Holds the parsed starting position; set only together with Operation 17.
        /// </summary>
        public double DoubleParameter;
        /// <summary>
        /// Holds the file chosen for codes 10 to 14 and stays empty for every other code.
        /// </summary>
        public string filePath = "";
        private Button newAxisBtn;
        private Button selectAxisBtn;
        private Button deleteAxisBtn;
        private Button addEntityBtn;
        private Button deleteEntityBtn;
        private Button createClothoideBtn;
        private Button createEggClothoideBtn;
        private Button createArcBtn;
        private Button vendeClothBtn;
        private Button importBtn;
        private Button exportBtn;
        private Button exportArcBtn;
        private Button exportIdmvuBtn;
        private Button printBtn;
        private Button verbundClothBtn;
        private Button renameAxisBtn;
        private Button setStartPointBtn;
        private TextBox renameAxisTB;
        private TextBox setStartingPointTB;
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public AxisDialog()
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.newAxisBtn = new System.Windows.Forms.Button();
            this.selectAxisBtn = new System.Windows.Forms.Button();
            this.deleteAxisBtn = new System.Windows.Forms.Button();
            this.addEntityBtn = new System.Windows.Forms.Button();
            this.deleteEntityBtn = new System.Windows.Forms.Button();
            this.createClothoideBtn = new System.Windows.Forms.Button();
            this.createEggClothoideBtn = new System.Windows.Forms.Button();
            this.createArcBtn = new System.Windows.Forms.Button();
            this.vendeClothBtn = new System.Windows.Forms.Button();
            this.importBtn = new System.Windows.Forms.Button();
            this.exportBtn = new System.Windows.Forms.Button();
            this.exportArcBtn = new System.Windows.Forms.Button();
            this.exportIdmvuBtn = new System.Windows.Forms.Button();
            this.printBtn = new System.Windows.Forms.Button();
            this.verbundClothBtn = new System.Windows.Forms.Button();
            this.renameAxisBtn = new System.Windows.Forms.Button();
            this.setStartPointBtn = new System.Windows.Forms.Button();
            this.renameAxisTB = new System.Windows.Forms.TextBox();
            this.setStartingPointTB = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // newAxisBtn
            // 
            this.newAxisBtn.Location = new System.Drawing.Point(85, 53);
            this.newAxisBtn.Name = "newAxisBtn";
            this.newAxisBtn.Size = new System.Drawing.Size(208, 29);
            this.newAxisBtn.TabIndex = 0;
            this.newAxisBtn.Text = "New Axis";
            this.newAxisBtn.UseVisualStyleBackColor = true;
            this.newAxisBtn.Click += new System.EventHandler(this.newAxisBtn_Click);
            // 
            // selectAxisBtn
            // 
            this.selectAxisBtn.Location = new System.Drawing.Point(85, 112);
            this.selectAxisBtn.Name = "selectAxisBtn";
            this.selectAxisBtn.Size = new System.Drawing.Size(208, 29);
            this.selectAxisBtn.TabIndex = 1;
            this.selectAxisBtn.Text = "Select Axis";
            this.selectAxisBtn.UseVisualStyleBackColor = true;
            this.selectAxisBtn.Click += new System.EventHandler(this.selectAxisBtn_Click);
            // 
            // deleteAxisBtn
            // 
            this.deleteAxisBtn.Location = new System.Drawing.Point(85, 176);
            this.deleteAxisBtn.Name = "deleteAxisBtn";
            this.deleteAxisBtn.Size = new System.Drawing.Size(208, 30);
            this.deleteAxisBtn.TabIndex = 2;
            this.deleteAxisBtn.Text = "DeleteAxis";
            this.deleteAxisBtn.UseVisualStyleBackColor = true;
            this.deleteAxisBtn.Click += new System.EventHandler(this.deleteAxisBtn_Click);
            // 
            // addEntityBtn
            // 
            this.addEntityBtn.Location = new System.Drawing.Point(85, 242);
            this.addEntityBtn.Name = "addEntityBtn";
            this.addEntityBtn.Size = new System.Drawing.Size(208, 30);
            this.addEntityBtn.TabIndex = 3;
            this.addEntityBtn.Text = "Add Entity";
            this.addEntityBtn.UseVisualStyleBackColor = true;
            this.addEntityBtn.Click += new System.EventHandler(this.addEntityBtn_Click);
            // 
            // deleteEntityBtn
            // 
            this.deleteEntityBtn.Location = new System.Drawing.Point(85, 306);
            this.deleteEntityBtn.Name = "deleteEntityBtn";
            this.deleteEntityBtn.Size = new System.Drawing.Size(208, 30);
            this.deleteEntityBtn.TabIndex = 4;
            this.deleteEntityBtn.Text = "Delete Entity";
            this.deleteEntityBtn.UseVisualStyleBackColor = true;
            this.deleteEntityBtn.Click += new System.EventHandler(this.deleteEntityBtn_Click);
            // 
            // createClothoideBtn
            // 
            this.createClothoideBtn.Location = new System.Drawing.Point(85, 423);
            this.createClothoideBtn.Name = "createClothoideBtn";
            this.createClothoideBtn.Size = new System.Drawing.Size(208, 30);
            this.createClothoideBtn.TabIndex = 5;
            this.createClothoideBtn.Text = "Create Clothoide";
            this.createClothoideBtn.UseVisualStyleBackColor = true;
            this.createClothoideBtn.Click += new System.EventHandler(this.createClothoideBtn_Click);
            // 
            // createEggClothoideBtn
            // 
            this.createEggClothoideBtn.Location = new System.Drawing.Point(85, 473);
            this.createEggClothoideBtn.Name = "createEggClothoideBtn";
            this.createEggClothoideBtn.Size = new System.Drawing.Size(208, 30);
            this.createEggClothoideBtn.TabIndex = 6;
            this.createEggClothoideBtn.Text = "Create Egg Clothoide";
            this.createEggClothoideBtn.UseVisualStyleBackColor = true;
            this.createEggClothoideBtn.Click += new System.EventHandler(this.createEggClothoideBtn_Click);
            // 
            // createArcBtn
            // 
            this.createArcBtn.Location = new System.Drawing.Point(85, 573);
            this.createArcBtn.Name = "createArcBtn";
            this.createArcBtn.Size = new System.Drawing.Size(208, 30);
            this.createArcBtn.TabIndex = 7;
            this.createArcBtn.Text = "Create Arc";
            this.createArcBtn.UseVisualStyleBackColor = true;
            this.createArcBtn.Click += new System.EventHandler(this.createArcBtn_Click);
            // 
            // vendeClothBtn
            // 
            this.vendeClothBtn.Location = new System.Drawing.Point(85, 521);
            this.vendeClothBtn.Name = "vendeClothBtn";
            this.vendeClothBtn.Size = new System.Drawing.Size(208, 30);
            this.vendeClothBtn.TabIndex = 8;
            this.vendeClothBtn.Text = "Create Vende Clothoide";
            this.vendeClothBtn.UseVisualStyleBackColor = true;
            this.vendeClothBtn.Click += new System.EventHandler(this.vendeClothBtn_Click);
            // 
            // importBtn
            // 
            this.importBtn.Location = new System.Drawing.Point(85, 642);
            this.importBtn.Name = "importBtn";
            this.importBtn.Size = new System.Drawing.Size(208, 30);
            this.importBtn.TabIndex = 9;
            this.importBtn.Text = "Import";
            this.importBtn.UseVisualStyleBackColor = true;
            this.importBtn.Click += new System.EventHandler(this.importBtn_Click);
            // 
            // exportBtn
            // 
            this.exportBtn.Location = new System.Drawing.Point(85, 691);
            this.exportBtn.Name = "exportBtn";
            this.exportBtn.Size = new System.Drawing.Size(208, 30);
            this.exportBtn.TabIndex = 10;
            this.exportBtn.Text = "Export";
            this.exportBtn.UseVisualStyleBackColor = true;
            this.exportBtn.Click += new System.EventHandler(this.exportBtn_Click);
            // 
            // exportArcBtn
            // 
            this.exportArcBtn.Location = new System.Drawing.Point(319, 691);
            this.exportArcBtn.Name = "exportArcBtn";
            this.exportArcBtn.Size = new System.Drawing.Size(208, 30);
            this.exportArcBtn.TabIndex = 11;
            this.exportArcBtn.Text = "Export XML";
            this.exportArcBtn.UseVisualStyleBackColor = true;
            this.exportArcBtn.Click += new System.EventHandler(this.exportArcBtn_Click);
            // 
            // exportIdmvuBtn
            // 
            this.exportIdmvuBtn.Location = new System.Drawing.Point(319, 642);
            this.exportIdmvuBtn.Name = "exportIdmvuBtn";
            this.exportIdmvuBtn.Size = new System.Drawing.Size(208, 30);
            this.exportIdmvuBtn.TabIndex = 12;
            this.exportIdmvuBtn.Text = "Export IDMVU";
            this.exportIdmvuBtn.UseVisualStyleBackColor = true;
            this.exportIdmvuBtn.Click += new System.EventHandler(this.button1_Click);
            // 
            // printBtn
            // 
            this.printBtn.Location = new System.Drawing.Point(319, 573);
            this.printBtn.Name = "printBtn";
            this.printBtn.Size = new System.Drawing.Size(208, 30);
            this.printBtn.TabIndex = 13;
            this.printBtn.Text = "Print";
            this.printBtn.UseVisualStyleBackColor = true;
            this.printBtn.Click += new System.EventHandler(this.printBtn_Click);
            // 
            // verbundClothBtn
            // 
            this.verbundClothBtn.Location = new System.Drawing.Point(319, 521);
            this.verbundClothBtn.Name = "verbundClothBtn";
            this.verbundClothBtn.Size = new System.Drawing.Size(208, 30);
            this.verbundClothBtn.TabIndex = 14;
            this.verbundClothBtn.Text = "Create Verbund Clothoide";
            this.verbundClothBtn.UseVisualStyleBackColor = true;
            this.verbundClothBtn.Click += new System.EventHandler(this.verbundClothBtn_Click);
            // 
            // renameAxisBtn
            // 
            this.renameAxisBtn.Location = new System.Drawing.Point(319, 112);
            this.renameAxisBtn.Name = "renameAxisBtn";
            this.renameAxisBtn.Size = new System.Drawing.Size(208, 30);
            this.renameAxisBtn.TabIndex = 15;
            this.renameAxisBtn.Text = "Rename axis";
            this.renameAxisBtn.UseVisualStyleBackColor = true;
            this.renameAxisBtn.Click += new System.EventHandler(this.renameAxisBtn_Click);
            // 
            // setStartPointBtn
            // 
            this.setStartPointBtn.Location = new System.Drawing.Point(319, 242);
            this.setStartPointBtn.Name = "setStartPointBtn";
            this.setStartPointBtn.Size = new System.Drawing.Size(208, 30);
            this.setStartPointBtn.TabIndex = 16;
            this.setStartPointBtn.Text = "Set starting position";
            this.setStartPointBtn.UseVisualStyleBackColor = true;
            this.setStartPointBtn.Click += new System.EventHandler(this.setStartPointBtn_Click);
            // 
            // renameAxisTB
            // 
            this.renameAxisTB.Location = new System.Drawing.Point(319, 77);
            this.renameAxisTB.Name = "renameAxisTB";
            this.renameAxisTB.Size = new System.Drawing.Size(208, 20);
            this.renameAxisTB.TabIndex = 17;
            // 
            // setStartingPointTB
            // 
            this.setStartingPointTB.Location = new System.Drawing.Point(319, 206);
            this.setStartingPointTB.Name = "setStartingPointTB";
            this.setStartingPointTB.Size = new System.Drawing.Size(208, 20);
            this.setStartingPointTB.TabIndex = 18;
            // 
            // AxisDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 746);
            this.Controls.Add(this.setStartingPointTB);
            this.Controls.Add(this.renameAxisTB);
            this.Controls.Add(this.setStartPointBtn);
            this.Controls.Add(this.renameAxisBtn);
            this.Controls.Add(this.verbundClothBtn);
            this.Controls.Add(this.printBtn);
            this.Controls.Add(this.exportIdmvuBtn);
            this.Controls.Add(this.exportArcBtn);
            this.Controls.Add(this.exportBtn);
            this.Controls.Add(this.importBtn);
            this.Controls.Add(this.vendeClothBtn);
            this.Controls.Add(this.createArcBtn);
            this.Controls.Add(this.createEggClothoideBtn);
            this.Controls.Add(this.createClothoideBtn);
            this.Controls.Add(this.deleteEntityBtn);
            this.Controls.Add(this.addEntityBtn);
            this.Controls.Add(this.deleteAxisBtn);
            this.Controls.Add(this.selectAxisBtn);
            this.Controls.Add(this.newAxisBtn);
            this.Name = "AxisDialog";
            this.Text = "AxisDialog";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The handlers without input each set a fixed code and close at once: new axis 1, select
        /// 2, delete axis 3, add entity 4, delete entity 5, clothoid 6, egg clothoid 7, arc 8,
        /// vende clothoid 9, verbund clothoid 15.
        /// </summary>
        private void newAxisBtn_Click(object sender, EventArgs e)
        {
            Operation = 1;
            this.Close();
        }

        private void selectAxisBtn_Click(object sender, EventArgs e)
        {
            Operation = 2;
            this.Close();
        }

        private void deleteAxisBtn_Click(object sender, EventArgs e)
        {
            Operation = 3;
            this.Close();
        }

        private void addEntityBtn_Click(object sender, EventArgs e)
        {
            Operation = 4;
            this.Close();
        }

        private void deleteEntityBtn_Click(object sender, EventArgs e)
        {
            Operation = 5;
            this.Close();
        }

        private void createClothoideBtn_Click(object sender, EventArgs e)
        {
            Operation = 6;
            this.Close();
        }

        private void createEggClothoideBtn_Click(object sender, EventArgs e)
        {
            Operation = 7;
            this.Close();
        }

        private void createArcBtn_Click(object sender, EventArgs e)
        {
            Operation = 8;
            this.Close();
        }

        private void vendeClothBtn_Click(object sender, EventArgs e)
        {
            Operation = 9;
            this.Close();
        }

        private void importBtn_Click(object sender, EventArgs e)
        {
            // The code and path are set only when the file dialog returns OK; on cancel the menu
            // stays open and Operation is unchanged.
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // Limits the picker to files with the .040 extension; export (code 11) uses the same
            // filter.
            openFileDialog1.Filter = "040 format files (*.040)|*.040";
            openFileDialog1.RestoreDirectory = true;
            if(openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK){
                this.filePath = openFileDialog1.FileName;
                Operation = 10;
                this.Close();
            }
        }

        private void exportBtn_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "040 format files (*.040)|*.040";
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.filePath = saveFileDialog1.FileName;
                Operation = 11;
                this.Close();
            }
        }

        /// <summary>
        /// Asks for an .xml target and reports code 12.
        /// </summary>
        private void exportArcBtn_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "XML format files (*.xml)|*.xml";
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.filePath = saveFileDialog1.FileName;
                Operation = 12;
                this.Close();
            }
        }

        /// <summary>
        /// Wired to the "Export IDMVU" button. It uses the same .xml filter as exportArcBtn_Click,
        /// so only code 13 rather than 12 tells the two exports apart.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "XML format files (*.xml)|*.xml";
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.filePath = saveFileDialog1.FileName;
                Operation = 13;
                this.Close();
            }
        }

        /// <summary>
        /// Only asks for a .pdf target path and reports code 14.
        /// </summary>
        private void printBtn_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Pdf format files (*.pdf)|*.pdf";
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.filePath = saveFileDialog1.FileName;
                Operation = 14;
                this.Close();
            }
            
        }

        /// <summary>
        /// Code 15 comes after the file codes in numbering, although the button sits beside the
        /// vende clothoid button on screen.
        /// </summary>
        private void verbundClothBtn_Click(object sender, EventArgs e)
        {
            Operation = 15;
            this.Close();
        }

        private void renameAxisBtn_Click(object sender, EventArgs e)
        {
            // Only a completely empty box is refused, so text of spaces alone passes and becomes
            // the new name.
            if (renameAxisTB.Text.Equals(""))
            {
                MessageBox.Show("Bitte die Textfelder ausfüllen!");
            }
            else {
                Operation = 16;
                StringParameter = renameAxisTB.Text;
                this.Close();
            }
        }

        private void setStartPointBtn_Click(object sender, EventArgs e)
        {
            double d;

            // Commas are turned into dots and the text is parsed with the invariant culture. For
            // example, "12,5" becomes "12.5" and parses as 12.5.
            if (!double.TryParse(setStartingPointTB.Text.Replace(',', '.'), 
            NumberStyles.Any, CultureInfo.InvariantCulture, out d))
            {
                // On bad input the form stays open and neither Operation nor DoubleParameter
                // changes.
                MessageBox.Show("Bitte eine “Zahl” eingeben!");
            }
            else {
                Operation = 17;
                this.DoubleParameter = d;
                this.Close();
            }
        }
    }
}
