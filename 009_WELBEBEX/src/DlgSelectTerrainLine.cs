/*
 * Dialog that lets the user pick a terrain line for the current section, whose description becomes
 * the group caption. The drop-down starts with a "<kein>" placeholder, followed by one entry per
 * terrain name from the ComManager, and the first real entry is preselected when there is one. OK
 * ends the dialog with OK only for a real entry; afterwards SelectedTerrainName gives that entry's
 * name. Return, Escape and F1 act as the three buttons, except for a Return that arrives within
 * 250 ms of loading.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace WELBEBEX
{
	/// <summary>
	/// Zusammenfassung für DlgSelectTerrain.
	/// </summary>
	public class DlgSelectTerrainLine : System.Windows.Forms.Form
	{
		private const short C123HELP_GRAD = 88;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.GroupBox grpSectName;
		private System.Windows.Forms.ComboBox cmbTerrainLine;
		private ComManager _pComMgr;
		private bool _bLSect;
		private DateTime _dtStart;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DlgSelectTerrainLine(ComManager pComMgr, bool bLSect)
		{
			_pComMgr = pComMgr;
			_bLSect = bLSect;
			InitializeComponent();

			grpSectName.Text = " " + _pComMgr.ISect.Description + " ";

			ArrayList alNames = _pComMgr.GetTerrainNames();
			cmbTerrainLine.Items.Clear();
			cmbTerrainLine.Items.Add(new CTerrain("","<kein>"));
			foreach (string sName in alNames)
			{
				CTerrain terr = new CTerrain(sName, _pComMgr);
				cmbTerrainLine.Items.Add(terr);
			}
			cmbTerrainLine.SelectedIndex = cmbTerrainLine.Items.Count > 1 ? 1 : 0;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DlgSelectTerrainLine));
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.grpSectName = new System.Windows.Forms.GroupBox();
			this.cmbTerrainLine = new System.Windows.Forms.ComboBox();
			this.grpSectName.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Location = new System.Drawing.Point(323, 9);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 0;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnOk.KeyUp += new KeyEventHandler(this.Dlg_KeyUp);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(323, 41);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.KeyUp += new KeyEventHandler(this.Dlg_KeyUp);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(323, 73);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.TabIndex = 11;
			this.btnHelp.Text = "Hilfe";
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			this.btnHelp.KeyUp += new KeyEventHandler(this.Dlg_KeyUp);
			// 
			// grpSectName
			// 
			this.grpSectName.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.cmbTerrainLine});
			this.grpSectName.Location = new System.Drawing.Point(7, 4);
			this.grpSectName.Name = "grpSectName";
			this.grpSectName.Size = new System.Drawing.Size(303, 93);
			this.grpSectName.TabIndex = 12;
			this.grpSectName.TabStop = false;
			this.grpSectName.Text = "grpSectName";
			// 
			// cmbTerrainLine
			// 
			this.cmbTerrainLine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbTerrainLine.Location = new System.Drawing.Point(23, 38);
			this.cmbTerrainLine.Name = "cmbTerrainLine";
			this.cmbTerrainLine.Size = new System.Drawing.Size(257, 21);
			this.cmbTerrainLine.TabIndex = 0;
			this.cmbTerrainLine.KeyUp += new KeyEventHandler(this.Dlg_KeyUp);
			// 
			// DlgSelectTerrainLine
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(407, 104);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.grpSectName,
																		  this.btnHelp,
																		  this.btnCancel,
																		  this.btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DlgSelectTerrainLine";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Geländelinie wählen";
			this.Load += new System.EventHandler(this.DlgSelectTerrainLine_Load);
			this.KeyUp += new KeyEventHandler(this.Dlg_KeyUp);
			this.grpSectName.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Index 0 is the "<kein>" placeholder, so choosing it ends the dialog as Cancel.
			DialogResult = (cmbTerrainLine.SelectedIndex != 0) ? DialogResult.OK : DialogResult.Cancel;
			Close();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			_pComMgr.IApp.CallHelp(DlgSelectTerrainLine.C123HELP_GRAD);
		}

		private void DlgSelectTerrainLine_Load(object sender, System.EventArgs e)
		{
			this.ActiveControl = cmbTerrainLine;
			// Load time that Dlg_KeyUp measures against to drop an early Return.
			_dtStart = DateTime.Now;
		}
		private void Dlg_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// x bug: keyup events of parent forms are also fired here,
			//	 we need to filter the first ones and discard it
			//	 these are mainly the return-events which were catched up and created a message here
			if( e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape || e.KeyCode == Keys.F1)
			{
				TimeSpan ts = DateTime.Now.Subtract(_dtStart);
				// A Return released, for example, 100 ms after loading is only logged and does not
				// press OK.
				if( e.KeyCode == Keys.Return && ts.TotalMilliseconds < 250)
				{
					Debug.WriteLine( "Skipping Dlg_KeyUp handler after " + ts.TotalMilliseconds.ToString() +" Milliseconds of Dialog loading (Key was "+ e.KeyCode.ToString()+")." );
				}
				else
				{
					if( e.KeyCode == Keys.Return) btnOk_Click(sender, e);
					// PerformClick lets the Cancel button's DialogResult close the dialog.
					if( e.KeyCode == Keys.Escape) btnCancel.PerformClick();
					if( e.KeyCode == Keys.F1) btnHelp_Click(sender, e);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Gives "" when nothing is selected or when the "&lt;kein&gt;" entry is selected.
		/// </summary>
		public string SelectedTerrainName
		{ 
			get
			{
				object ob = cmbTerrainLine.SelectedItem;
				CTerrain terr = (CTerrain)ob;
				if (terr == null)
					return("");
				else
					return(terr.Name);
			}
		}


		private class CTerrain
		{
			private string _sName;
			private string _sDescription;
			public CTerrain(string sName, string sDescr)
			{
				_sName = sName;
				_sDescription = sDescr;
			}
			/// <summary>
			/// Moves the shared ISectTerrain to this terrain before reading its description, so
			/// after the list is built, that object is left on the last name.
			/// </summary>
			public CTerrain(string sName, ComManager pComMgr)
			{
				_sName = sName;
				pComMgr.ISectTerrain.SetTerrain(sName);
				_sDescription = pComMgr.ISectTerrain.Description;
			}
			public string Name
			{
				get
				{
					return(_sName);
				}
			}
			public override string ToString()
			{
				return(_sDescription);
			}
		}
	}
}
