/*
 * Lets the user set how cross-sections are laid out in a grid: fill order, how many go in a row or
 * column before wrapping, and the row and column spacing. C123DA66IMPORT loads these four values
 * from a defaults store and opens the modal CDlg123QS_Grid dialog with them. After OK, it reads
 * them back through GetData, passes them to IQSectMultiInsert and saves them as the new defaults.
 * The dialog changes its own copies only when all three text fields parse. C123ViewComboBoxItem is
 * a separate list item that shows its description as its text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WELBEBEX
{
	/// <summary>
	/// A ComboBox shows an item by its ToString text, so it shows the description. Description can
	/// only be set, and ToString returns null until it is.
	/// </summary>
	internal class C123ViewComboBoxItem
	{
		private string m_cDescription;

		private int m_iIndex;

		public override string ToString()
		{
			return m_cDescription;
		}

		public string Description {set {m_cDescription = value;}}

		public int Index {get {return m_iIndex;} set {m_iIndex = value;}}
	}
/// <summary>
/// Zusammenfassung für CDlg123QS_Grid.
/// </summary>
	public class CDlg123QS_Grid : System.Windows.Forms.Form
	{
		/// <summary>
		/// ID der Hilfeseite
		/// </summary>
		private const short C123HELP_QSECT_DRAW_SURFACE = 76;

		/// <summary>
		/// Zustand des Dialogfeldes. true, wenn innerhalb einer Ereignisbehandlungsroutine Werte im Dialogfeld gesetzt werden.
		/// </summary>
		private bool m_bIsUpdating;
		/// <summary>
		/// These four values start as the constructor arguments and are replaced only by an Ok
		/// click whose input parses. GetData returns them, so after Cancel the caller gets the
		/// values it passed in.
		/// </summary>
		private bool m_bFillRowsFirst;
		private short m_iMaxRowsCols;
		private double m_dRowDistance;
		private double m_dColumnDistance;
		private ComManager m_pComMgr;

		private System.Windows.Forms.ToolTip ToolTip;

		#region "Variablen"
		internal System.Windows.Forms.Button btnHelp;
		internal System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.CheckBox chkFillRowsFirst;
		private System.Windows.Forms.CheckBox chkFillColumnsFirst;
		internal System.Windows.Forms.Label lblMaxRowsCols;
		internal System.Windows.Forms.TextBox txtRowDistance;
		internal System.Windows.Forms.Label lblRowDistance;
		internal System.Windows.Forms.TextBox txtColDistance;
		internal System.Windows.Forms.Label lblColDistance;
		internal System.Windows.Forms.TextBox txtMaxRowsCols;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>   
		private System.ComponentModel.IContainer components;
		#endregion

		/// <summary>
		/// Konstruktor
		/// </summary>
		public CDlg123QS_Grid(ComManager pComMgr, bool bFillRowsFirst, short iMaxRowCols, double dRowDistance, double dColumnDistance) :base()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();

			m_pComMgr = pComMgr;
			m_bFillRowsFirst = bFillRowsFirst;
			m_iMaxRowsCols = iMaxRowCols;
			m_dRowDistance = dRowDistance;
			m_dColumnDistance = dColumnDistance;

			// Both buttons have AutoCheck off, so clicks never change Checked. The ShowMode
			// methods set both checked states and the label text for the chosen mode.
			if(m_bFillRowsFirst)
			{
				ShowModeFillRowsFirst();
			}
			else
			{
				ShowModeFillColumnsFirst();
			}

			txtMaxRowsCols.Text = m_iMaxRowsCols.ToString();
			txtRowDistance.Text = m_dRowDistance.ToString(ComManager.DistanceMask);
			txtColDistance.Text = m_dColumnDistance.ToString(ComManager.DistanceMask);

			m_bIsUpdating = false;
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlg123QS_Grid));
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtRowDistance = new System.Windows.Forms.TextBox();
			this.lblRowDistance = new System.Windows.Forms.Label();
			this.txtColDistance = new System.Windows.Forms.TextBox();
			this.lblColDistance = new System.Windows.Forms.Label();
			this.txtMaxRowsCols = new System.Windows.Forms.TextBox();
			this.lblMaxRowsCols = new System.Windows.Forms.Label();
			this.chkFillRowsFirst = new System.Windows.Forms.CheckBox();
			this.chkFillColumnsFirst = new System.Windows.Forms.CheckBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtRowDistance
			// 
			this.txtRowDistance.BackColor = System.Drawing.Color.White;
			this.txtRowDistance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtRowDistance.Location = new System.Drawing.Point(111, 140);
			this.txtRowDistance.Name = "txtRowDistance";
			this.txtRowDistance.TabIndex = 5;
			this.txtRowDistance.Text = "txtRowDistance";
			this.ToolTip.SetToolTip(this.txtRowDistance, "Gibt den vertikalen Abstand der Einfügepunkte der Querprofile an");
			// 
			// lblRowDistance
			// 
			this.lblRowDistance.BackColor = System.Drawing.SystemColors.Window;
			this.lblRowDistance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblRowDistance.Location = new System.Drawing.Point(12, 140);
			this.lblRowDistance.Name = "lblRowDistance";
			this.lblRowDistance.Size = new System.Drawing.Size(100, 20);
			this.lblRowDistance.TabIndex = 4;
			this.lblRowDistance.Text = "Reihenabstand";
			this.lblRowDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblRowDistance, "Gibt den vertikalen Abstand der Einfügepunkte der Querprofile an");
			// 
			// txtColDistance
			// 
			this.txtColDistance.BackColor = System.Drawing.Color.White;
			this.txtColDistance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtColDistance.Location = new System.Drawing.Point(111, 159);
			this.txtColDistance.Name = "txtColDistance";
			this.txtColDistance.TabIndex = 7;
			this.txtColDistance.Text = "txtColDistance";
			this.ToolTip.SetToolTip(this.txtColDistance, "Gibt den horizontalen Abstand der Einfügepunkte der Querprofile an");
			// 
			// lblColDistance
			// 
			this.lblColDistance.BackColor = System.Drawing.SystemColors.Window;
			this.lblColDistance.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblColDistance.Location = new System.Drawing.Point(12, 159);
			this.lblColDistance.Name = "lblColDistance";
			this.lblColDistance.Size = new System.Drawing.Size(100, 20);
			this.lblColDistance.TabIndex = 6;
			this.lblColDistance.Text = "Spaltenabstand";
			this.lblColDistance.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblColDistance, "Gibt den horizontalen Abstand der Einfügepunkte der Querprofile an");
			// 
			// txtMaxRowsCols
			// 
			this.txtMaxRowsCols.BackColor = System.Drawing.Color.White;
			this.txtMaxRowsCols.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtMaxRowsCols.Location = new System.Drawing.Point(111, 112);
			this.txtMaxRowsCols.Name = "txtMaxRowsCols";
			this.txtMaxRowsCols.TabIndex = 3;
			this.txtMaxRowsCols.Text = "txtMaxRowsCols";
			this.ToolTip.SetToolTip(this.txtMaxRowsCols, "Gibt die Größe des Umfangs bzw. der Länge an");
			// 
			// lblMaxRowsCols
			// 
			this.lblMaxRowsCols.BackColor = System.Drawing.SystemColors.Window;
			this.lblMaxRowsCols.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblMaxRowsCols.Location = new System.Drawing.Point(12, 112);
			this.lblMaxRowsCols.Name = "lblMaxRowsCols";
			this.lblMaxRowsCols.Size = new System.Drawing.Size(100, 20);
			this.lblMaxRowsCols.TabIndex = 2;
			this.lblMaxRowsCols.Text = "Profile pro Reihe";
			this.lblMaxRowsCols.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblMaxRowsCols, "Gibt die Größe des Umfangs bzw. der Länge an");
			// 
			// chkFillRowsFirst
			// 
			this.chkFillRowsFirst.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkFillRowsFirst.AutoCheck = false;
			this.chkFillRowsFirst.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.chkFillRowsFirst.Image = ((System.Drawing.Image)(resources.GetObject("chkFillRowsFirst.Image")));
			this.chkFillRowsFirst.Location = new System.Drawing.Point(12, 12);
			this.chkFillRowsFirst.Name = "chkFillRowsFirst";
			this.chkFillRowsFirst.Size = new System.Drawing.Size(100, 85);
			this.chkFillRowsFirst.TabIndex = 0;
			this.ToolTip.SetToolTip(this.chkFillRowsFirst, "Legt fest, dass die Tabelle eine feste Anzahl an Spalten hat - Tabelle wird nach " +
        "unten erweitert");
			this.chkFillRowsFirst.Click += new System.EventHandler(this.chkFillRowsFirst_Click);
			// 
			// chkFillColumnsFirst
			// 
			this.chkFillColumnsFirst.Appearance = System.Windows.Forms.Appearance.Button;
			this.chkFillColumnsFirst.AutoCheck = false;
			this.chkFillColumnsFirst.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.chkFillColumnsFirst.Image = ((System.Drawing.Image)(resources.GetObject("chkFillColumnsFirst.Image")));
			this.chkFillColumnsFirst.Location = new System.Drawing.Point(112, 12);
			this.chkFillColumnsFirst.Name = "chkFillColumnsFirst";
			this.chkFillColumnsFirst.Size = new System.Drawing.Size(100, 85);
			this.chkFillColumnsFirst.TabIndex = 1;
			this.ToolTip.SetToolTip(this.chkFillColumnsFirst, "Legt fest, dass die Tabelle eine feste Anzahl an Reihen hat - Tabelle wird nach re" +
        "chts erweitert");
			this.chkFillColumnsFirst.Click += new System.EventHandler(this.chkFillColumnsFirst_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(230, 156);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 10;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(230, 124);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 9;
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(230, 92);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// CDlg123QS_Grid
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(319, 191);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.chkFillColumnsFirst,
            this.chkFillRowsFirst,
            this.txtMaxRowsCols,
            this.lblMaxRowsCols,
            this.txtRowDistance,
            this.lblRowDistance,
            this.txtColDistance,
            this.lblColDistance,
            this.btnHelp,
            this.btnCancel,
            this.btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDlg123QS_Grid";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Spalten/Reihenausrichtung";
			this.ResumeLayout(false);

		}

#endregion

		public void GetData(out bool bFillRowsFirst, out short iMaxRowCols, out double dRowDistance, out double dColumnDistance)
		{
			bFillRowsFirst = m_bFillRowsFirst;
			iMaxRowCols = m_iMaxRowsCols;
			dRowDistance = m_dRowDistance;
			dColumnDistance = m_dColumnDistance;
		}

		/// <summary>
		/// The two buttons are not grouped, so the other button has to be unchecked here by hand.
		/// </summary>
		private void ShowModeFillRowsFirst()
		{
			// Features
			chkFillRowsFirst.Checked = true;
			chkFillColumnsFirst.Checked = false;

			// The same field holds the count in both modes. Only the label and tooltips say
			// whether it means profiles per row or per column.
			lblMaxRowsCols.Text = "Profile pro Reihe";

			ToolTip.SetToolTip(lblMaxRowsCols, "Gibt die Anzahl der Querprofile pro Reihe an");
			ToolTip.SetToolTip(txtMaxRowsCols, "Gibt die Anzahl der Querprofile pro Reihe an");
		}

		private void ShowModeFillColumnsFirst()
		{
			// Features
			chkFillRowsFirst.Checked = false;
			chkFillColumnsFirst.Checked = true;

			lblMaxRowsCols.Text = "Profile pro Spalte";

			ToolTip.SetToolTip(lblMaxRowsCols, "Gibt die Anzahl der Querprofile pro Spalte an");
			ToolTip.SetToolTip(txtMaxRowsCols, "Gibt die Anzahl der Querprofile pro Spalte an");
		}

		private void chkFillRowsFirst_Click(object sender, System.EventArgs e)
		{
			// Clicking the button that is already checked does nothing, so one mode always stays
			// selected. m_bIsUpdating stops the handler from running again while the mode is being
			// changed.
			if(m_bIsUpdating || chkFillRowsFirst.Checked)
				return;

			m_bIsUpdating = true;
			ShowModeFillRowsFirst();
			m_bIsUpdating = false;
		}

		private void chkFillColumnsFirst_Click(object sender, System.EventArgs e)
		{
			if(m_bIsUpdating || chkFillColumnsFirst.Checked)
				return;

			m_bIsUpdating = true;
			ShowModeFillColumnsFirst();
			m_bIsUpdating = false;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			short iMaxRowsCols;
			double dRowDistance;
			double dColumnDistance;
			try
			{
				// Text such as "abc" raises FormatException. A count such as "40000" is above the
				// Int16 limit of 32767 and raises OverflowException.
				iMaxRowsCols = Convert.ToInt16(txtMaxRowsCols.Text);
				dRowDistance = Convert.ToDouble(txtRowDistance.Text);
				dColumnDistance = Convert.ToDouble(txtColDistance.Text);
			}
			catch(FormatException)
			{
				// btnOk has DialogResult.OK, which would close the form. Setting None keeps the
				// dialog open so the input can be fixed; no message is shown.
				this.DialogResult = DialogResult.None;
				return;
			}
			catch(OverflowException)
			{
				this.DialogResult = DialogResult.None;
				return;
			}
			// The fields are assigned only after all three values have parsed, so a failed parse
			// never leaves part of the old values replaced.
			m_bFillRowsFirst = chkFillRowsFirst.Checked;
			m_iMaxRowsCols = iMaxRowsCols;
			m_dRowDistance = dRowDistance;
			m_dColumnDistance = dColumnDistance;
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			// Opens help page 76 through the application interface that ComManager holds.
			m_pComMgr.IApp.CallHelp(C123HELP_QSECT_DRAW_SURFACE);
		}
	}

	public class C123DA66IMPORT
	{		
		private ComManager m_pComMgr;
		private C123Defaults m_Default; //Klasse, von der auch die Standardwerte für Profile eingestellt sind als Vorlage (Einfügedialog QS)
		
		private bool m_bFillRowsFirst; //Querprofile horizontal einfügen? (vorher (CQS_Grid.cs): true wenn Querprofile pro Reihe definiert werden, ansonsten pro Spalte)
		private short m_iMaxRowsCols; //Anzahl der Querprofile vor Umbruch
		private double m_dRowDistance; //vertikaler Abstand der Einfügepositionen
		private double m_dColumnDistance; //horizontaler Abstand der Einfügepositionen

		/// <summary>
		/// Konstruktor von C123DA66IMPORT
		/// </summary>
		public C123DA66IMPORT(ComManager pComMgr)
		{
			m_pComMgr = pComMgr;
			
			m_Default = new C123Defaults();
			// Every Boolean, Int, Double and Set call below reads or writes a value under this one
			// key.
			m_Default.Key = CDlg123QS_.C123_QSECT_REG_KEY;

			m_bFillRowsFirst = m_Default.Boolean(CDlg123QS_.C123_RN_QSECT_MI_FILL_ROWS_FIRST);
			// The stored integer is narrowed to short, because the dialog and RowColSize use
			// short.
			m_iMaxRowsCols = (short)m_Default.Int(CDlg123QS_.C123_RN_QSECT_MI_MAX_ROW_COLUMN);
			m_dRowDistance = m_Default.Double(CDlg123QS_.C123_RN_QSECT_MI_ROW_DISTANCE);
			m_dColumnDistance = m_Default.Double(CDlg123QS_.C123_RN_QSECT_MI_COLUMN_DISTANCE);
		}

		/// <summary>
		/// Öffnet Fenster im gui 'Fenster für Spalten- bzw. Reihenausrichtung', Fenster im gui wird geschlossen bei Bestätigung
		/// Buttons: Ok; Abbrechen; Hilfe
		/// </summary>
		public DialogResult ShowDialog()
		{
			// A new dialog is made for each call, using the current field values. Values confirmed
			// last time therefore appear as the starting values next time.
			CDlg123QS_Grid	pDlg = new CDlg123QS_Grid(m_pComMgr, m_bFillRowsFirst, m_iMaxRowsCols, m_dRowDistance, m_dColumnDistance);
			DialogResult iRet = pDlg.ShowDialog();
			
			//speichern: 
			if(iRet == DialogResult.OK)
			{
				// GetData writes straight into the fields. They change only on OK.
				pDlg.GetData(out m_bFillRowsFirst, out  m_iMaxRowsCols, out  m_dRowDistance, out  m_dColumnDistance);
				
				// IQSectMultiInsert takes the fill order as a short: 1 means fill rows first and 0
				// means fill columns first.
				m_pComMgr.IQSectMultiInsert.FillRowsFirst = (short)(m_bFillRowsFirst ? 1:0);
				m_Default.SetBoolean(CDlg123QS_.C123_RN_QSECT_MI_FILL_ROWS_FIRST, m_bFillRowsFirst);

				m_pComMgr.IQSectMultiInsert.RowColSize = m_iMaxRowsCols;
				m_Default.SetInteger(CDlg123QS_.C123_RN_QSECT_MI_MAX_ROW_COLUMN, m_iMaxRowsCols);

				m_pComMgr.IQSectMultiInsert.RowDistance = m_dRowDistance;
				m_Default.SetDouble(CDlg123QS_.C123_RN_QSECT_MI_ROW_DISTANCE, m_dRowDistance);

				m_pComMgr.IQSectMultiInsert.ColumnDistance = m_dColumnDistance;
				m_Default.SetDouble(CDlg123QS_.C123_RN_QSECT_MI_COLUMN_DISTANCE, m_dColumnDistance);
			}
			
			// The dialog result is returned so the caller can tell whether new settings were
			// applied.
			return iRet;
		}
	}
}
