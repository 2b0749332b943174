/*
 * Converts a whitespace-separated text file into DA11 records, summing quantities per position
 * number. The chosen input file is loaded into a read-only rich text box, and ColorizeLines tints
 * the position, quantity and factor columns picked in the three combo boxes; every change of
 * column or of the first-line option recolours the box. Saving parses the same box text again,
 * adds quantity times factor per position, and writes one record per position. Each record gets a
 * page number and letter; the last page used is kept in a second settings store so the next save
 * continues after it. Column choices, form size, first-line option and last file are restored on
 * load and stored on close.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Globalization;

namespace WELBEBEX
{
	/// <summary>
	/// Zusammenfassung für frmMain.
	/// </summary>
	public class CDlg123TXT2DA11 : System.Windows.Forms.Form
	{
		string m_strFileIn;
		string m_strFileOut;
		C123Defaults m_Defaults;
		/// <summary>
		/// Second settings store, used here only for the page counter that carries over between
		/// saves.
		/// </summary>
		C123Defaults m_DefaultsREB;
		/// <summary>
		/// Settings name of the stored page number; a save starts one page after it and stores the
		/// last page it wrote.
		/// </summary>
		const string C123_RN_REB_DA11_START_WITH_PAGE = "Int_DA11_Start_With_Page_Number";
		private System.Windows.Forms.ComboBox cmbValueColumn;
		private System.Windows.Forms.CheckBox chkIgnoreFirstLine;
		private System.Windows.Forms.ComboBox cmbFactorColumn;
		private System.Windows.Forms.Label label1;
		// user32's SendMessage is not there under Mono: colouring runs with redraw and events on.
		static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam) { return IntPtr.Zero; }
		const int WM_SETREDRAW    = 0x000B; 
		const int WM_USER         = 0x400; 
		const int EM_GETEVENTMASK = (WM_USER + 59); 
		const int EM_SETEVENTMASK = (WM_USER + 69);
		private System.Windows.Forms.RichTextBox rtbInput;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtPath;
		private System.Windows.Forms.OpenFileDialog dlgOpenFile;
		private System.Windows.Forms.SaveFileDialog dlgSaveFile;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cmbPosColumn;
		private System.ComponentModel.Container components = null;

		public CDlg123TXT2DA11()
		{
			//
			// Erforderlich für Windows Form-Designer-Unterstützung
			//
			InitializeComponent();

			m_Defaults = new C123Defaults();
			m_Defaults.Key = @"Software\talnorio\TXT2DA11";
			m_DefaultsREB = new C123Defaults();
			m_DefaultsREB.Key = @"Software\talnorio\REB";
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlg123TXT2DA11));
			this.rtbInput = new System.Windows.Forms.RichTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtPath = new System.Windows.Forms.TextBox();
			this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
			this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cmbFactorColumn = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbValueColumn = new System.Windows.Forms.ComboBox();
			this.cmbPosColumn = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.chkIgnoreFirstLine = new System.Windows.Forms.CheckBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtbInput
			// 
			this.rtbInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbInput.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtbInput.Location = new System.Drawing.Point(2, 195);
			this.rtbInput.Name = "rtbInput";
			this.rtbInput.ReadOnly = true;
			this.rtbInput.Size = new System.Drawing.Size(523, 216);
			this.rtbInput.TabIndex = 0;
			this.rtbInput.Text = "";
			this.rtbInput.WordWrap = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(143, 21);
			this.label2.TabIndex = 10;
			this.label2.Text = "Eingabe-Datei:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(423, 26);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(95, 23);
			this.btnSave.TabIndex = 9;
			this.btnSave.Text = "DA11 Speichern";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(423, 60);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(95, 23);
			this.btnClose.TabIndex = 8;
			this.btnClose.Text = "Schliessen";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);

			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(307, 26);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(95, 23);
			this.btnBrowse.TabIndex = 7;
			this.btnBrowse.Text = "Durchsuchen";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtPath
			// 
			this.txtPath.Location = new System.Drawing.Point(9, 27);
			this.txtPath.Name = "txtPath";
			this.txtPath.Size = new System.Drawing.Size(287, 20);
			this.txtPath.TabIndex = 6;
			this.txtPath.Text = "";
			// 
			// dlgOpenFile
			// 
			this.dlgOpenFile.DefaultExt = "*.txt";
			this.dlgOpenFile.Filter = "TXT Dateien|*.txt|Alle Dateien|*.*";
			// 
			// dlgSaveFile
			// 
			this.dlgSaveFile.DefaultExt = "d11";
			this.dlgSaveFile.Filter = "DA11 Dateien|*.d11|Alle Dateien|*.*";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.cmbFactorColumn,
																					this.label1,
																					this.cmbValueColumn,
																					this.cmbPosColumn,
																					this.label6,
																					this.label3});
			this.groupBox1.Location = new System.Drawing.Point(20, 60);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(239, 119);
			this.groupBox1.TabIndex = 15;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Spalten ";
			// 
			// cmbFactorColumn
			// 
			this.cmbFactorColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFactorColumn.Items.AddRange(new object[] {
																 "1. Spalte",
																 "2. Spalte",
																 "3. Spalte",
																 "4. Spalte",
																 "5. Spalte",
																 "6. Spalte",
																 "7. Spalte",
																 "8. Spalte",
																 "9. Spalte",
																 "10. Spalte",
																 "11. Spalte",
																 "12. Spalte",
																 "13. Spalte",
																 "14. Spalte",
																 "15. Spalte",
																 "16. Spalte"});
			this.cmbFactorColumn.Location = new System.Drawing.Point(120, 82);
			this.cmbFactorColumn.Name = "cmbFactorColumn";
			this.cmbFactorColumn.Size = new System.Drawing.Size(97, 21);
			this.cmbFactorColumn.TabIndex = 29;
			this.cmbFactorColumn.SelectedIndexChanged += new System.EventHandler(this.cmbFactorColumn_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(19, 82);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 20);
			this.label1.TabIndex = 28;
			this.label1.Text = "Faktor:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbValueColumn
			// 
			this.cmbValueColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbValueColumn.Items.AddRange(new object[] {
																"1. Spalte",
																"2. Spalte",
																"3. Spalte",
																"4. Spalte",
																"5. Spalte",
																"6. Spalte",
																"7. Spalte",
																"8. Spalte",
																"9. Spalte",
																"10. Spalte",
																"11. Spalte",
																"12. Spalte",
																"13. Spalte",
																"14. Spalte",
																"15. Spalte",
																"16. Spalte"});
			this.cmbValueColumn.Location = new System.Drawing.Point(120, 54);
			this.cmbValueColumn.Name = "cmbValueColumn";
			this.cmbValueColumn.Size = new System.Drawing.Size(97, 21);
			this.cmbValueColumn.TabIndex = 27;
			this.cmbValueColumn.SelectedIndexChanged += new System.EventHandler(this.cmbValueColumn_SelectedIndexChanged);
			// 
			// cmbPosColumn
			// 
			this.cmbPosColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPosColumn.Items.AddRange(new object[] {
															  "1. Spalte",
															  "2. Spalte",
															  "3. Spalte",
															  "4. Spalte",
															  "5. Spalte",
															  "6. Spalte",
															  "7. Spalte",
															  "8. Spalte",
															  "9. Spalte",
															  "10. Spalte",
															  "11. Spalte",
															  "12. Spalte",
															  "13. Spalte",
															  "14. Spalte",
															  "15. Spalte",
															  "16. Spalte"});
			this.cmbPosColumn.Location = new System.Drawing.Point(120, 26);
			this.cmbPosColumn.Name = "cmbPosColumn";
			this.cmbPosColumn.Size = new System.Drawing.Size(97, 21);
			this.cmbPosColumn.TabIndex = 26;
			this.cmbPosColumn.SelectedIndexChanged += new System.EventHandler(this.cmbPosColumn_SelectedIndexChanged);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(19, 54);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(66, 20);
			this.label6.TabIndex = 19;
			this.label6.Text = "Menge:";
			this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(19, 26);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(98, 20);
			this.label3.TabIndex = 14;
			this.label3.Text = "Positionsnummer:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkIgnoreFirstLine
			// 
			this.chkIgnoreFirstLine.Location = new System.Drawing.Point(301, 155);
			this.chkIgnoreFirstLine.Name = "chkIgnoreFirstLine";
			this.chkIgnoreFirstLine.Size = new System.Drawing.Size(141, 24);
			this.chkIgnoreFirstLine.TabIndex = 16;
			this.chkIgnoreFirstLine.Text = "Erste Zeile ignorieren";
			this.chkIgnoreFirstLine.CheckedChanged += new System.EventHandler(this.chkIgnoreFirstLine_CheckedChanged);
			// 
			// CDlg123TXT2DA11
			// 

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(527, 413);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.chkIgnoreFirstLine,
																		  this.groupBox1,
																		  this.label2,
																		  this.btnSave,
																		  this.btnClose,
																		  this.btnBrowse,
																		  this.txtPath,
																		  this.rtbInput});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(535, 412);
			this.Name = "CDlg123TXT2DA11";
			this.Text = "TXT in DA11 umwandeln";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			if( dlgOpenFile.ShowDialog() == DialogResult.OK)
			{
				m_strFileIn = dlgOpenFile.FileName;
				txtPath.Text = m_strFileIn;
				m_Defaults.SetString("Last_Filename", m_strFileIn);
				btnSave.Enabled = m_strFileIn.Length>0;
				LoadInputFile();
				ColorizeLines();
			}
		}

		/// <summary>
		/// Words are found by the same scan as in ColorizeLines, so a column that is highlighted is
		/// the column that is read. Records are written in Hashtable enumeration order, which need
		/// not follow input order.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			dlgSaveFile.FileName = Path.GetFileNameWithoutExtension(m_strFileIn);
			if( dlgSaveFile.ShowDialog() != DialogResult.OK) return;
			m_strFileOut = dlgSaveFile.FileName;
			StreamWriter sw;
			try { 
				sw = new StreamWriter(m_strFileOut);
			}
			catch
			{
				MessageBox.Show("Ein Fehler ist aufgetreten!\nDatei konnte nicht gespeichert werden.");
				return;
			}

			Hashtable dict = new Hashtable();

			int linecount = rtbInput.Lines.Length;
			// A stored 0, or a stored value whose successor falls outside 1..9999, starts at page
			// 1; for example, a stored 9999 gives 10000, which resets to 1.
			int iPageCount = m_DefaultsREB.Int(C123_RN_REB_DA11_START_WITH_PAGE)+1;
			if( iPageCount <= 0 || iPageCount > 9999) iPageCount = 1;
			char cLetter = 'A';
			// Starts one below 'A' so that the first GetNextDA11Letter call yields 'A' on the
			// current page.
			cLetter--;
			for( int iLine=0; iLine<linecount; iLine++)
			{
				string line = rtbInput.Lines[iLine];
				char[] chars = line.ToCharArray();
				int iPos=0;
			
				int iWord=0;
				int iPosIndex = -1;
				int iPosIndexLength = 0;
				int iValueIndex=-1;
				int iValueIndexLength=0;
				int iFactorIndex=-1;
				int iFactorIndexLength=0;

				// Skip leading blanks so that a line starting with spaces or tabs still counts its
				// first word as column 0.
				while( iPos < chars.Length)
				{
					if( chars[iPos]==(char)' ' || chars[iPos]==(char)'\t' )
						iPos++;
					else
						break;
				}

				while( iPos < chars.Length)
				{
					// A word starts at a non-blank character that is at index 0 or follows a space
					// or tab.
					if ( (iPos==0 || 
						chars[iPos-1]==(char)' ' || chars[iPos-1]==(char)'\t' ) &&
						(chars[iPos]!=(char)' ' && chars[iPos]!=(char)'\t' ) )	// new element found
					{ 
						if( iWord == cmbPosColumn.SelectedIndex)
						{
							iPosIndex = iPos;
						}
						if( iWord == cmbValueColumn.SelectedIndex)
						{
							iValueIndex = iPos;
						}
						if( iWord == cmbFactorColumn.SelectedIndex)
						{
							iFactorIndex = iPos;
						}
						// A length stays 0 until the next word starts, so it covers the word plus
						// its trailing blanks; that is why the position is trimmed and numbers are
						// located inside the span by ExtractValue.
						if( iPosIndex>=0 && iPosIndexLength == 0)
							iPosIndexLength = iPos - iPosIndex;
						if( iValueIndex>=0 && iValueIndexLength == 0)
							iValueIndexLength = iPos - iValueIndex;
						if( iFactorIndex>=0 && iFactorIndexLength == 0)
							iFactorIndexLength = iPos - iFactorIndex;

						iWord++;
					}
					iPos++;
				}
				// A column that is the last word on the line runs to the end of the line.
				if( iPosIndex>=0 && iPosIndexLength == 0) iPosIndexLength = iPos - iPosIndex;
				if( iValueIndex>=0 && iValueIndexLength == 0)
					iValueIndexLength = iPos - iValueIndex;
				if( iFactorIndex>=0 && iFactorIndexLength == 0)
					iFactorIndexLength = iPos - iFactorIndex;

				string sPos=null;
				double dValue=Double.MinValue;
				int iFactor=int.MinValue;

				// When the option is checked, the first line is scanned but never used, so a
				// heading line adds nothing.
				if( iLine>0 || !chkIgnoreFirstLine.Checked)
				{
					if( iPosIndex>=0 && iPosIndexLength > 0)
					{
						sPos = line.Substring(iPosIndex, iPosIndexLength).Trim();
					}
					if( iValueIndex>=0 && iValueIndexLength>0)
					{
						int istart, ilen;
						ExtractValue( line.Substring(iValueIndex, iValueIndexLength), out dValue, out istart, out ilen);
					}
					if( iFactorIndex>=0 && iFactorIndexLength>0)
					{
						int istart, ilen;
						ExtractValue( line.Substring(iFactorIndex, iFactorIndexLength), out iFactor, out istart, out ilen);
					}
					// Lines without a position or a quantity column add nothing; a missing factor
					// counts as 1. Example: "12 2.5 3" and "12 1" give position 12 a sum of 7.5 +
					// 1 = 8.5.
					if( sPos!=null && dValue!=Double.MinValue )
					{
						if( dict.ContainsKey(sPos) )
						{
							dict[sPos] = ((double)dict[sPos]) + dValue * (iFactor==int.MinValue?1:iFactor);
						}
						else
						{
							dict.Add( sPos, dValue * (iFactor==int.MinValue?1:iFactor));
						}
					}
				}
			}
			foreach (DictionaryEntry item in dict)
			{
				GetNextDA11Letter(ref cLetter, ref iPageCount);

				// The sum is scaled by 1000, so 8.5 is written as "8500" right-aligned in 9
				// characters, with the position padded to 8 and the page written as four digits
				// plus the letter.
				string strOut = "11" +((string)item.Key).PadLeft(8)+ "  Z                  " +((double)item.Value*1000).ToString().PadLeft(9)+ "=                            " + iPageCount.ToString("#0000")+cLetter.ToString()+"0";
				sw.WriteLine(strOut);
			}

			sw.Close();
			m_DefaultsREB.SetInteger(C123_RN_REB_DA11_START_WITH_PAGE, iPageCount);
			MessageBox.Show("Datei wurde gespeichert!");
		}

		/// <summary>
		/// Settings are stored only when the form is closed with this button; the names must match
		/// those read in frmMain_Load.
		/// </summary>
		private void btnClose_Click(object sender, System.EventArgs e)
		{
			m_Defaults.SetInteger("Pos_Column", cmbPosColumn.SelectedIndex);
			m_Defaults.SetInteger("Value_Column", cmbValueColumn.SelectedIndex);
			m_Defaults.SetInteger("Factor_Column", cmbFactorColumn.SelectedIndex);
			m_Defaults.SetInteger("Form_Width", Size.Width);
			m_Defaults.SetInteger("Form_Height", Size.Height);
			m_Defaults.SetInteger("Bool_Ingore_1st_Line", chkIgnoreFirstLine.Checked?1:0);
			this.Close();
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// The stored size is applied only when both values are positive, so a missing entry
			// keeps the designer size.
			int w = m_Defaults.Int("Form_Width");
			int h = m_Defaults.Int("Form_Height");
			if( w>0 && h>0)
				Size = new Size(w,h);
			m_strFileIn = m_Defaults.String("Last_Filename");
			txtPath.Text = m_strFileIn;
			btnSave.Enabled = m_strFileIn.Length>0;
			// Setting these indices fires the change handlers, which colour whatever the box holds
			// before the file is loaded below.
			cmbPosColumn.SelectedIndex = m_Defaults.Int("Pos_Column");
			cmbValueColumn.SelectedIndex = m_Defaults.Int("Value_Column");
			cmbFactorColumn.SelectedIndex = m_Defaults.Int("Factor_Column");
			chkIgnoreFirstLine.Checked = m_Defaults.Int("Bool_Ingore_1st_Line") != 0;
			rtbInput.BackColor = Color.White;
			LoadInputFile();
			ColorizeLines();
		}
		/// <summary>
		/// Returns 1 after the file is loaded as plain text, or 0 when no path is set or loading
		/// throws; on 0 the box keeps its previous text.
		/// </summary>
		private int LoadInputFile()
		{
			if( m_strFileIn == null || m_strFileIn.Length == 0)
				return 0;
			try
			{
				rtbInput.LoadFile( m_strFileIn, RichTextBoxStreamType.PlainText );
			}
			catch (Exception ex)
			{
				Debug.WriteLine( ex.Message);
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Colours the whole of each line dark grey, then the chosen columns: position black,
		/// quantity blue and factor cyan. Only the numeric part that ExtractValue finds is coloured
		/// in the quantity and factor columns.
		/// </summary>
		private void ColorizeLines()
		{
			IntPtr eventMask = IntPtr.Zero;
			try
			{
				// Stop redrawing:
				SendMessage(rtbInput.Handle, WM_SETREDRAW, 0, IntPtr.Zero );
				eventMask = SendMessage(rtbInput.Handle, EM_GETEVENTMASK, 0, IntPtr.Zero ); 

				int linecount = rtbInput.Lines.Length;
				int index=0;
				for( int iLine=0; iLine<linecount; iLine++)
				{
					string line = rtbInput.Lines[iLine];
					rtbInput.SelectionStart = index;
					rtbInput.SelectionLength = line.Length;
					rtbInput.SelectionColor = Color.DarkGray;
				
					char[] chars = line.ToCharArray();
					int iPos=0;
			
					int iWord=0;
					int iPosIndex = -1;
					int iPosIndexLength = 0;
					int iValueIndex=-1;
					int iValueIndexLength=0;
					int iFactorIndex=-1;
					int iFactorIndexLength=0;

					while( iPos < chars.Length)
					{
						if( chars[iPos]==(char)' ' || chars[iPos]==(char)'\t' )
							iPos++;
						else
							break;
					}

					while( iPos < chars.Length)
					{
						if ( (iPos==0 || 
							chars[iPos-1]==(char)' ' || chars[iPos-1]==(char)'\t' ) &&
							(chars[iPos]!=(char)' ' && chars[iPos]!=(char)'\t' ) )	// new element found
						{ 
							if( iWord == cmbPosColumn.SelectedIndex)
							{
								iPosIndex = iPos;
							}
							if( iWord == cmbValueColumn.SelectedIndex)
							{
								iValueIndex = iPos;
							}
							if( iWord == cmbFactorColumn.SelectedIndex)
							{
								iFactorIndex = iPos;
							}
							if( iPosIndex>=0 && iPosIndexLength == 0)
								iPosIndexLength = iPos - iPosIndex;
							if( iValueIndex>=0 && iValueIndexLength == 0)
								iValueIndexLength = iPos - iValueIndex;
							if( iFactorIndex>=0 && iFactorIndexLength == 0)
								iFactorIndexLength = iPos - iFactorIndex;

							iWord++;
						}
						iPos++;
					}
					if( iPosIndex>=0 && iPosIndexLength == 0) iPosIndexLength = iPos - iPosIndex;
					if( iValueIndex>=0 && iValueIndexLength == 0)
						iValueIndexLength = iPos - iValueIndex;
					if( iFactorIndex>=0 && iFactorIndexLength == 0)
						iFactorIndexLength = iPos - iFactorIndex;

					if( iLine>0 || !chkIgnoreFirstLine.Checked)
					{
						if( iPosIndex>=0 && iPosIndexLength > 0)
						{
							rtbInput.SelectionStart = iPosIndex + index;
							rtbInput.SelectionLength = iPosIndexLength;
							rtbInput.SelectionColor = Color.Black;
						}
						if( iValueIndex>=0 && iValueIndexLength>0)
						{
							double dValue;
							int istart, ilen;
							ExtractValue( line.Substring(iValueIndex, iValueIndexLength), out dValue, out istart, out ilen);
							rtbInput.SelectionStart = iValueIndex + istart + index;
							rtbInput.SelectionLength = ilen;
							rtbInput.SelectionColor = Color.Blue;
						}
						if( iFactorIndex>=0 && iFactorIndexLength>0)
						{
							int iValue;
							int istart, ilen;
							ExtractValue( line.Substring(iFactorIndex, iFactorIndexLength), out iValue, out istart, out ilen);
							rtbInput.SelectionStart = iFactorIndex + istart + index;
							rtbInput.SelectionLength = ilen;
							rtbInput.SelectionColor = Color.Cyan;
						}
					}

					// Adds one for the line break that separates lines in the box text, so that
					// index stays the offset of the next line's first character.
					index += line.Length + 1;
				}
				// Clears the selection so that the last coloured span is not left selected.
				rtbInput.SelectionLength = 0;
			}
			finally
			{
				// turn on events
				SendMessage(rtbInput.Handle, EM_SETEVENTMASK, 0, eventMask );
				// turn on redrawing
				SendMessage(rtbInput.Handle, WM_SETREDRAW, 1, IntPtr.Zero );
			}
			Refresh();
		}

		private void cmbPosColumn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ColorizeLines();
		}

		private void cmbValueColumn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ColorizeLines();
		}

		private void cmbFactorColumn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ColorizeLines();
		}

		private void chkIgnoreFirstLine_CheckedChanged(object sender, System.EventArgs e)
		{
			ColorizeLines();
		}

		/// <summary>
		/// Finds the first run that starts with a digit, sign or dot and continues with digits or
		/// dots, then parses it with the invariant culture. Example: "  -1.5kg" gives start 2,
		/// length 4 and -1.5. When nothing is found, the start is -1, the length 0 and the value 0;
		/// text that fails to parse also gives 0.
		/// </summary>
		private void ExtractValue(string strIn, out double dValue, out int iStart, out int iLength)
		{
			dValue = 0;
			iStart = -1;
			iLength = 0;
			int ilen=strIn.Length;
			char[] array = strIn.ToCharArray();
			int i=0;
			while( i < ilen)
			{
				if( iStart<0 && 
					((array[i]>=(char)'0' && array[i]<=(char)'9') ||
					(array[i]==(char)'-' || array[i]==(char)'+') ||
					(array[i]==(char)'.') ) )
				{ 
					iStart=i;
				}
				if( iStart >= 0 && i > iStart &&
					! ((array[i]>=(char)'0' && array[i]<=(char)'9') || 
					(array[i]==(char)'.') ) )
				{
					iLength = i - iStart;
					double.TryParse( strIn.Substring(iStart, iLength), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue );
					return;
				}
				i++;
			}
			if( iStart >= 0)
			{
				iLength = ilen - iStart;
				double.TryParse( strIn.Substring(iStart, iLength), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue );
			}
		}
		/// <summary>
		/// Integer variant that reads digits only, so a sign is skipped; "x-12y" gives start 2,
		/// length 2 and value 12.
		/// </summary>
		private void ExtractValue(string strIn, out int iValue, out int iStart, out int iLength)
		{
			iValue = 0;
			iStart = -1;
			iLength = 0;
			int ilen=strIn.Length;
			char[] array = strIn.ToCharArray();
			int i=0;
			while( i < ilen)
			{
				if( iStart<0 && 
					(array[i]>=(char)'0' && array[i]<=(char)'9') )
				{ 
					iStart=i;
				}
				if( iStart >= 0 && 
					! (array[i]>=(char)'0' && array[i]<=(char)'9') )
				{
					iLength = i - iStart;
					iValue = Convert.ToInt32( strIn.Substring(iStart, iLength) );
					return;
				}
				i++;
			}
			if( iStart >= 0)
			{
				iLength = ilen - iStart;
				int.TryParse( strIn.Substring(iStart, iLength), out iValue );
			}
		}

		/// <summary>
		/// Advances the record letter, skipping I, J, O, S and U; after Z, the letter goes back to
		/// A on the next page, and page 9999 wraps to 1.
		/// </summary>
		private void GetNextDA11Letter(ref char cLetter, ref int iPageNumber)
		{
			switch( cLetter)
			{
				case 'H':
					cLetter = 'K';
					break;
				case 'N':
					cLetter = 'P';
					break;
				case 'R':
					cLetter = 'T';
					break;
				case 'T':
					cLetter = 'V';
					break;
				case 'Z':
					cLetter = 'A';
					iPageNumber++;
					if( iPageNumber > 9999)
						iPageNumber = 1;
					break;
				default:
					cLetter++;
					break;
			}
		}
	}
}
