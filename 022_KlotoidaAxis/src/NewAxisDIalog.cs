/*
 * Presents a modal command picker for axis construction. Each button handler records in Operation
 * the command the caller should run, stores any argument in StringParameter, DoubleParameter or
 * filePath, and closes the form, so the caller reads these public fields after the dialog returns.
 * File import, export and PDF handlers first ask for a path with an open or save dialog, and they
 * set the command only when the user confirms. The two conversion buttons open separate modal
 * forms, and the LandXML draw button draws at once, without setting a command.
 */
using Klotoida.Axis.Views;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Klotoida.Axis
{
	public class NewAxisDIalog : Form
	{
		/// <summary>
		/// Result read by the caller after closing. It stays NoAction if the window is closed by
		/// its title bar, or after the draw button, because neither sets it.
		/// </summary>
		public AxisCommandType Operation = AxisCommandType.NoAction;
		/// <summary>
		/// Holds the new axis name, set only by renameAxisBtn_Click; otherwise it stays null.
		/// </summary>
		public string StringParameter = null;
		/// <summary>
		/// Holds the parsed start station, set only by changeAxisStartBtn_Click; otherwise it stays
		/// 0.
		/// </summary>
		public double DoubleParameter = 0;
		/// <summary>
		/// Receives the path chosen in a file dialog; it stays an empty string if no file was
		/// confirmed.
		/// </summary>
		public string filePath = "";



		private Button newAxisBtn;
		private Label label1;
		private TextBox axisNameTB;
		private Button renameAxisBtn;
		private Label label2;
		private TextBox axisStartingPointTB;
		private Button changeAxisStartBtn;
		private Button selectAxisBtn;
		private Button deleteAxisBtn;
		private GroupBox groupBox1;
		private PictureBox pictureBox1;
		private Label label4;
		private Button removeEntityBtn;
		private Label label3;
		private Button addEntityBtn;
		private Label label9;
		private Button verbundKurveBtn;
		private PictureBox pictureBox5;
		private Label label8;
		private Button eggClothBtn;
		private PictureBox pictureBox4;
		private Label label7;
		private Button wendeClothBtn;
		private PictureBox pictureBox3;
		private Label label6;
		private Button clothBtn;
		private PictureBox pictureBox2;
		private Label label5;
		private Button arcBtn;
		private GroupBox groupBox2;
		private Label label12;
		private Button importImdvuBtn;
		private Label label11;
		private Button importOkstraBtn;
		private Label label10;
		private Button import40Btn;
		private GroupBox groupBox3;
		private Label label13;
		private Button exportImdvuBtn;
		private Label label14;
		private Button exportOkstraBtn;
		private Label label15;
		private Button export40Btn;
		private Button printBtn;
		private ToolTip toolTip1;
		private Button cancelBtn;
		private GroupBox groupBox4;
		private Label label16;
		private PictureBox pictureBox6;
		private Label label17;
		private Button reverseEntityBtn;
		private Label label18;
		private Button importS40Btn;
		private Label label19;
		private Button exportS40Btn;
		private Label label20;
		private Button landXmlBtn;
		private Label label21;
		private Button exportLandXmlBtn;
		private Button buttonConvertLandXML;
		private Button buttonConvertToLandXML;
		private Button buttonDrawLandXML;
		/// <summary>
		/// Container that owns toolTip1; it is released in Dispose.
		/// </summary>
		private IContainer components = null;
		/// <summary>
		/// InitializeComponent must run first, because the two buttons whose text is replaced here
		/// are created inside it. These assignments overwrite the designer text of both conversion
		/// buttons.
		/// </summary>
		public NewAxisDIalog()
		{
			InitializeComponent();
			buttonConvertLandXML.Text = "LandXML zu DA40/DA21";
			buttonConvertToLandXML.Text = "DA40/DA21 zu LandXML";
		}

		/// <summary>
		/// The element-creation handlers, such as this one, only pick the command; no parameter is
		/// stored with it.
		/// </summary>
		private void arcBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.CreateArc;
			Close();
		}

		private void clothBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.CreateClothoide;
			Close();

		}

		private void wendeClothBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.CreateVendeClothoide;
			Close();

		}

		private void eggClothBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.CreateEggClothoide;
			Close();

		}

		private void verbundKurveBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.CreateVerbundClothoide;
			Close();

		}

		/// <summary>
		/// The filter offers only *.040. If the user cancels the file dialog, no field changes and
		/// this form stays open.
		/// </summary>
		private void import40Btn_Click(object sender, EventArgs e)
		{

			var ch = new OpenFileDialog();
			ch.Filter = "040 format files (*.040)|*.040";
			ch.RestoreDirectory = true;
			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.Import;
				Close();

			}

		}

		private void importOkstraBtn_Click(object sender, EventArgs e)
		{
		}

		private void importImdvuBtn_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Same pattern as the imports but with a SaveFileDialog, so the chosen path may name a
		/// file that does not exist yet.
		/// </summary>
		private void export40Btn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "040 format files (*.040)|*.040";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.Export;
				Close();

			}

		}

		/// <summary>
		/// This handler and exportImdvuBtn_Click use the same *.xml filter. Only the command stored
		/// in Operation tells the caller which format to write.
		/// </summary>
		private void exportOkstraBtn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "XML format files (*.xml)|*.xml";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ExportXml;
				Close();

			}

		}

		private void exportImdvuBtn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "XML format files (*.xml)|*.xml";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ExportIdmvu;
				Close();

			}

		}

		/// <summary>
		/// Stores a .pdf target path with ExportPrint. The caller produces the file.
		/// </summary>
		private void printBtn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "Pdf format files (*.pdf)|*.pdf";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ExportPrint;
				Close();

			}

		}

		private void newAxisBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.NewAxis;
			Close();
		}

		private void renameAxisBtn_Click(object sender, EventArgs e)
		{
			// Only an exactly empty name is refused, so a name of spaces passes. On refusal the
			// form stays open for another try.
			if (axisNameTB.Text == "")
			{
				MessageBox.Show("Bitte die Textfelder ausfüllen!");
				return;
			}
			else
			{
				Operation = AxisCommandType.RenameAxis;
				StringParameter = axisNameTB.Text;
				Close();
			}
		}

		private void changeAxisStartBtn_Click(object sender, EventArgs e)
		{
			double startStation;
			// Commas become dots before parsing with the invariant culture, so either decimal mark
			// is accepted. For example, "12,5" becomes "12.5" and parses to 12.5. Text that
			// already has a dot and a comma, such as "1.000,5", becomes "1.000.5" and fails.
			if (!double.TryParse(axisStartingPointTB.Text.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out startStation))
			{
				MessageBox.Show("Bitte eine “Zahl” eingeben!");
				return;
			}
			else
			{
				Operation = AxisCommandType.SetStartPoint;
				DoubleParameter = startStation;
				Close();
			}
		}

		private void selectAxisBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.SelectAxis;
			Close();
		}

		private void deleteAxisBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.DeleteAxis;
			Close();
		}

		/// <summary>
		/// Resets Operation explicitly, so Cancel reports no command.
		/// </summary>
		private void cancelBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.NoAction;
			Close();
		}

		/// <summary>
		/// The three entity handlers below this one pick commands on existing axis elements; which
		/// element is affected is left to the caller.
		/// </summary>
		private void addEntityBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.AddEntity;
			Close();
		}

		private void removeEntityBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.DeleteEntity;
			Close();
		}

		private void reverseEntityBtn_Click(object sender, EventArgs e)
		{
			Operation = AxisCommandType.ReverseElements;
			Close();
		}

		/// <summary>
		/// Same flow as import40Btn_Click, with the *.S40 filter and the ImportS40 command.
		/// </summary>
		private void importS40Btn_Click(object sender, EventArgs e)
		{
			var ch = new OpenFileDialog();
			ch.Filter = "S40 format files (*.S40)|*.S40";
			ch.RestoreDirectory = true;
			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ImportS40;
				Close();

			}
		}

		private void exportS40Btn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "S40 format files (*.S40)|*.S40";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ExportS40;
				Close();

			}
		}

		/// <summary>
		/// Import and export both filter on *.xml; the two cases differ only by the command chosen.
		/// </summary>
		private void landXmlBtn_Click(object sender, EventArgs e)
		{
			var ch = new OpenFileDialog();
			ch.Filter = "XML format files (*.xml)|*.xml";
			ch.RestoreDirectory = true;
			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ImportLandXML;
				Close();

			}
		}

		private void exportLandXmlBtn_Click(object sender, EventArgs e)
		{
			var ch = new SaveFileDialog();
			ch.Filter = "XML format files (*.xml)|*.xml";
			ch.RestoreDirectory = true;

			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
				Operation = AxisCommandType.ExportLandXml;
				Close();

			}
		}

		/// <summary>
		/// The conversion form runs modally on top of this one. Afterwards this dialog stays open
		/// and Operation is unchanged.
		/// </summary>
		private void buttonConvertLandXML_Click(object sender, EventArgs e)
		{
			var frm = new Views.ConvertLandXMLDialog();
			frm.ShowDialog();
		}

		private void buttonConvertToLandXML_Click(object sender, EventArgs e)
		{
			var frm = new Views.ConvertDAToLandXML();
			frm.ShowDialog();
		}
		/// <summary>
		/// The file is drawn here through FileConverter.MyCommands rather than returned as a
		/// command. filePath is set, but Operation keeps its earlier value, normally NoAction,
		/// before the form closes.
		/// </summary>
		private void buttonDrawLandXML_Click(object sender, EventArgs e)
		{
			var ch = new OpenFileDialog();
			ch.Filter = "XML format files (*.xml)|*.xml";
			ch.RestoreDirectory = true;
			if (ch.ShowDialog() == DialogResult.OK)
			{
				filePath = ch.FileName;
 
                var cmds = new FileConverter.MyCommands();
                cmds.DrawLandXMLFromFile(filePath, true);
                this.Close();
                return;
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// Disposing components also releases toolTip1, which was created with that container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewAxisDIalog));
			this.label1 = new System.Windows.Forms.Label();
			this.axisNameTB = new System.Windows.Forms.TextBox();
			this.renameAxisBtn = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.axisStartingPointTB = new System.Windows.Forms.TextBox();
			this.changeAxisStartBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label17 = new System.Windows.Forms.Label();
			this.reverseEntityBtn = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.verbundKurveBtn = new System.Windows.Forms.Button();
			this.pictureBox5 = new System.Windows.Forms.PictureBox();
			this.label8 = new System.Windows.Forms.Label();
			this.eggClothBtn = new System.Windows.Forms.Button();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label7 = new System.Windows.Forms.Label();
			this.wendeClothBtn = new System.Windows.Forms.Button();
			this.pictureBox3 = new System.Windows.Forms.PictureBox();
			this.label6 = new System.Windows.Forms.Label();
			this.clothBtn = new System.Windows.Forms.Button();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.label5 = new System.Windows.Forms.Label();
			this.arcBtn = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.removeEntityBtn = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.addEntityBtn = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.buttonDrawLandXML = new System.Windows.Forms.Button();
			this.label20 = new System.Windows.Forms.Label();
			this.landXmlBtn = new System.Windows.Forms.Button();
			this.label18 = new System.Windows.Forms.Label();
			this.importS40Btn = new System.Windows.Forms.Button();
			this.label12 = new System.Windows.Forms.Label();
			this.importImdvuBtn = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.importOkstraBtn = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.import40Btn = new System.Windows.Forms.Button();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label21 = new System.Windows.Forms.Label();
			this.exportLandXmlBtn = new System.Windows.Forms.Button();
			this.label19 = new System.Windows.Forms.Label();
			this.exportS40Btn = new System.Windows.Forms.Button();
			this.label13 = new System.Windows.Forms.Label();
			this.exportImdvuBtn = new System.Windows.Forms.Button();
			this.label14 = new System.Windows.Forms.Label();
			this.exportOkstraBtn = new System.Windows.Forms.Button();
			this.label15 = new System.Windows.Forms.Label();
			this.export40Btn = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.printBtn = new System.Windows.Forms.Button();
			this.deleteAxisBtn = new System.Windows.Forms.Button();
			this.selectAxisBtn = new System.Windows.Forms.Button();
			this.newAxisBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label16 = new System.Windows.Forms.Label();
			this.buttonConvertLandXML = new System.Windows.Forms.Button();
			this.buttonConvertToLandXML = new System.Windows.Forms.Button();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(100, 44);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name:";
			// 
			// axisNameTB
			// 
			this.axisNameTB.Location = new System.Drawing.Point(141, 41);
			this.axisNameTB.Name = "axisNameTB";
			this.axisNameTB.Size = new System.Drawing.Size(112, 20);
			this.axisNameTB.TabIndex = 2;
			// 
			// renameAxisBtn
			// 
			this.renameAxisBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.renameAxisBtn.Location = new System.Drawing.Point(259, 35);
			this.renameAxisBtn.Name = "renameAxisBtn";
			this.renameAxisBtn.Size = new System.Drawing.Size(31, 31);
			this.renameAxisBtn.TabIndex = 3;
			this.renameAxisBtn.Text = "OK";
			this.renameAxisBtn.UseVisualStyleBackColor = true;
			this.renameAxisBtn.Click += new System.EventHandler(this.renameAxisBtn_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(100, 81);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(85, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Anfangs-Station:";
			// 
			// axisStartingPointTB
			// 
			this.axisStartingPointTB.Location = new System.Drawing.Point(191, 78);
			this.axisStartingPointTB.Name = "axisStartingPointTB";
			this.axisStartingPointTB.Size = new System.Drawing.Size(62, 20);
			this.axisStartingPointTB.TabIndex = 5;
			// 
			// changeAxisStartBtn
			// 
			this.changeAxisStartBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.changeAxisStartBtn.Location = new System.Drawing.Point(259, 72);
			this.changeAxisStartBtn.Name = "changeAxisStartBtn";
			this.changeAxisStartBtn.Size = new System.Drawing.Size(31, 31);
			this.changeAxisStartBtn.TabIndex = 6;
			this.changeAxisStartBtn.Text = "OK";
			this.changeAxisStartBtn.UseVisualStyleBackColor = true;
			this.changeAxisStartBtn.Click += new System.EventHandler(this.changeAxisStartBtn_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.label17);
			this.groupBox1.Controls.Add(this.reverseEntityBtn);
			this.groupBox1.Controls.Add(this.label9);
			this.groupBox1.Controls.Add(this.verbundKurveBtn);
			this.groupBox1.Controls.Add(this.pictureBox5);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.eggClothBtn);
			this.groupBox1.Controls.Add(this.pictureBox4);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.wendeClothBtn);
			this.groupBox1.Controls.Add(this.pictureBox3);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.clothBtn);
			this.groupBox1.Controls.Add(this.pictureBox2);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.arcBtn);
			this.groupBox1.Controls.Add(this.pictureBox1);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.removeEntityBtn);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.addEntityBtn);
			this.groupBox1.Location = new System.Drawing.Point(23, 368);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(1045, 278);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Achsen-Elemente";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(482, 44);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(92, 13);
			this.label17.TabIndex = 21;
			this.label17.Text = "Reverse elements";
			// 
			// reverseEntityBtn
			// 
			this.reverseEntityBtn.BackgroundImage = global::Klotoida.Properties.Resources.reverse;
			this.reverseEntityBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.reverseEntityBtn.Location = new System.Drawing.Point(445, 35);
			this.reverseEntityBtn.Name = "reverseEntityBtn";
			this.reverseEntityBtn.Size = new System.Drawing.Size(31, 31);
			this.reverseEntityBtn.TabIndex = 20;
			this.toolTip1.SetToolTip(this.reverseEntityBtn, "Achs-Element löschen");
			this.reverseEntityBtn.UseVisualStyleBackColor = true;
			this.reverseEntityBtn.Click += new System.EventHandler(this.reverseEntityBtn_Click);
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label9.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label9.Location = new System.Drawing.Point(851, 83);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(117, 17);
			this.label9.TabIndex = 19;
			this.label9.Text = "Verbund-Kurve";
			// 
			// verbundKurveBtn
			// 
			this.verbundKurveBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.verbundKurveBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.verbundKurveBtn.Location = new System.Drawing.Point(998, 220);
			this.verbundKurveBtn.Name = "verbundKurveBtn";
			this.verbundKurveBtn.Size = new System.Drawing.Size(31, 31);
			this.verbundKurveBtn.TabIndex = 18;
			this.toolTip1.SetToolTip(this.verbundKurveBtn, "Verbund-Kurve zeichnen");
			this.verbundKurveBtn.UseVisualStyleBackColor = true;
			this.verbundKurveBtn.Click += new System.EventHandler(this.verbundKurveBtn_Click);
			// 
			// pictureBox5
			// 
			this.pictureBox5.BackColor = System.Drawing.SystemColors.Control;
			this.pictureBox5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox5.BackgroundImage")));
			this.pictureBox5.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox5.Location = new System.Drawing.Point(854, 105);
			this.pictureBox5.Name = "pictureBox5";
			this.pictureBox5.Size = new System.Drawing.Size(175, 109);
			this.pictureBox5.TabIndex = 17;
			this.pictureBox5.TabStop = false;
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label8.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label8.Location = new System.Drawing.Point(642, 83);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(96, 17);
			this.label8.TabIndex = 16;
			this.label8.Text = "Ei-Klothoide";
			// 
			// eggClothBtn
			// 
			this.eggClothBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.eggClothBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.eggClothBtn.Location = new System.Drawing.Point(789, 220);
			this.eggClothBtn.Name = "eggClothBtn";
			this.eggClothBtn.Size = new System.Drawing.Size(31, 31);
			this.eggClothBtn.TabIndex = 15;
			this.toolTip1.SetToolTip(this.eggClothBtn, "Ei-Klothoide zeichnen");
			this.eggClothBtn.UseVisualStyleBackColor = true;
			this.eggClothBtn.Click += new System.EventHandler(this.eggClothBtn_Click);
			// 
			// pictureBox4
			// 
			this.pictureBox4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox4.BackgroundImage")));
			this.pictureBox4.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox4.Location = new System.Drawing.Point(645, 105);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(175, 109);
			this.pictureBox4.TabIndex = 14;
			this.pictureBox4.TabStop = false;
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label7.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label7.Location = new System.Drawing.Point(434, 83);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(132, 17);
			this.label7.TabIndex = 13;
			this.label7.Text = "Wende-Klothoide";
			// 
			// wendeClothBtn
			// 
			this.wendeClothBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.wendeClothBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.wendeClothBtn.Location = new System.Drawing.Point(581, 220);
			this.wendeClothBtn.Name = "wendeClothBtn";
			this.wendeClothBtn.Size = new System.Drawing.Size(31, 31);
			this.wendeClothBtn.TabIndex = 12;
			this.toolTip1.SetToolTip(this.wendeClothBtn, "Wende-Klothoide zeichnen");
			this.wendeClothBtn.UseVisualStyleBackColor = true;
			this.wendeClothBtn.Click += new System.EventHandler(this.wendeClothBtn_Click);
			// 
			// pictureBox3
			// 
			this.pictureBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox3.BackgroundImage")));
			this.pictureBox3.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox3.Location = new System.Drawing.Point(437, 105);
			this.pictureBox3.Name = "pictureBox3";
			this.pictureBox3.Size = new System.Drawing.Size(175, 109);
			this.pictureBox3.TabIndex = 11;
			this.pictureBox3.TabStop = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label6.Location = new System.Drawing.Point(225, 83);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(76, 17);
			this.label6.TabIndex = 10;
			this.label6.Text = "Klothoide";
			// 
			// clothBtn
			// 
			this.clothBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.clothBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.clothBtn.Location = new System.Drawing.Point(372, 220);
			this.clothBtn.Name = "clothBtn";
			this.clothBtn.Size = new System.Drawing.Size(31, 31);
			this.clothBtn.TabIndex = 9;
			this.toolTip1.SetToolTip(this.clothBtn, "Klothoide zeichnen");
			this.clothBtn.UseVisualStyleBackColor = true;
			this.clothBtn.Click += new System.EventHandler(this.clothBtn_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox2.BackgroundImage")));
			this.pictureBox2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox2.Location = new System.Drawing.Point(228, 105);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(175, 109);
			this.pictureBox2.TabIndex = 8;
			this.pictureBox2.TabStop = false;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label5.Location = new System.Drawing.Point(17, 83);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(54, 17);
			this.label5.TabIndex = 7;
			this.label5.Text = "Bogen";
			// 
			// arcBtn
			// 
			this.arcBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.arcBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.arcBtn.Location = new System.Drawing.Point(164, 220);
			this.arcBtn.Name = "arcBtn";
			this.arcBtn.Size = new System.Drawing.Size(31, 31);
			this.arcBtn.TabIndex = 6;
			this.toolTip1.SetToolTip(this.arcBtn, "Bogen zeichnen");
			this.arcBtn.UseVisualStyleBackColor = true;
			this.arcBtn.Click += new System.EventHandler(this.arcBtn_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
			this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox1.Location = new System.Drawing.Point(20, 105);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(175, 109);
			this.pictureBox1.TabIndex = 5;
			this.pictureBox1.TabStop = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(277, 44);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(85, 13);
			this.label4.TabIndex = 4;
			this.label4.Text = "Element löschen";
			// 
			// removeEntityBtn
			// 
			this.removeEntityBtn.BackgroundImage = global::Klotoida.Properties.Resources.remove;
			this.removeEntityBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.removeEntityBtn.Location = new System.Drawing.Point(240, 35);
			this.removeEntityBtn.Name = "removeEntityBtn";
			this.removeEntityBtn.Size = new System.Drawing.Size(31, 31);
			this.removeEntityBtn.TabIndex = 3;
			this.toolTip1.SetToolTip(this.removeEntityBtn, "Achs-Element löschen");
			this.removeEntityBtn.UseVisualStyleBackColor = true;
			this.removeEntityBtn.Click += new System.EventHandler(this.removeEntityBtn_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(57, 44);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(121, 13);
			this.label3.TabIndex = 2;
			this.label3.Text = "Tangential anschliessen";
			// 
			// addEntityBtn
			// 
			this.addEntityBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.addEntityBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.addEntityBtn.Location = new System.Drawing.Point(20, 35);
			this.addEntityBtn.Name = "addEntityBtn";
			this.addEntityBtn.Size = new System.Drawing.Size(31, 31);
			this.addEntityBtn.TabIndex = 1;
			this.toolTip1.SetToolTip(this.addEntityBtn, "Achs-Element Tangential anschliessen");
			this.addEntityBtn.UseVisualStyleBackColor = true;
			this.addEntityBtn.Click += new System.EventHandler(this.addEntityBtn_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.buttonDrawLandXML);
			this.groupBox2.Controls.Add(this.label20);
			this.groupBox2.Controls.Add(this.landXmlBtn);
			this.groupBox2.Controls.Add(this.label18);
			this.groupBox2.Controls.Add(this.importS40Btn);
			this.groupBox2.Controls.Add(this.label12);
			this.groupBox2.Controls.Add(this.importImdvuBtn);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Controls.Add(this.importOkstraBtn);
			this.groupBox2.Controls.Add(this.label10);
			this.groupBox2.Controls.Add(this.import40Btn);
			this.groupBox2.Location = new System.Drawing.Point(617, 33);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(162, 217);
			this.groupBox2.TabIndex = 10;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Import";
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(53, 184);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(56, 13);
			this.label20.TabIndex = 14;
			this.label20.Text = "Land XML";
			// 
			// landXmlBtn
			// 
			this.landXmlBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.landXmlBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.landXmlBtn.Location = new System.Drawing.Point(16, 175);
			this.landXmlBtn.Name = "landXmlBtn";
			this.landXmlBtn.Size = new System.Drawing.Size(31, 31);
			this.landXmlBtn.TabIndex = 13;
			this.toolTip1.SetToolTip(this.landXmlBtn, "Import LandXML Achsen Format, *.xml");
			this.landXmlBtn.UseVisualStyleBackColor = true;
			this.landXmlBtn.Click += new System.EventHandler(this.landXmlBtn_Click);
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(53, 147);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(26, 13);
			this.label18.TabIndex = 12;
			this.label18.Text = "S40";
			// 
			// importS40Btn
			// 
			this.importS40Btn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.importS40Btn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.importS40Btn.Location = new System.Drawing.Point(16, 138);
			this.importS40Btn.Name = "importS40Btn";
			this.importS40Btn.Size = new System.Drawing.Size(31, 31);
			this.importS40Btn.TabIndex = 11;
			this.toolTip1.SetToolTip(this.importS40Btn, "Import VESTRA Achsen Format, *.s40");
			this.importS40Btn.UseVisualStyleBackColor = true;
			this.importS40Btn.Click += new System.EventHandler(this.importS40Btn_Click);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(53, 110);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(67, 13);
			this.label12.TabIndex = 10;
			this.label12.Text = "IMDVU XML";
			// 
			// importImdvuBtn
			// 
			this.importImdvuBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.importImdvuBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.importImdvuBtn.Location = new System.Drawing.Point(16, 101);
			this.importImdvuBtn.Name = "importImdvuBtn";
			this.importImdvuBtn.Size = new System.Drawing.Size(31, 31);
			this.importImdvuBtn.TabIndex = 9;
			this.toolTip1.SetToolTip(this.importImdvuBtn, "Import IMDVU Format, *.xml");
			this.importImdvuBtn.UseVisualStyleBackColor = true;
			this.importImdvuBtn.Click += new System.EventHandler(this.importImdvuBtn_Click);
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(53, 73);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(76, 13);
			this.label11.TabIndex = 8;
			this.label11.Text = "OKSTRA XML";
			// 
			// importOkstraBtn
			// 
			this.importOkstraBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.importOkstraBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.importOkstraBtn.Enabled = false;
			this.importOkstraBtn.Location = new System.Drawing.Point(16, 64);
			this.importOkstraBtn.Name = "importOkstraBtn";
			this.importOkstraBtn.Size = new System.Drawing.Size(31, 31);
			this.importOkstraBtn.TabIndex = 7;
			this.toolTip1.SetToolTip(this.importOkstraBtn, "Import OKSTRA Achsen Format, *.xml");
			this.importOkstraBtn.UseVisualStyleBackColor = true;
			this.importOkstraBtn.Click += new System.EventHandler(this.importOkstraBtn_Click);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(53, 36);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(52, 13);
			this.label10.TabIndex = 6;
			this.label10.Text = "REB D40";
			// 
			// import40Btn
			// 
			this.import40Btn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.import40Btn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.import40Btn.Location = new System.Drawing.Point(16, 27);
			this.import40Btn.Name = "import40Btn";
			this.import40Btn.Size = new System.Drawing.Size(31, 31);
			this.import40Btn.TabIndex = 5;
			this.toolTip1.SetToolTip(this.import40Btn, "Import REB DA40 Format, *.040, *.d40");
			this.import40Btn.UseVisualStyleBackColor = true;
			this.import40Btn.Click += new System.EventHandler(this.import40Btn_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label21);
			this.groupBox3.Controls.Add(this.exportLandXmlBtn);
			this.groupBox3.Controls.Add(this.label19);
			this.groupBox3.Controls.Add(this.exportS40Btn);
			this.groupBox3.Controls.Add(this.label13);
			this.groupBox3.Controls.Add(this.exportImdvuBtn);
			this.groupBox3.Controls.Add(this.label14);
			this.groupBox3.Controls.Add(this.exportOkstraBtn);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Controls.Add(this.export40Btn);
			this.groupBox3.Location = new System.Drawing.Point(812, 33);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(162, 217);
			this.groupBox3.TabIndex = 11;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Export";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(53, 184);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(56, 13);
			this.label21.TabIndex = 16;
			this.label21.Text = "Land XML";
			// 
			// exportLandXmlBtn
			// 
			this.exportLandXmlBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.exportLandXmlBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.exportLandXmlBtn.Location = new System.Drawing.Point(16, 175);
			this.exportLandXmlBtn.Name = "exportLandXmlBtn";
			this.exportLandXmlBtn.Size = new System.Drawing.Size(31, 31);
			this.exportLandXmlBtn.TabIndex = 15;
			this.toolTip1.SetToolTip(this.exportLandXmlBtn, "Import LandXML Achsen Format, *.xml");
			this.exportLandXmlBtn.UseVisualStyleBackColor = true;
			this.exportLandXmlBtn.Click += new System.EventHandler(this.exportLandXmlBtn_Click);
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(53, 147);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(26, 13);
			this.label19.TabIndex = 12;
			this.label19.Text = "S40";
			// 
			// exportS40Btn
			// 
			this.exportS40Btn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.exportS40Btn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.exportS40Btn.Location = new System.Drawing.Point(16, 138);
			this.exportS40Btn.Name = "exportS40Btn";
			this.exportS40Btn.Size = new System.Drawing.Size(31, 31);
			this.exportS40Btn.TabIndex = 11;
			this.toolTip1.SetToolTip(this.exportS40Btn, "Export VESTRA Achsen Format, *.s40");
			this.exportS40Btn.UseVisualStyleBackColor = true;
			this.exportS40Btn.Click += new System.EventHandler(this.exportS40Btn_Click);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(53, 110);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(67, 13);
			this.label13.TabIndex = 10;
			this.label13.Text = "IMDVU XML";
			// 
			// exportImdvuBtn
			// 
			this.exportImdvuBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.exportImdvuBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.exportImdvuBtn.Location = new System.Drawing.Point(16, 101);
			this.exportImdvuBtn.Name = "exportImdvuBtn";
			this.exportImdvuBtn.Size = new System.Drawing.Size(31, 31);
			this.exportImdvuBtn.TabIndex = 9;
			this.toolTip1.SetToolTip(this.exportImdvuBtn, "Export IMDVU Format, *.xml");
			this.exportImdvuBtn.UseVisualStyleBackColor = true;
			this.exportImdvuBtn.Click += new System.EventHandler(this.exportImdvuBtn_Click);
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(53, 73);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(76, 13);
			this.label14.TabIndex = 8;
			this.label14.Text = "OKSTRA XML";
			// 
			// exportOkstraBtn
			// 
			this.exportOkstraBtn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.exportOkstraBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.exportOkstraBtn.Location = new System.Drawing.Point(16, 64);
			this.exportOkstraBtn.Name = "exportOkstraBtn";
			this.exportOkstraBtn.Size = new System.Drawing.Size(31, 31);
			this.exportOkstraBtn.TabIndex = 7;
			this.toolTip1.SetToolTip(this.exportOkstraBtn, "Export OKSTRA Achsen Format, *.xml");
			this.exportOkstraBtn.UseVisualStyleBackColor = true;
			this.exportOkstraBtn.Click += new System.EventHandler(this.exportOkstraBtn_Click);
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(53, 36);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(52, 13);
			this.label15.TabIndex = 6;
			this.label15.Text = "REB D40";
			// 
			// export40Btn
			// 
			this.export40Btn.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.export40Btn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.export40Btn.Location = new System.Drawing.Point(16, 27);
			this.export40Btn.Name = "export40Btn";
			this.export40Btn.Size = new System.Drawing.Size(31, 31);
			this.export40Btn.TabIndex = 5;
			this.toolTip1.SetToolTip(this.export40Btn, "Export REB DA40 Format, *.040");
			this.export40Btn.UseVisualStyleBackColor = true;
			this.export40Btn.Click += new System.EventHandler(this.export40Btn_Click);
			// 
			// printBtn
			// 
			this.printBtn.BackgroundImage = global::Klotoida.Properties.Resources.pdf__logo;
			this.printBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.printBtn.Location = new System.Drawing.Point(13, 27);
			this.printBtn.Name = "printBtn";
			this.printBtn.Size = new System.Drawing.Size(31, 31);
			this.printBtn.TabIndex = 12;
			this.toolTip1.SetToolTip(this.printBtn, "Achslisten Pdf Print");
			this.printBtn.UseVisualStyleBackColor = true;
			this.printBtn.Click += new System.EventHandler(this.printBtn_Click);
			// 
			// deleteAxisBtn
			// 
			this.deleteAxisBtn.BackgroundImage = global::Klotoida.Properties.Resources.delete;
			this.deleteAxisBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.deleteAxisBtn.Location = new System.Drawing.Point(351, 72);
			this.deleteAxisBtn.Name = "deleteAxisBtn";
			this.deleteAxisBtn.Size = new System.Drawing.Size(31, 31);
			this.deleteAxisBtn.TabIndex = 8;
			this.toolTip1.SetToolTip(this.deleteAxisBtn, "Achse löschen");
			this.deleteAxisBtn.UseVisualStyleBackColor = true;
			this.deleteAxisBtn.Click += new System.EventHandler(this.deleteAxisBtn_Click);
			// 
			// selectAxisBtn
			// 
			this.selectAxisBtn.BackgroundImage = global::Klotoida.Properties.Resources.add_middle;
			this.selectAxisBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.selectAxisBtn.Location = new System.Drawing.Point(351, 35);
			this.selectAxisBtn.Name = "selectAxisBtn";
			this.selectAxisBtn.Size = new System.Drawing.Size(31, 31);
			this.selectAxisBtn.TabIndex = 7;
			this.toolTip1.SetToolTip(this.selectAxisBtn, "Achse aktuell setzen");
			this.selectAxisBtn.UseVisualStyleBackColor = true;
			this.selectAxisBtn.Click += new System.EventHandler(this.selectAxisBtn_Click);
			// 
			// newAxisBtn
			// 
			this.newAxisBtn.BackgroundImage = global::Klotoida.Properties.Resources.add;
			this.newAxisBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.newAxisBtn.Location = new System.Drawing.Point(43, 35);
			this.newAxisBtn.Name = "newAxisBtn";
			this.newAxisBtn.Size = new System.Drawing.Size(31, 31);
			this.newAxisBtn.TabIndex = 0;
			this.toolTip1.SetToolTip(this.newAxisBtn, "Neue Achse");
			this.newAxisBtn.UseVisualStyleBackColor = true;
			this.newAxisBtn.Click += new System.EventHandler(this.newAxisBtn_Click);
			// 
			// cancelBtn
			// 
			this.cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.cancelBtn.Location = new System.Drawing.Point(1001, 677);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(75, 23);
			this.cancelBtn.TabIndex = 13;
			this.cancelBtn.Text = "Cancel";
			this.cancelBtn.UseVisualStyleBackColor = true;
			this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label16);
			this.groupBox4.Controls.Add(this.printBtn);
			this.groupBox4.Location = new System.Drawing.Point(447, 35);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(142, 77);
			this.groupBox4.TabIndex = 14;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Achslisten";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(50, 36);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(47, 13);
			this.label16.TabIndex = 11;
			this.label16.Text = "Pdf Print";
			// 
			// buttonConvertLandXML
			// 
			this.buttonConvertLandXML.Location = new System.Drawing.Point(617, 282);
			this.buttonConvertLandXML.Name = "buttonConvertLandXML";
			this.buttonConvertLandXML.Size = new System.Drawing.Size(146, 23);
			this.buttonConvertLandXML.TabIndex = 0;
			this.buttonConvertLandXML.Text = "Convert LandXML to 21/40";
			this.buttonConvertLandXML.UseVisualStyleBackColor = true;
			this.buttonConvertLandXML.Click += new System.EventHandler(this.buttonConvertLandXML_Click);
			// 
			// buttonConvertToLandXML
			// 
			this.buttonConvertToLandXML.Location = new System.Drawing.Point(617, 321);
			this.buttonConvertToLandXML.Name = "buttonConvertToLandXML";
			this.buttonConvertToLandXML.Size = new System.Drawing.Size(146, 23);
			this.buttonConvertToLandXML.TabIndex = 16;
			this.buttonConvertToLandXML.Text = "Convert 21/40 to LandXML";
			this.buttonConvertToLandXML.UseVisualStyleBackColor = true;
			this.buttonConvertToLandXML.Click += new System.EventHandler(this.buttonConvertToLandXML_Click);
			// 
			// pictureBox6
			// 
			this.pictureBox6.BackgroundImage = global::Klotoida.Properties.Resources._talnorio_logo;
			this.pictureBox6.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.pictureBox6.Location = new System.Drawing.Point(1003, 35);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(65, 41);
			this.pictureBox6.TabIndex = 15;
			this.pictureBox6.TabStop = false;
			// 
			// buttonDrawLandXML
			// 
			this.buttonDrawLandXML.BackgroundImage = global::Klotoida.Properties.Resources.new_document;
			this.buttonDrawLandXML.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.buttonDrawLandXML.Location = new System.Drawing.Point(125, 175);
			this.buttonDrawLandXML.Name = "buttonDrawLandXML";
			this.buttonDrawLandXML.Size = new System.Drawing.Size(31, 31);
			this.buttonDrawLandXML.TabIndex = 15;
			this.toolTip1.SetToolTip(this.buttonDrawLandXML, "Import LandXML Achsen Format, *.xml");
			this.buttonDrawLandXML.UseVisualStyleBackColor = true;
			this.buttonDrawLandXML.Click += new System.EventHandler(this.buttonDrawLandXML_Click);
			// 
			// NewAxisDIalog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1098, 715);
			this.Controls.Add(this.buttonConvertToLandXML);
			this.Controls.Add(this.buttonConvertLandXML);
			this.Controls.Add(this.pictureBox6);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.deleteAxisBtn);
			this.Controls.Add(this.selectAxisBtn);
			this.Controls.Add(this.changeAxisStartBtn);
			this.Controls.Add(this.axisStartingPointTB);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.renameAxisBtn);
			this.Controls.Add(this.axisNameTB);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.newAxisBtn);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "NewAxisDIalog";
			this.Text = "Achsen-Konstruktion";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
