/*
 * Looks through one block's attribute in the drawing for values that occur more than once, as this
 * dialog's title states. The block and attribute are chosen from two drop-down lists filled by the
 * manager, with optional start values from the constructor. The Check button asks the drawing for
 * entries of the form "text|count" and shows them in two columns. If no entries come back, a
 * message label appears instead. The last choices can be read back through Blockname and
 * Attributename.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELBEBEX
{
	public class Dlg123BLOCKPRUEF : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cmbBlocks;
		private System.Windows.Forms.ComboBox cmbAttributes;
		private System.Windows.Forms.ListView lstResult;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnCheck;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.Label lblNoResult;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		// Diese Variablen sind NICHT Teil des Designers!
		ComManager	m_pComMgr;

		/// <summary>
		/// Hold the current choice; they are null at first unless start values were passed in.
		/// </summary>
		string			m_strBlock;
		string			m_strAttribute;

		public Dlg123BLOCKPRUEF(ComManager pComMgr)
		{
			InitializeComponent();
			m_pComMgr			= pComMgr;
			m_strBlock			= null;
			m_strAttribute		= null;
			InitComboboxes();
		}
		public Dlg123BLOCKPRUEF(ComManager pComMgr, string strStartBlock, string strStartAttribute)
		{
			InitializeComponent();
			m_pComMgr			= pComMgr;
			m_strBlock			= strStartBlock;
			m_strAttribute		= strStartAttribute;
			InitComboboxes();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Designer generierter Code

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Dlg123BLOCKPRUEF));
			this.cmbBlocks = new System.Windows.Forms.ComboBox();
			this.cmbAttributes = new System.Windows.Forms.ComboBox();
			this.lstResult = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.btnClose = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.btnCheck = new System.Windows.Forms.Button();
			this.lblNoResult = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmbBlocks
			// 
			this.cmbBlocks.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBlocks.Location = new System.Drawing.Point(52, 7);
			this.cmbBlocks.Name = "cmbBlocks";
			this.cmbBlocks.Size = new System.Drawing.Size(121, 21);
			this.cmbBlocks.TabIndex = 1;
			// 
			// cmbAttributes
			// 
			this.cmbAttributes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbAttributes.Location = new System.Drawing.Point(249, 7);
			this.cmbAttributes.Name = "cmbAttributes";
			this.cmbAttributes.Size = new System.Drawing.Size(121, 21);
			this.cmbAttributes.TabIndex = 3;
			this.cmbAttributes.SelectedIndexChanged += new System.EventHandler(this.cmbAttributes_SelectedIndexChanged);
			// 
			// lstResult
			// 
			this.lstResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lstResult.AutoArrange = false;
			this.lstResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.columnHeader1,
				this.columnHeader2});
			this.lstResult.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lstResult.Location = new System.Drawing.Point(7, 36);
			this.lstResult.Name = "lstResult";
			this.lstResult.Size = new System.Drawing.Size(450, 301);
			this.lstResult.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstResult.TabIndex = 5;
			this.lstResult.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Attribut Text";
			this.columnHeader1.Width = 341;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Anzahl";
			this.columnHeader2.Width = 105;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnClose.Location = new System.Drawing.Point(382, 344);
			this.btnClose.Name = "btnClose";
			this.btnClose.TabIndex = 6;
			this.btnClose.Text = "Schließen";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(7, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Block:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(193, 7);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 21);
			this.label2.TabIndex = 2;
			this.label2.Text = "Attribut:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnCheck
			// 
			this.btnCheck.Location = new System.Drawing.Point(382, 6);
			this.btnCheck.Name = "btnCheck";
			this.btnCheck.TabIndex = 4;
			this.btnCheck.Text = "Prüfen";
			this.btnCheck.Click += new System.EventHandler(this.btnCheck_Click);
			// 
			// lblNoResult
			// 
			this.lblNoResult.BackColor = System.Drawing.Color.FromArgb(255, 255, 128);
			this.lblNoResult.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblNoResult.Location = new System.Drawing.Point(106, 107);
			this.lblNoResult.Name = "lblNoResult";
			this.lblNoResult.Size = new System.Drawing.Size(254, 84);
			this.lblNoResult.TabIndex = 7;
			this.lblNoResult.Text = "Alle Blöcke # haben unterschiedliche Werte im Attribut #.";
			this.lblNoResult.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblNoResult.Visible = false;
			// 
			// Dlg123BLOCKPRUEF
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(465, 374);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblNoResult,
				this.btnCheck,
				this.label2,
				this.label1,
				this.btnClose,
				this.lstResult,
				this.cmbAttributes,
				this.cmbBlocks});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dlg123BLOCKPRUEF";
			this.ShowInTaskbar = false;
			this.Text = "Blöcke nach doppelten Einträgen durchsuchen";
			this.ResumeLayout(false);
		}

		#endregion
		/// <summary>
		/// If the drawing has no blocks, every control is disabled and the lists stay empty.
		/// Otherwise the start block is selected, or the first block if it is missing or null.
		/// </summary>
		private void InitComboboxes()
		{
		// Combobox Blöcke initialisieren
			System.Collections.ArrayList	coll = m_pComMgr.GetBlockNames();
			if (coll.Count == 0)
			{
				MessageBox.Show("Es befinden sich keine Blöcke in der Zeichnung");

				cmbBlocks.Enabled		= false;
				cmbAttributes.Enabled	= false;
				btnCheck.Enabled		= false;
				lstResult.Enabled		= false;
				return;
			}
			for (int i = 0; i < coll.Count; i++)
				cmbBlocks.Items.Add(coll[i]);

			if (m_strBlock != null)
			{
			// übergebenen Startwert setzen
				int		index			= cmbBlocks.Items.IndexOf(m_strBlock);
				cmbBlocks.SelectedIndex	= index < 0 ? 0 : index;
			}
			else
			{
				cmbBlocks.SelectedIndex	= 0;
			}

		// Combobox Attribute initialisieren
			UpdateAttributes();
			// The block handler is attached only after the first selection and attribute fill, so
			// that the start selection does not run UpdateAttributes a second time.
			cmbBlocks.SelectedIndexChanged		+= new System.EventHandler(cmbBlocks_SelectedIndexChanged);
		}
		
		/// <summary>
		/// Refills the attributes for the block shown. The previous attribute name stays selected
		/// if the new block has it; otherwise the first attribute is selected. Setting
		/// SelectedIndex raises cmbAttributes_SelectedIndexChanged, which stores the attribute
		/// name.
		/// </summary>
		private void UpdateAttributes()
		{
			cmbAttributes.Items.Clear();
			m_strBlock							= cmbBlocks.Text;
			System.Collections.ArrayList	coll = m_pComMgr.GetAttributesOfBlock(m_strBlock);
			for (int i = 0; i < coll.Count; i++)
				cmbAttributes.Items.Add(coll[i]);
			if (coll.Count == 0)
				return;

			if (m_strAttribute != null)
			{
			// übergebenen Startwert setzen
				int		index			= cmbAttributes.Items.IndexOf(m_strAttribute);
				cmbAttributes.SelectedIndex	= index < 0 ? 0 : index;
			}
			else
			{
				cmbAttributes.SelectedIndex	= 0;
			}
		}

		private void cmbBlocks_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateAttributes();
		}

		private void cmbAttributes_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_strAttribute = cmbAttributes.Text;
		}

		private void btnCheck_Click(object sender, System.EventArgs e)
		{
			lstResult.Items.Clear();
			lblNoResult.Visible = false;

			object	attrMultiples	= m_pComMgr.IDwg.GetBlockAttributeMultiples(m_strBlock, m_strAttribute);
			Array	objArray		= (Array) attrMultiples;

			for (int i = 0; i < objArray.Length; i++)
			{
				string	entry				= objArray.GetValue(i).ToString();
				// The text is split at the last '|', so a text that contains '|' itself stays
				// whole. Example: "A|B|3" gives text "A|B" and count "3".
				int		pos				= entry.LastIndexOf("|");
				string	attrText		= entry.Substring(0, pos);
				string	attrMultiply	= entry.Substring(pos + 1);

				ListViewItem	item	= new ListViewItem(attrText);
				item.SubItems.Add(attrMultiply);
				lstResult.Items.Add(item);
			}
			if (objArray.Length == 0)
			{
				// The placeholder text is replaced with the block and attribute that were checked.
				lblNoResult.Text =	"Alle Blöcke '" + m_strBlock + 
					"' haben unterschiedliche Werte im Attribut '" + m_strAttribute + "'.";
				lblNoResult.Visible	= true;
			}
		}
		/// <summary>
		/// Give the caller the last block and attribute chosen, which can be passed back as start
		/// values to the second constructor.
		/// </summary>
		public string Blockname
		{
			get
			{
				return m_strBlock;
			}
		}
		public string Attributename
		{
			get
			{
				return m_strAttribute;
			}
		}
	}
} // end Dlg123BLOCKPRUEF
