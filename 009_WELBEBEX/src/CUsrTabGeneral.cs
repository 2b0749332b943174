/*
 * A settings panel for one road axis: it shows and edits the axis description, its start station
 * and whether road edges are drawn as 2D or 3D polylines, and it shows the visible station range
 * read-only. Initialize binds the panel to the axis that ComManager reports as active and sets up
 * the two embedded child controls. DisplayData copies the axis values into the controls, and
 * StoreData writes the edited values back. Both of these also forward to the gradient child
 * control. Initialize must run before either, because both use m_pAxis.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WELBEBEX
{
	[ComVisible(false)]
	public class CUsrTabGeneral : System.Windows.Forms.UserControl
	{
		#region Windows Form Designer-Deklarationen
		internal System.Windows.Forms.TextBox txtRefStation;
		internal System.Windows.Forms.Label lblRefStation;
		internal System.Windows.Forms.TextBox txtVisiStartStation;
		internal System.Windows.Forms.Label lblVisiStartStation;
		internal System.Windows.Forms.TextBox txtVisiEndStation;
		internal System.Windows.Forms.Label lblVisiEndStation;
		internal System.Windows.Forms.TextBox txtDescription;
		internal System.Windows.Forms.Label lbDescription;
		internal System.Windows.Forms.Label lblVisibleArea;
		private System.Windows.Forms.Label lblStationing;
		private System.ComponentModel.IContainer components;
		#endregion
		private ComManager m_pComMgr = null;
		private CRoadAxis m_pAxis = null;
		private System.Windows.Forms.ToolTip ToolTip;
		private System.Windows.Forms.CheckBox chkDraw2dEdge;
		private System.Windows.Forms.CheckBox chkDraw3dEdge;
		private CUsrAxisCrossSlopeWedge usrAxisCrossSlopeWedge;
		private CUsrAxisGradientSpider usrAxisGradientSpider;
		/// <summary>
		/// Set only by StoreData, and only when the axis actually kept a new description text. The
		/// constructor and DisplayData clear it again.
		/// </summary>
		private bool m_bDescrChanged = false;

		public CUsrTabGeneral()
		{
			InitializeComponent();

			// Farbe für ausgeben der (noch) editierbaren
			// Felder umstellen
			this.txtVisiStartStation.BackColor = SystemColors.Window;
			// Both visible-range boxes are disabled in the designer, so they would otherwise be
			// drawn with the disabled background colour.
			this.txtVisiEndStation.BackColor = SystemColors.Window;

			// Zeigt an, ob die Bezeichnung für den
			// Rundumblick geändert worden ist
			m_bDescrChanged = false;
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtRefStation = new System.Windows.Forms.TextBox();
			this.lblRefStation = new System.Windows.Forms.Label();
			this.txtVisiStartStation = new System.Windows.Forms.TextBox();
			this.lblVisiStartStation = new System.Windows.Forms.Label();
			this.txtVisiEndStation = new System.Windows.Forms.TextBox();
			this.lblVisiEndStation = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lbDescription = new System.Windows.Forms.Label();
			this.lblVisibleArea = new System.Windows.Forms.Label();
			this.lblStationing = new System.Windows.Forms.Label();
			this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.chkDraw2dEdge = new System.Windows.Forms.CheckBox();
			this.chkDraw3dEdge = new System.Windows.Forms.CheckBox();
			this.usrAxisCrossSlopeWedge = new WELBEBEX.CUsrAxisCrossSlopeWedge();
			this.usrAxisGradientSpider = new WELBEBEX.CUsrAxisGradientSpider();
			this.SuspendLayout();
			// 
			// txtRefStation
			// 
			this.txtRefStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtRefStation.Location = new System.Drawing.Point(101, 68);
			this.txtRefStation.Name = "txtRefStation";
			this.txtRefStation.TabIndex = 97;
			this.txtRefStation.Text = "txtRefStation";
			this.ToolTip.SetToolTip(this.txtRefStation, "Legt die Anfangsstationierung der Achse fest");
			// 
			// lblRefStation
			// 
			this.lblRefStation.BackColor = System.Drawing.SystemColors.Window;
			this.lblRefStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblRefStation.Location = new System.Drawing.Point(2, 68);
			this.lblRefStation.Name = "lblRefStation";
			this.lblRefStation.Size = new System.Drawing.Size(100, 20);
			this.lblRefStation.TabIndex = 96;
			this.lblRefStation.Text = "Anfangsstation";
			this.lblRefStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblRefStation, "Legt die Anfangsstationierung der Achse fest");
			// 
			// txtVisiStartStation
			// 
			this.txtVisiStartStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtVisiStartStation.Enabled = false;
			this.txtVisiStartStation.Location = new System.Drawing.Point(101, 131);
			this.txtVisiStartStation.Name = "txtVisiStartStation";
			this.txtVisiStartStation.TabIndex = 93;
			this.txtVisiStartStation.Text = "txtVisiStartStation";
			this.ToolTip.SetToolTip(this.txtVisiStartStation, "Gibt die Anfangsstationierung des dargestellten Bereichs der Achse an");
			// 
			// lblVisiStartStation
			// 
			this.lblVisiStartStation.BackColor = System.Drawing.SystemColors.Window;
			this.lblVisiStartStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblVisiStartStation.Location = new System.Drawing.Point(2, 131);
			this.lblVisiStartStation.Name = "lblVisiStartStation";
			this.lblVisiStartStation.Size = new System.Drawing.Size(100, 20);
			this.lblVisiStartStation.TabIndex = 92;
			this.lblVisiStartStation.Text = "Anfangsstation";
			this.lblVisiStartStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblVisiStartStation, "Gibt die Anfangsstationierung des dargestellten Bereichs der Achse an");
			// 
			// txtVisiEndStation
			// 
			this.txtVisiEndStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtVisiEndStation.Enabled = false;
			this.txtVisiEndStation.Location = new System.Drawing.Point(101, 150);
			this.txtVisiEndStation.Name = "txtVisiEndStation";
			this.txtVisiEndStation.TabIndex = 95;
			this.txtVisiEndStation.Text = "txtVisiEndStation";
			this.ToolTip.SetToolTip(this.txtVisiEndStation, "Gibt die Endstationierung des dargestellten Bereichs der Achse an");
			// 
			// lblVisiEndStation
			// 
			this.lblVisiEndStation.BackColor = System.Drawing.SystemColors.Window;
			this.lblVisiEndStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblVisiEndStation.Location = new System.Drawing.Point(2, 150);
			this.lblVisiEndStation.Name = "lblVisiEndStation";
			this.lblVisiEndStation.Size = new System.Drawing.Size(100, 20);
			this.lblVisiEndStation.TabIndex = 94;
			this.lblVisiEndStation.Text = "Endstation";
			this.lblVisiEndStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblVisiEndStation, "Gibt die Endstationierung des dargestellten Bereichs der Achse an");
			// 
			// txtDescription
			// 
			this.txtDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDescription.Location = new System.Drawing.Point(101, 2);
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.TabIndex = 91;
			this.txtDescription.Text = "txtDescription";
			this.ToolTip.SetToolTip(this.txtDescription, "Gibt die Bezeichnung der Achse an");
			// 
			// lbDescription
			// 
			this.lbDescription.BackColor = System.Drawing.SystemColors.Window;
			this.lbDescription.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lbDescription.Location = new System.Drawing.Point(2, 2);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(100, 20);
			this.lbDescription.TabIndex = 90;
			this.lbDescription.Text = "Bezeichnung";
			this.lbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lbDescription, "Gibt die Bezeichnung der Achse an");
			// 
			// lblVisibleArea
			// 
			this.lblVisibleArea.Location = new System.Drawing.Point(2, 111);
			this.lblVisibleArea.Name = "lblVisibleArea";
			this.lblVisibleArea.Size = new System.Drawing.Size(100, 20);
			this.lblVisibleArea.TabIndex = 99;
			this.lblVisibleArea.Text = "Sichtbarer Bereich";
			this.lblVisibleArea.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblStationing
			// 
			this.lblStationing.Location = new System.Drawing.Point(2, 48);
			this.lblStationing.Name = "lblStationing";
			this.lblStationing.Size = new System.Drawing.Size(100, 20);
			this.lblStationing.TabIndex = 98;
			this.lblStationing.Text = "Stationierung";
			this.lblStationing.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// chkDraw2dEdge
			// 
			this.chkDraw2dEdge.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDraw2dEdge.Location = new System.Drawing.Point(2, 190);
			this.chkDraw2dEdge.Name = "chkDraw2dEdge";
			this.chkDraw2dEdge.Size = new System.Drawing.Size(141, 24);
			this.chkDraw2dEdge.TabIndex = 100;
			this.chkDraw2dEdge.Text = "Fahrbahnränder in 2D";
			this.ToolTip.SetToolTip(this.chkDraw2dEdge, "Gibt an, ob die Fahrbahnränder als 2D-Polylinie gezeichnet werden sollen");
			// 
			// chkDraw3dEdge
			// 
			this.chkDraw3dEdge.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkDraw3dEdge.Location = new System.Drawing.Point(1, 209);
			this.chkDraw3dEdge.Name = "chkDraw3dEdge";
			this.chkDraw3dEdge.Size = new System.Drawing.Size(251, 24);
			this.chkDraw3dEdge.TabIndex = 101;
			this.chkDraw3dEdge.Text = "Gradiente und Fahrbahnränder in 3D";
			this.ToolTip.SetToolTip(this.chkDraw3dEdge, "Gibt an, ob die Fahrbahnränder als 3D-Polylinie gezeichnet werden sollen");
			// 
			// usrAxisCrossSlopeWedge
			// 
			this.usrAxisCrossSlopeWedge.Location = new System.Drawing.Point(4, 245);
			this.usrAxisCrossSlopeWedge.Name = "usrAxisCrossSlopeWedge";
			this.usrAxisCrossSlopeWedge.Size = new System.Drawing.Size(135, 58);
			this.usrAxisCrossSlopeWedge.TabIndex = 102;
			// 
			// usrAxisGradientSpider
			// 
			this.usrAxisGradientSpider.Location = new System.Drawing.Point(232, 248);
			this.usrAxisGradientSpider.Name = "usrAxisGradientSpider";
			this.usrAxisGradientSpider.Size = new System.Drawing.Size(135, 73);
			this.usrAxisGradientSpider.TabIndex = 103;
			// 
			// CUsrTabGeneral
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.usrAxisGradientSpider,
																		  this.usrAxisCrossSlopeWedge,
																		  this.chkDraw3dEdge,
																		  this.chkDraw2dEdge,
																		  this.lblVisibleArea,
																		  this.lblStationing,
																		  this.txtRefStation,
																		  this.lblRefStation,
																		  this.txtVisiStartStation,
																		  this.lblVisiStartStation,
																		  this.txtVisiEndStation,
																		  this.lblVisiEndStation,
																		  this.txtDescription,
																		  this.lbDescription});
			this.Name = "CUsrTabGeneral";
			this.Size = new System.Drawing.Size(387, 340);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// True once StoreData has changed the axis description since the last DisplayData, so the
		/// caller can react to a rename.
		/// </summary>
		public Boolean DescriptionChanged
		{
			get
			{
				return m_bDescrChanged;
			}
		}

		// Initialisiert das UserControl
		public void Initialize(ComManager pComMgr)
		{
			// Lokale Referenz auf COM-Manager übernehmen
			m_pComMgr = pComMgr;
			// The axis is fetched once here and kept. If ComManager later switches to another
			// active axis, this panel keeps editing the earlier one until Initialize is called
			// again.
			m_pAxis = m_pComMgr.GetActiveAxis();

			// Usercontrols mit Schnittneigungsgestalten und
			// Darstellung der Gradiente initialisieren
			this.usrAxisCrossSlopeWedge.Initialize(m_pComMgr);
			// Only the gradient child control also takes part in DisplayData and StoreData. The
			// cross-slope child control is only initialised here.
			this.usrAxisGradientSpider.Initialize(m_pComMgr);
		}

		// Verwendete Daten an die Achse übergeben
		public void StoreData()
		{
			// Ist die Bezeichnung der Achse geändert worden
			if(m_pAxis.Description != this.txtDescription.Text)
			{
				// Bezeichnung der Achse ändern
				m_pAxis.Description = this.txtDescription.Text;

				// Eigenschaft hat sich geändert
				if(m_pAxis.Description == this.txtDescription.Text)
					m_bDescrChanged = true;
			}

			// Anfangsstationierung
			try
			{
				// Any conversion failure, such as empty or non-numeric text, is swallowed and
				// leaves StartStation unchanged. The parse uses the current culture, so under a
				// German culture "12,5" becomes 12.5.
				m_pAxis.StartStation = System.Convert.ToDouble(this.txtRefStation.Text);
			}
			catch
			{
			}

			// Soll die Fahrbahnkante als Polylinie in 2d

			// gezeichnet werden
			m_pAxis.Draw2dEdges = this.chkDraw2dEdge.Checked;
			
			// Soll die Fahrbahnkante als Polylinie in 3d

			// gezeichnet werden
			m_pAxis.Draw3dEdges = this.chkDraw3dEdge.Checked;

			// Einstellungen für die Konstruktionslinie im
			// Längsschnitt abspeichern
			usrAxisGradientSpider.StoreData();
		}

		// Stellt die Werte dar
		public void DisplayData()
		{
			// Bezeichnung der Achse
			this.txtDescription.Text = m_pAxis.Description;

			// Anfangsstationierung
			double dRefStation = m_pAxis.StartStation;
			// StoreData later parses this text back, so the start station goes through a format
			// and parse round trip on every display and store cycle.
			this.txtRefStation.Text = dRefStation.ToString(ComManager.StationMask);

			// Bereich der Achse, der als sichtbar gilt
			// einlesen
			double dStartStation;
			double dEndStation;
			// The margins are only displayed. StoreData never writes them back to the axis.
			m_pAxis.GetVisibilityMargins(out dStartStation, out dEndStation);

			// Wird die Fahrbahnkante als 2-D-Polylinie
			// gezeichnet
			this.chkDraw2dEdge.Checked = m_pAxis.Draw2dEdges;

			// Wird die Fahrbahnkante als 3-D-Polylinie gezeichnet
			this.chkDraw3dEdge.Checked = m_pAxis.Draw3dEdges;

			// Anfangsstation
			this.txtVisiStartStation.Text = dStartStation.ToString(ComManager.StationMask);

			// Endstation
			this.txtVisiEndStation.Text = dEndStation.ToString(ComManager.StationMask);

			// Zeigt an, dass noch keine Bezeichnung für den
			// Rundumblick zugewiesen ist
			m_bDescrChanged = false;

			// Konstruktionshilfslinien im Längsschnitt darstellen
			usrAxisGradientSpider.DisplayData();
		}
	}
}
