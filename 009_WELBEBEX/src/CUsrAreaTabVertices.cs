/*
 * Shows and edits the vertices of the one area selected in the parent dialog as a list of number,
 * X and Y, along with the closed flag, the coordinate decimals and the start index. Initialize
 * must bind the parent dialog first, because every method reads or writes its AreaProof object.
 * DisplayData fills the controls from AreaProof, and StoreData writes the closed flag back. The
 * pick, add and remove handlers change AreaProof, hiding the parent dialog around the pick calls,
 * and then rebuild the list through DisplayVertexList. The parent's IsUpdating flag stops writes
 * while values are set from code, and MultiSelect blocks writes when several areas are selected.
 */
namespace WELBEBEX
{
  public class CUsrAreaTabVertices : System.Windows.Forms.UserControl
  {
    //*******************************************************************************
    // Member
    private ComManager                 m_pComMgr;
    /// <summary>
    /// Supplies AreaProof, lstAreas, MultiSelect and IsUpdating to every handler; it stays null
    /// until Initialize runs.
    /// </summary>
    private CDlg123FLAECHEOPT          m_pParentForm;

    private System.Windows.Forms.ToolTip ToolTip;
    /// <summary>
    /// Each item's Tag holds the raw vertex index in AreaProof, not the number shown in the first
    /// column.
    /// </summary>
    private CUsrStationValueList      lstVertices;
    private System.Windows.Forms.GroupBox grpPolyline;
    internal System.Windows.Forms.Button btnPickPolyline;
    private System.Windows.Forms.CheckBox chkPolylineClosed;
    internal System.Windows.Forms.Button btnPickStartIndex;
    internal System.Windows.Forms.TextBox txtStartIndex;
    internal System.Windows.Forms.Label lblStartIndex;
    internal System.Windows.Forms.Label lblCoordinatesDecimals;
    private WELBEBEX.CUsrComboBox cmbCoordinatesDecimals;
    private System.ComponentModel.IContainer components;
    
    //*******************************************************************************
    // Konstruktor
    public CUsrAreaTabVertices()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Entfernen der Polylinien-Button aus der Vertex-Liste
      lstVertices.AddPolylineButton.Visible		= false;
      // Add starts disabled; lstVertices_SelectedIndexChanged and lstVertices_Enter enable it once
      // exactly one item is selected.
      lstVertices.AddVertexButton.Enabled			= false;
    }

    //*******************************************************************************
    // Funktion:    Initialize
    //
    // Zweck:       Zuordnung zum Dialog und zum ComManager
    //*******************************************************************************
    public void Initialize(CDlg123FLAECHEOPT pParent, ComManager pComMgr)
    {
      // Must run before DisplayData or any event handler, since all of them dereference
      // m_pParentForm.
      m_pParentForm = pParent;
      m_pComMgr     = pComMgr;
    }

    /// <summary> 
    /// Clean up any resources being used.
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

    //*******************************************************************************
    // Originalcodegenerierung
    void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CUsrAreaTabVertices));
      this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.btnPickPolyline = new System.Windows.Forms.Button();
      this.chkPolylineClosed = new System.Windows.Forms.CheckBox();
      this.btnPickStartIndex = new System.Windows.Forms.Button();
      this.txtStartIndex = new System.Windows.Forms.TextBox();
      this.lblStartIndex = new System.Windows.Forms.Label();
      this.lblCoordinatesDecimals = new System.Windows.Forms.Label();
      this.cmbCoordinatesDecimals = new WELBEBEX.CUsrComboBox();
      this.lstVertices = new CUsrStationValueList();
      this.grpPolyline = new System.Windows.Forms.GroupBox();
      this.grpPolyline.SuspendLayout();
      this.SuspendLayout();
			// 
			// btnPickPolyline
			// 
      this.btnPickPolyline.Image = ((System.Drawing.Image)(resources.GetObject("btnPickPolyline.Image")));
			this.btnPickPolyline.Location = new System.Drawing.Point(158, 19);
			this.btnPickPolyline.Name = "btnPickPolyline";
			this.btnPickPolyline.Size = new System.Drawing.Size(26, 25);
			this.btnPickPolyline.TabIndex = 1;
			this.ToolTip.SetToolTip(this.btnPickPolyline, "Legt die Quell-Polylinie neu fest");
			this.btnPickPolyline.Click += new System.EventHandler(this.btnPickPolyline_Click);
			// 
			// chkPolylineClosed
			// 
			this.chkPolylineClosed.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkPolylineClosed.Location = new System.Drawing.Point(14, 21);
			this.chkPolylineClosed.Name = "chkPolylineClosed";
			this.chkPolylineClosed.TabIndex = 0;
			this.chkPolylineClosed.Text = "geschlossen";
			this.ToolTip.SetToolTip(this.chkPolylineClosed, "Gibt an, ob der Polygonzug geschlossen ist");
			this.chkPolylineClosed.CheckedChanged += new System.EventHandler(this.chkPolylineClosed_CheckedChanged);
			// 
			// btnPickStartIndex
			// 
			this.btnPickStartIndex.Image = ((System.Drawing.Image)(resources.GetObject("btnPickStartIndex.Image")));
			this.btnPickStartIndex.Location = new System.Drawing.Point(405, 141);
			this.btnPickStartIndex.Name = "btnPickStartIndex";
			this.btnPickStartIndex.Size = new System.Drawing.Size(26, 25);
			this.btnPickStartIndex.TabIndex = 35;
			this.ToolTip.SetToolTip(this.btnPickStartIndex, "Legt den Punkt mit dem Start-Index neu fest");
			this.btnPickStartIndex.Click += new System.EventHandler(this.btnPickStartIndex_Click);
			// 
			// txtStartIndex
			// 
			this.txtStartIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtStartIndex.Location = new System.Drawing.Point(331, 118);
			this.txtStartIndex.Name = "txtStartIndex";
			this.txtStartIndex.TabIndex = 34;
			this.txtStartIndex.Text = "txtStartIndex";
			this.ToolTip.SetToolTip(this.txtStartIndex, "Gibt den Index des ersten Punktes an");
			this.txtStartIndex.TextChanged += new System.EventHandler(this.txtStartIndex_TextChanged);
			// 
			// lblStartIndex
			// 
			this.lblStartIndex.BackColor = System.Drawing.SystemColors.Window;
			this.lblStartIndex.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblStartIndex.Location = new System.Drawing.Point(232, 118);
			this.lblStartIndex.Name = "lblStartIndex";
			this.lblStartIndex.Size = new System.Drawing.Size(100, 20);
			this.lblStartIndex.TabIndex = 33;
			this.lblStartIndex.Text = "Start-Index";
			this.lblStartIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblStartIndex, "Gibt den Index des ersten Punktes an");
			// 
			// lblCoordinatesDecimals
			// 
			this.lblCoordinatesDecimals.BackColor = System.Drawing.SystemColors.Window;
			this.lblCoordinatesDecimals.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblCoordinatesDecimals.Location = new System.Drawing.Point(232, 86);
			this.lblCoordinatesDecimals.Name = "lblCoordinatesDecimals";
			this.lblCoordinatesDecimals.Size = new System.Drawing.Size(100, 21);
			this.lblCoordinatesDecimals.TabIndex = 31;
			this.lblCoordinatesDecimals.Text = "Dezimalstellen";
			this.lblCoordinatesDecimals.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ToolTip.SetToolTip(this.lblCoordinatesDecimals, "Gibt die Anzahl an Dezimalstellen der Koordinatenausgabe an");
			// 
			// cmbCoordinatesDecimals
			// 
			this.cmbCoordinatesDecimals.Items.AddRange(new object[] {
																												"0",
																												"0.0",
																												"0.00",
																												"0.000",
																												"0.0000",
																												"0.00000",
																												"0.000000",
																												"0.0000000",
																												"0.00000000"});
			this.cmbCoordinatesDecimals.Location = new System.Drawing.Point(331, 86);
			this.cmbCoordinatesDecimals.Name = "cmbCoordinatesDecimals";
			this.cmbCoordinatesDecimals.Size = new System.Drawing.Size(100, 21);
			this.cmbCoordinatesDecimals.TabIndex = 32;
			this.cmbCoordinatesDecimals.Text = "cmbCoordinatesDecimals";
			this.ToolTip.SetToolTip(this.cmbCoordinatesDecimals, "Gibt die Anzahl an Dezimalstellen der Koordinatenausgabe an");
			this.cmbCoordinatesDecimals.SelectedIndexChanged += new System.EventHandler(this.cmbCoordinatesDecimals_SelectedIndexChanged);
			// 
			// lstVertices
			// 
			this.lstVertices.ColumnCount = 3;
			this.lstVertices.ColumnWidth0 = 60;
			this.lstVertices.ColumnWidth1 = 68;
			this.lstVertices.ColumnWidth2 = 68;
			this.lstVertices.HeaderText0 = "Nummer";
			this.lstVertices.HeaderText1 = "X";
			this.lstVertices.HeaderText2 = "Y";
			this.lstVertices.Location = new System.Drawing.Point(2, 2);
			this.lstVertices.Name = "lstVertices";
			this.lstVertices.SelectedIndex = -1;
			this.lstVertices.Size = new System.Drawing.Size(234, 365);
			this.lstVertices.TabIndex = 26;
			this.lstVertices.Title = "Punkte";
			this.lstVertices.YOrderAddPolylineButton = 3;
			this.lstVertices.YOrderAddVertexButton = 2;
			this.lstVertices.YOrderPickFromDwgButton = 0;
			this.lstVertices.YOrderRemoveVertexButton = 1;
			this.lstVertices.RemoveButtonClick += new System.EventHandler(this.lstVertices_RemoveButtonClick);
			this.lstVertices.Enter += new System.EventHandler(this.lstVertices_Enter);
			this.lstVertices.AddButtonClick += new System.EventHandler(this.lstVertices_AddButtonClick);
			this.lstVertices.PickFromDwgButtonClick += new System.EventHandler(this.lstVertices_PickFromDwgButtonClick);
			this.lstVertices.Leave += new System.EventHandler(this.lstVertices_Leave);
			this.lstVertices.SelectedIndexChanged += new System.EventHandler(this.lstVertices_SelectedIndexChanged);
			// 
			// grpPolyline
			// 
			this.grpPolyline.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.btnPickPolyline,
                                                                              this.chkPolylineClosed});
			this.grpPolyline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.grpPolyline.Location = new System.Drawing.Point(232, 15);
			this.grpPolyline.Name = "grpPolyline";
			this.grpPolyline.Size = new System.Drawing.Size(200, 56);
			this.grpPolyline.TabIndex = 27;
			this.grpPolyline.TabStop = false;
			this.grpPolyline.Text = " Polygonzug ";
			// 
			// CUsrAreaTabVertices
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btnPickStartIndex,
                                                                  this.txtStartIndex,
                                                                  this.lblStartIndex,
                                                                  this.lblCoordinatesDecimals,
                                                                  this.cmbCoordinatesDecimals,
                                                                  this.grpPolyline,
                                                                  this.lstVertices});
			this.Name = "CUsrAreaTabVertices";
			this.Size = new System.Drawing.Size(433, 375);
			this.grpPolyline.ResumeLayout(false);
			this.ResumeLayout(false);

    }

    //*******************************************************************************
    // Funktion:    StoreData
    //
    // Zweck:       Speichert die geänderten Werte
    //*******************************************************************************
    public void StoreData()
      {
      //Mehrfachselektion?
      if(m_pParentForm.MultiSelect) return;
    
      // Only the closed flag is stored here; the decimals and the start index are written to
      // AreaProof as soon as their controls change.
      m_pParentForm.AreaProof.Closed = chkPolylineClosed.Checked;
      }

    //*******************************************************************************
    // Funktion:    DisplayData
    //
    // Zweck:       Zeigt die Daten der Fläche an
    //*******************************************************************************
    public void DisplayData()
      {
      //Flächeneinfache Selektion?
      bool SimpleSelection = m_pParentForm.lstAreas.SelectedIndices.Count==1;
      // With no area or several areas selected, the controls are cleared and the whole tab is
      // disabled below.
      if(SimpleSelection)
        {
        // Geschlossen?
        bool Closed = m_pParentForm.AreaProof.Closed;
        // Setting Checked raises chkPolylineClosed_CheckedChanged, which for a single selection
        // writes the same value back to AreaProof and may rebuild the list.
        chkPolylineClosed.Checked = Closed;
          
        // Anzeige der Punkte
        DisplayVertexList();
        
        //Dezimalstellen
        cmbCoordinatesDecimals.SelectedIndex = m_pParentForm.AreaProof.VertexDecimals;
        
        //Startindex
        int StartIndex = m_pParentForm.AreaProof.IAreaProof.StartIndex;
        // Raises txtStartIndex_TextChanged; unless the parent's IsUpdating is set, that writes the
        // value back to StartIndex and rebuilds the list a second time.
        txtStartIndex.Text = StartIndex.ToString();
        }
      else
        {
        chkPolylineClosed.Checked                     = false;
        lstVertices.Items.Clear();
        txtStartIndex.Text                            = "";
        }
        
      // Aktivieren
      this.Enabled = SimpleSelection;
      txtStartIndex.BackColor = System.Drawing.SystemColors.Window;
      }
      
    //*******************************************************************************
    // Funktion:    DisplayVertexList()
    //
    // Zweck:       Anzeige der Punkte
    //*******************************************************************************
    private void DisplayVertexList()
      {
      //Mehr als eine Fläche gewählt?
		  if(m_pParentForm.lstAreas.SelectedIndices.Count!=1) return;

      // Startindex
      int StartIndex        = m_pParentForm.AreaProof.IAreaProof.StartIndex;
      // StartIndexOffset is the raw index of the vertex listed first, and StartIndex is the number
      // shown for it.
      int StartIndexOffset  = m_pParentForm.AreaProof.IAreaProof.StartIndexOffset;
      
      // Dezimalstellen
      int Decimals          = m_pParentForm.AreaProof.VertexDecimals;

      // Alle Eiträge löschen
      lstVertices.Items.Clear();
      
      // Alle Punkte anzeigen
      int VertexCount      = m_pParentForm.AreaProof.IAreaProof.VertexCount;
      // Lists the vertices from the offset to the end, and the second loop then wraps to those
      // before it, so the numbering stays consecutive. Example: VertexCount 5, offset 2,
      // StartIndex 1 gives raw 2,3,4 as 1,2,3 (i-2+1) and raw 0,1 as 4,5 (i+1+5-2).
      for(int i=StartIndexOffset; i<VertexCount; i++)
        {
        // Eintrag hinzufügen
        double x, y;
        // A vertex for which GetVertex returns false gets no row, and its number is left out of
        // the sequence.
        if(m_pParentForm.AreaProof.GetVertex(i, out x, out y))
          {
          System.Windows.Forms.ListViewItem Item = new System.Windows.Forms.ListViewItem();
          Item.Text = (i-StartIndexOffset+StartIndex).ToString();
          // The format mask comes from the stored decimals, the same value the combo box index
          // represents.
          Item.SubItems.Add(x.ToString(ComManager.GetFloatingMaskFromDecimals((short)Decimals)));
          Item.SubItems.Add(y.ToString(ComManager.GetFloatingMaskFromDecimals((short)Decimals)));
          // Add, Pick and Remove use this raw index, so reordering the display never changes which
          // vertex they act on.
          Item.Tag  = i;
          
          lstVertices.Items.Add(Item);
          }
        }

      // Die restlichen Punkte anzeigen
      for(int i=0; i<StartIndexOffset; i++)
        {
        // Eintrag hinzufügen
        double x, y;
        if(m_pParentForm.AreaProof.GetVertex(i, out x, out y))
          {
          System.Windows.Forms.ListViewItem Item = new System.Windows.Forms.ListViewItem();
          // Continues the numbering after the last row of the first loop; with an offset of 0 this
          // loop does not run.
          Item.Text = (i+StartIndex+VertexCount-StartIndexOffset).ToString();
          Item.SubItems.Add(x.ToString(ComManager.GetFloatingMaskFromDecimals((short)Decimals)));
          Item.SubItems.Add(y.ToString(ComManager.GetFloatingMaskFromDecimals((short)Decimals)));
          Item.Tag  = i;
          
          lstVertices.Items.Add(Item);
          }
        }
      }

    //***********************************************************************
    // Anzeige/Speicherung
      
    //***********************************************************************
    // Wenn sich der Polygonzug geschlossen ist, änderst sich auch die Anzeige
    // des Startindex!
    private void chkPolylineClosed_CheckedChanged(object sender, System.EventArgs e)
      {
      // Startpunkt setzen zeigt nur an, wenn der Zug geschlossen ist
      btnPickStartIndex.Enabled = chkPolylineClosed.Checked;
      // Cleared for a multi-selection by DisplayData: that is no area's state.
      if(m_pParentForm.MultiSelect) return;

      // Neusortierung der Punkte, wenn der Zug geschlossen ist?
      bool Update     = false;
      
      // Wenn Zug von geschlossen umschaltet, können sich Listeneinträge ändern.
      if(!chkPolylineClosed.Checked && m_pParentForm.AreaProof.IAreaProof.StartIndexOffset!=0)
        {
        // Opening the polyline while the offset is nonzero reorders the list, so the list is
        // rebuilt.
        Update        = true;
        }

      // The offset is read again after this assignment, so any change that setting Closed makes to
      // it is picked up.
      m_pParentForm.AreaProof.Closed = chkPolylineClosed.Checked;
      if(chkPolylineClosed.Checked && m_pParentForm.AreaProof.IAreaProof.StartIndexOffset!=0)
        {
        Update        = true;
        }

      // Sortierung der Punkte aktualisieren
      if(Update) DisplayVertexList();
      }

    //***********************************************************************
    // Tabelle wird mit den neuen Dezimalstellen neu angezeigt
    private void cmbCoordinatesDecimals_SelectedIndexChanged(object sender, System.EventArgs e)
      {
      // Die Werte werden automatisch durch SelectedIndex geändert.
      if(m_pParentForm.IsUpdating) return;

      // Item n holds n zero decimals, so the index is the decimal count; for example, index 3 is
      // "0.000".
      m_pParentForm.AreaProof.VertexDecimals=cmbCoordinatesDecimals.SelectedIndex;
      
      DisplayVertexList();
      }

    //***********************************************************************
    // Liste muss neu sortiert werden
    private void txtStartIndex_TextChanged(object sender, System.EventArgs e)
      {
      //Flag, um Rekursion der Funktion zu unterbinden
      if(m_pParentForm.IsUpdating || m_pParentForm.MultiSelect) return;
      // While the flag is set, text changes raised during the rebuild return at once instead of
      // re-entering.
      m_pParentForm.IsUpdating = true;

      try
        {
        // Empty, non-numeric or overflowing text throws, and the catch falls back to 1 while the
        // text box keeps what was typed.
        m_pParentForm.AreaProof.IAreaProof.StartIndex = System.Convert.ToInt32(txtStartIndex.Text, 10);
        }
      catch
        {
        m_pParentForm.AreaProof.IAreaProof.StartIndex = 1;
        }
      
      DisplayVertexList();

      // Cleared so that later edits by the user are stored again.
      m_pParentForm.IsUpdating = false;
      }

    //*******************************************************************************
    // Polygonzug auf der Zeichnung Auswählen
    private void btnPickPolyline_Click(object sender, System.EventArgs e)
      {
      // Dialog ausblenden
      m_pParentForm.Hide();

      // Polylinie neu bestimmen
      m_pParentForm.AreaProof.PickPolyline();
      
      // Punkte anzeigen
      DisplayVertexList();

      // Wieder einblenden
      m_pParentForm.Show();
      }

    //*******************************************************************************
    // Punkt in die Vertexliste aufnehmen.
    private void lstVertices_AddButtonClick(object sender, System.EventArgs e)
      {
      // The selected row's Tag supplies the raw vertex index that AddVertex receives.
      System.Windows.Forms.ListViewItem Item = lstVertices.SelectedItem;
      // Without a selected row the click does nothing; the pick and remove handlers follow the
      // same rule.
      if(Item == null) return;

      // Dialog ausblenden
      m_pParentForm.Hide();

      // Punkt einfügen
      m_pParentForm.AreaProof.AddVertex((int)Item.Tag);

      // Punkte anzeigen
      DisplayVertexList();

      // Wieder einblenden
      m_pParentForm.Show();
      }

    //*******************************************************************************
    // Punkt von der Zeichnung auswählen
    private void lstVertices_PickFromDwgButtonClick(object sender, System.EventArgs e)
      {
      System.Windows.Forms.ListViewItem Item = lstVertices.SelectedItem;
      if(Item == null) return;

      // Dialog ausblenden
      m_pParentForm.Hide();

      // Auf der Zeichung die Position des Punktes neu wählen
      m_pParentForm.AreaProof.PickVertexPosition((int)Item.Tag);
      
      // Punkte anzeigen
      DisplayVertexList();

      // Wieder einblenden
      m_pParentForm.Show();
      }

    //*******************************************************************************
    // Entfernt den gewählten Vertex
    private void lstVertices_RemoveButtonClick(object sender, System.EventArgs e)
      {
      // Removal is refused when the list already holds the minimum of 3 rows for a closed area or
      // 2 for an open one; for example, a closed area with 4 rows can drop to 3 and no further.
      System.Windows.Forms.ListViewItem Item = lstVertices.SelectedItem;
      if(Item == null) return;

      //Ein offene Region muss aus mindestens zwei und ein geschlossene aus drei Punkten bestehen
      if(lstVertices.Items.Count <= (m_pParentForm.AreaProof.Closed?3:2)) return;

      // Punkt entfernen
      m_pParentForm.AreaProof.RemoveVertex((int)Item.Tag);
      
      // Punkte anzeigen
      DisplayVertexList();
      }

    //*******************************************************************************
    // Wenn kein Eintrag ausgewählt wurde, kann ein neuer Eintrag erst in der 
    // Zeichnung gewählt werden.
    private void lstVertices_SelectedIndexChanged(object sender, System.EventArgs e)
      {
      // Enabled only with exactly one selected row, because AddVertex is given that row's raw
      // index.
      lstVertices.AddVertexButton.Enabled = lstVertices.SelectedItems.Count == 1;
      }

    //*******************************************************************************
    // Startindex auf der Zeichnung klicken
    private void btnPickStartIndex_Click(object sender, System.EventArgs e)
      {
      // Dialog ausblenden
      m_pParentForm.Hide();

      //Index festlegen
      m_pParentForm.AreaProof.PickStartIndexVertex();
      
      // Punkte anzeigen
      DisplayVertexList();

      // Wieder einblenden
      m_pParentForm.Show();
      }

    //***********************************************************************
    // Aktivieren und Deaktivieren der Zeichenfunktionen der Punkteliste
    private void lstVertices_Enter(object sender, System.EventArgs e)
      {
      // zuerst muss ein Punkt gewählt werden
      if(lstVertices.SelectedItems.Count==1)
        {
        lstVertices.AddVertexButton.Enabled       = true;
        // Uses the same minimum row count as lstVertices_RemoveButtonClick, so the button is
        // greyed out where a click would be refused.
        lstVertices.RemoveVertexButton.Enabled    = (lstVertices.Items.Count > (m_pParentForm.AreaProof.Closed?3:2));
        lstVertices.PickVertexFromDwgButton.Enabled = true;
        }
      }

    //***********************************************************************
    private void lstVertices_Leave(object sender, System.EventArgs e)
      {
      // All three list buttons are active only while the list has focus; lstVertices_Enter turns
      // them back on.
      lstVertices.AddVertexButton.Enabled         = false;
      lstVertices.RemoveVertexButton.Enabled      = false;
      lstVertices.PickVertexFromDwgButton.Enabled = false;
      }
  }
}
