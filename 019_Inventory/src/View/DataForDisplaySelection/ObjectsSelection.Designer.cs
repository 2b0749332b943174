namespace Inventory.View.DataForDisplaySelection {
  partial class ObjectsSelection {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectsSelection));
      this.checkBoxIncludeMainPipes = new System.Windows.Forms.CheckBox();
      this.checkBoxIncludeStatusPipes = new System.Windows.Forms.CheckBox();
      this.buttonCancel = new System.Windows.Forms.Button();
      this.checkBoxIncludeMainShafts = new System.Windows.Forms.CheckBox();
      this.checkBoxIncludeStatusShafts = new System.Windows.Forms.CheckBox();
      this.labelCountMainPipesSelected = new System.Windows.Forms.Label();
      this.labelCountMainShaftsSelected = new System.Windows.Forms.Label();
      this.labelCountStatusShaftsSelected = new System.Windows.Forms.Label();
      this.labelCountStatusPipesSelected = new System.Windows.Forms.Label();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.labelMainPipesSelected = new System.Windows.Forms.Label();
      this.labelMainShaftsSelected = new System.Windows.Forms.Label();
      this.labelStatusPipesSelected = new System.Windows.Forms.Label();
      this.labelStatusShaftsSelected = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.labelStatusShaftsAll = new System.Windows.Forms.Label();
      this.buttonAllObjects = new System.Windows.Forms.Button();
      this.labelCountStatusShaftsAll = new System.Windows.Forms.Label();
      this.labelMainPipesAll = new System.Windows.Forms.Label();
      this.labelCountMainPipesAll = new System.Windows.Forms.Label();
      this.labelCountStatusPipesAll = new System.Windows.Forms.Label();
      this.labelMainShaftsAll = new System.Windows.Forms.Label();
      this.labelStatusPipesAll = new System.Windows.Forms.Label();
      this.labelCountMainShaftsAll = new System.Windows.Forms.Label();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.listBoxObjects = new System.Windows.Forms.ListBox();
      this.buttonSelectedObjects = new System.Windows.Forms.Button();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.groupBox2.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.SuspendLayout();
      // 
      // checkBoxIncludeMainPipes
      // 
      this.checkBoxIncludeMainPipes.AutoSize = true;
      this.checkBoxIncludeMainPipes.Checked = true;
      this.checkBoxIncludeMainPipes.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxIncludeMainPipes.Location = new System.Drawing.Point(34, 20);
      this.checkBoxIncludeMainPipes.Name = "checkBoxIncludeMainPipes";
      this.checkBoxIncludeMainPipes.Size = new System.Drawing.Size(77, 17);
      this.checkBoxIncludeMainPipes.TabIndex = 2;
      this.checkBoxIncludeMainPipes.Text = "Main pipes";
      this.checkBoxIncludeMainPipes.UseVisualStyleBackColor = true;
      // 
      // checkBoxIncludeStatusPipes
      // 
      this.checkBoxIncludeStatusPipes.AutoSize = true;
      this.checkBoxIncludeStatusPipes.Checked = true;
      this.checkBoxIncludeStatusPipes.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxIncludeStatusPipes.Location = new System.Drawing.Point(164, 20);
      this.checkBoxIncludeStatusPipes.Name = "checkBoxIncludeStatusPipes";
      this.checkBoxIncludeStatusPipes.Size = new System.Drawing.Size(84, 17);
      this.checkBoxIncludeStatusPipes.TabIndex = 3;
      this.checkBoxIncludeStatusPipes.Text = "Status pipes";
      this.checkBoxIncludeStatusPipes.UseVisualStyleBackColor = true;
      // 
      // buttonCancel
      // 
      this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonCancel.Location = new System.Drawing.Point(241, 334);
      this.buttonCancel.Name = "buttonCancel";
      this.buttonCancel.Size = new System.Drawing.Size(75, 23);
      this.buttonCancel.TabIndex = 5;
      this.buttonCancel.Text = "Cancel";
      this.buttonCancel.UseVisualStyleBackColor = true;
      this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
      // 
      // checkBoxIncludeMainShafts
      // 
      this.checkBoxIncludeMainShafts.AutoSize = true;
      this.checkBoxIncludeMainShafts.Checked = true;
      this.checkBoxIncludeMainShafts.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxIncludeMainShafts.Location = new System.Drawing.Point(34, 43);
      this.checkBoxIncludeMainShafts.Name = "checkBoxIncludeMainShafts";
      this.checkBoxIncludeMainShafts.Size = new System.Drawing.Size(80, 17);
      this.checkBoxIncludeMainShafts.TabIndex = 9;
      this.checkBoxIncludeMainShafts.Text = "Main shafts";
      this.checkBoxIncludeMainShafts.UseVisualStyleBackColor = true;
      // 
      // checkBoxIncludeStatusShafts
      // 
      this.checkBoxIncludeStatusShafts.AutoSize = true;
      this.checkBoxIncludeStatusShafts.Checked = true;
      this.checkBoxIncludeStatusShafts.CheckState = System.Windows.Forms.CheckState.Checked;
      this.checkBoxIncludeStatusShafts.Location = new System.Drawing.Point(164, 43);
      this.checkBoxIncludeStatusShafts.Name = "checkBoxIncludeStatusShafts";
      this.checkBoxIncludeStatusShafts.Size = new System.Drawing.Size(87, 17);
      this.checkBoxIncludeStatusShafts.TabIndex = 10;
      this.checkBoxIncludeStatusShafts.Text = "Status shafts";
      this.checkBoxIncludeStatusShafts.UseVisualStyleBackColor = true;
      // 
      // labelCountMainPipesSelected
      // 
      this.labelCountMainPipesSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountMainPipesSelected.AutoSize = true;
      this.labelCountMainPipesSelected.Location = new System.Drawing.Point(87, 95);
      this.labelCountMainPipesSelected.Name = "labelCountMainPipesSelected";
      this.labelCountMainPipesSelected.Size = new System.Drawing.Size(37, 13);
      this.labelCountMainPipesSelected.TabIndex = 11;
      this.labelCountMainPipesSelected.Text = "( 134 )";
      // 
      // labelCountMainShaftsSelected
      // 
      this.labelCountMainShaftsSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountMainShaftsSelected.AutoSize = true;
      this.labelCountMainShaftsSelected.Location = new System.Drawing.Point(87, 114);
      this.labelCountMainShaftsSelected.Name = "labelCountMainShaftsSelected";
      this.labelCountMainShaftsSelected.Size = new System.Drawing.Size(37, 13);
      this.labelCountMainShaftsSelected.TabIndex = 12;
      this.labelCountMainShaftsSelected.Text = "( 134 )";
      // 
      // labelCountStatusShaftsSelected
      // 
      this.labelCountStatusShaftsSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountStatusShaftsSelected.AutoSize = true;
      this.labelCountStatusShaftsSelected.Location = new System.Drawing.Point(87, 165);
      this.labelCountStatusShaftsSelected.Name = "labelCountStatusShaftsSelected";
      this.labelCountStatusShaftsSelected.Size = new System.Drawing.Size(43, 13);
      this.labelCountStatusShaftsSelected.TabIndex = 14;
      this.labelCountStatusShaftsSelected.Text = "136872";
      // 
      // labelCountStatusPipesSelected
      // 
      this.labelCountStatusPipesSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountStatusPipesSelected.AutoSize = true;
      this.labelCountStatusPipesSelected.Location = new System.Drawing.Point(87, 146);
      this.labelCountStatusPipesSelected.Name = "labelCountStatusPipesSelected";
      this.labelCountStatusPipesSelected.Size = new System.Drawing.Size(37, 13);
      this.labelCountStatusPipesSelected.TabIndex = 13;
      this.labelCountStatusPipesSelected.Text = "( 134 )";
      // 
      // labelMainPipesSelected
      // 
      this.labelMainPipesSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelMainPipesSelected.AutoSize = true;
      this.labelMainPipesSelected.Location = new System.Drawing.Point(6, 95);
      this.labelMainPipesSelected.Margin = new System.Windows.Forms.Padding(3);
      this.labelMainPipesSelected.Name = "labelMainPipesSelected";
      this.labelMainPipesSelected.Size = new System.Drawing.Size(58, 13);
      this.labelMainPipesSelected.TabIndex = 16;
      this.labelMainPipesSelected.Text = "Main pipes";
      // 
      // labelMainShaftsSelected
      // 
      this.labelMainShaftsSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelMainShaftsSelected.AutoSize = true;
      this.labelMainShaftsSelected.Location = new System.Drawing.Point(6, 114);
      this.labelMainShaftsSelected.Margin = new System.Windows.Forms.Padding(3);
      this.labelMainShaftsSelected.Name = "labelMainShaftsSelected";
      this.labelMainShaftsSelected.Size = new System.Drawing.Size(61, 13);
      this.labelMainShaftsSelected.TabIndex = 17;
      this.labelMainShaftsSelected.Text = "Main shafts";
      // 
      // labelStatusPipesSelected
      // 
      this.labelStatusPipesSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelStatusPipesSelected.AutoSize = true;
      this.labelStatusPipesSelected.Location = new System.Drawing.Point(6, 146);
      this.labelStatusPipesSelected.Margin = new System.Windows.Forms.Padding(3);
      this.labelStatusPipesSelected.Name = "labelStatusPipesSelected";
      this.labelStatusPipesSelected.Size = new System.Drawing.Size(65, 13);
      this.labelStatusPipesSelected.TabIndex = 18;
      this.labelStatusPipesSelected.Text = "Status pipes";
      // 
      // labelStatusShaftsSelected
      // 
      this.labelStatusShaftsSelected.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelStatusShaftsSelected.AutoSize = true;
      this.labelStatusShaftsSelected.Location = new System.Drawing.Point(6, 165);
      this.labelStatusShaftsSelected.Margin = new System.Windows.Forms.Padding(3);
      this.labelStatusShaftsSelected.Name = "labelStatusShaftsSelected";
      this.labelStatusShaftsSelected.Size = new System.Drawing.Size(68, 13);
      this.labelStatusShaftsSelected.TabIndex = 19;
      this.labelStatusShaftsSelected.Text = "Status shafts";
      // 
      // groupBox2
      // 
      this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right))));
      this.groupBox2.Controls.Add(this.labelStatusShaftsAll);
      this.groupBox2.Controls.Add(this.buttonAllObjects);
      this.groupBox2.Controls.Add(this.labelCountStatusShaftsAll);
      this.groupBox2.Controls.Add(this.labelMainPipesAll);
      this.groupBox2.Controls.Add(this.labelCountMainPipesAll);
      this.groupBox2.Controls.Add(this.labelCountStatusPipesAll);
      this.groupBox2.Controls.Add(this.labelMainShaftsAll);
      this.groupBox2.Controls.Add(this.labelStatusPipesAll);
      this.groupBox2.Controls.Add(this.labelCountMainShaftsAll);
      this.groupBox2.Location = new System.Drawing.Point(170, 90);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(151, 233);
      this.groupBox2.TabIndex = 21;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "All objects";
      // 
      // labelStatusShaftsAll
      // 
      this.labelStatusShaftsAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelStatusShaftsAll.AutoSize = true;
      this.labelStatusShaftsAll.Location = new System.Drawing.Point(6, 165);
      this.labelStatusShaftsAll.Margin = new System.Windows.Forms.Padding(3);
      this.labelStatusShaftsAll.Name = "labelStatusShaftsAll";
      this.labelStatusShaftsAll.Size = new System.Drawing.Size(68, 13);
      this.labelStatusShaftsAll.TabIndex = 27;
      this.labelStatusShaftsAll.Text = "Status shafts";
      // 
      // buttonAllObjects
      // 
      this.buttonAllObjects.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.buttonAllObjects.Location = new System.Drawing.Point(40, 187);
      this.buttonAllObjects.Name = "buttonAllObjects";
      this.buttonAllObjects.Size = new System.Drawing.Size(70, 40);
      this.buttonAllObjects.TabIndex = 8;
      this.buttonAllObjects.Text = "Select";
      this.buttonAllObjects.UseVisualStyleBackColor = true;
      this.buttonAllObjects.Click += new System.EventHandler(this.buttonAllObjects_Click);
      // 
      // labelCountStatusShaftsAll
      // 
      this.labelCountStatusShaftsAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountStatusShaftsAll.AutoSize = true;
      this.labelCountStatusShaftsAll.Location = new System.Drawing.Point(87, 165);
      this.labelCountStatusShaftsAll.Name = "labelCountStatusShaftsAll";
      this.labelCountStatusShaftsAll.Size = new System.Drawing.Size(43, 13);
      this.labelCountStatusShaftsAll.TabIndex = 23;
      this.labelCountStatusShaftsAll.Text = "136872";
      // 
      // labelMainPipesAll
      // 
      this.labelMainPipesAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelMainPipesAll.AutoSize = true;
      this.labelMainPipesAll.Location = new System.Drawing.Point(6, 95);
      this.labelMainPipesAll.Margin = new System.Windows.Forms.Padding(3);
      this.labelMainPipesAll.Name = "labelMainPipesAll";
      this.labelMainPipesAll.Size = new System.Drawing.Size(58, 13);
      this.labelMainPipesAll.TabIndex = 24;
      this.labelMainPipesAll.Text = "Main pipes";
      // 
      // labelCountMainPipesAll
      // 
      this.labelCountMainPipesAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountMainPipesAll.AutoSize = true;
      this.labelCountMainPipesAll.Location = new System.Drawing.Point(87, 95);
      this.labelCountMainPipesAll.Name = "labelCountMainPipesAll";
      this.labelCountMainPipesAll.Size = new System.Drawing.Size(37, 13);
      this.labelCountMainPipesAll.TabIndex = 20;
      this.labelCountMainPipesAll.Text = "( 134 )";
      // 
      // labelCountStatusPipesAll
      // 
      this.labelCountStatusPipesAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountStatusPipesAll.AutoSize = true;
      this.labelCountStatusPipesAll.Location = new System.Drawing.Point(87, 146);
      this.labelCountStatusPipesAll.Name = "labelCountStatusPipesAll";
      this.labelCountStatusPipesAll.Size = new System.Drawing.Size(37, 13);
      this.labelCountStatusPipesAll.TabIndex = 22;
      this.labelCountStatusPipesAll.Text = "( 134 )";
      // 
      // labelMainShaftsAll
      // 
      this.labelMainShaftsAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelMainShaftsAll.AutoSize = true;
      this.labelMainShaftsAll.Location = new System.Drawing.Point(6, 114);
      this.labelMainShaftsAll.Margin = new System.Windows.Forms.Padding(3);
      this.labelMainShaftsAll.Name = "labelMainShaftsAll";
      this.labelMainShaftsAll.Size = new System.Drawing.Size(61, 13);
      this.labelMainShaftsAll.TabIndex = 25;
      this.labelMainShaftsAll.Text = "Main shafts";
      // 
      // labelStatusPipesAll
      // 
      this.labelStatusPipesAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelStatusPipesAll.AutoSize = true;
      this.labelStatusPipesAll.Location = new System.Drawing.Point(6, 146);
      this.labelStatusPipesAll.Margin = new System.Windows.Forms.Padding(3);
      this.labelStatusPipesAll.Name = "labelStatusPipesAll";
      this.labelStatusPipesAll.Size = new System.Drawing.Size(65, 13);
      this.labelStatusPipesAll.TabIndex = 26;
      this.labelStatusPipesAll.Text = "Status pipes";
      // 
      // labelCountMainShaftsAll
      // 
      this.labelCountMainShaftsAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
      this.labelCountMainShaftsAll.AutoSize = true;
      this.labelCountMainShaftsAll.Location = new System.Drawing.Point(87, 114);
      this.labelCountMainShaftsAll.Name = "labelCountMainShaftsAll";
      this.labelCountMainShaftsAll.Size = new System.Drawing.Size(37, 13);
      this.labelCountMainShaftsAll.TabIndex = 21;
      this.labelCountMainShaftsAll.Text = "( 134 )";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.listBoxObjects);
      this.groupBox1.Controls.Add(this.buttonSelectedObjects);
      this.groupBox1.Controls.Add(this.labelStatusShaftsSelected);
      this.groupBox1.Controls.Add(this.labelCountStatusShaftsSelected);
      this.groupBox1.Controls.Add(this.labelMainPipesSelected);
      this.groupBox1.Controls.Add(this.labelCountStatusPipesSelected);
      this.groupBox1.Controls.Add(this.labelStatusPipesSelected);
      this.groupBox1.Controls.Add(this.labelCountMainShaftsSelected);
      this.groupBox1.Controls.Add(this.labelMainShaftsSelected);
      this.groupBox1.Controls.Add(this.labelCountMainPipesSelected);
      this.groupBox1.Location = new System.Drawing.Point(12, 90);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(144, 233);
      this.groupBox1.TabIndex = 20;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Selected objects";
      // 
      // listBoxObjects
      // 
      this.listBoxObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.listBoxObjects.FormattingEnabled = true;
      this.listBoxObjects.Location = new System.Drawing.Point(6, 19);
      this.listBoxObjects.Name = "listBoxObjects";
      this.listBoxObjects.ScrollAlwaysVisible = true;
      this.listBoxObjects.Size = new System.Drawing.Size(132, 56);
      this.listBoxObjects.TabIndex = 0;
      // 
      // buttonSelectedObjects
      // 
      this.buttonSelectedObjects.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
      this.buttonSelectedObjects.Location = new System.Drawing.Point(37, 187);
      this.buttonSelectedObjects.Name = "buttonSelectedObjects";
      this.buttonSelectedObjects.Size = new System.Drawing.Size(70, 40);
      this.buttonSelectedObjects.TabIndex = 7;
      this.buttonSelectedObjects.Text = "Select";
      this.buttonSelectedObjects.UseVisualStyleBackColor = true;
      this.buttonSelectedObjects.Click += new System.EventHandler(this.buttonSelectedObjects_Click);
      // 
      // groupBox3
      // 
      this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox3.Controls.Add(this.checkBoxIncludeMainPipes);
      this.groupBox3.Controls.Add(this.checkBoxIncludeMainShafts);
      this.groupBox3.Controls.Add(this.checkBoxIncludeStatusPipes);
      this.groupBox3.Controls.Add(this.checkBoxIncludeStatusShafts);
      this.groupBox3.Location = new System.Drawing.Point(12, 12);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(309, 72);
      this.groupBox3.TabIndex = 22;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Include objects";
      // 
      // ObjectsSelection
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(333, 369);
      this.Controls.Add(this.groupBox3);
      this.Controls.Add(this.groupBox2);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.buttonCancel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(349, 408);
      this.Name = "ObjectsSelection";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Select objects";
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.ResumeLayout(false);

    }

    private System.Windows.Forms.CheckBox checkBoxIncludeMainPipes;
    private System.Windows.Forms.CheckBox checkBoxIncludeStatusPipes;
    private System.Windows.Forms.Button buttonCancel;
    private System.Windows.Forms.CheckBox checkBoxIncludeMainShafts;
    private System.Windows.Forms.CheckBox checkBoxIncludeStatusShafts;
    private System.Windows.Forms.Label labelCountMainPipesSelected;
    private System.Windows.Forms.Label labelCountMainShaftsSelected;
    private System.Windows.Forms.Label labelCountStatusShaftsSelected;
    private System.Windows.Forms.Label labelCountStatusPipesSelected;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Label labelMainPipesSelected;
    private System.Windows.Forms.Label labelMainShaftsSelected;
    private System.Windows.Forms.Label labelStatusPipesSelected;
    private System.Windows.Forms.Label labelStatusShaftsSelected;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label labelStatusShaftsAll;
    private System.Windows.Forms.Button buttonAllObjects;
    private System.Windows.Forms.Label labelMainPipesAll;
    private System.Windows.Forms.Label labelCountMainPipesAll;
    private System.Windows.Forms.Label labelCountStatusPipesAll;
    private System.Windows.Forms.Label labelMainShaftsAll;
    private System.Windows.Forms.Label labelStatusPipesAll;
    private System.Windows.Forms.Label labelCountMainShaftsAll;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ListBox listBoxObjects;
    private System.Windows.Forms.Button buttonSelectedObjects;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Label labelCountStatusShaftsAll;
  }
}
