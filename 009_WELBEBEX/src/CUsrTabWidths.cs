/*
 * Edits the left and right road-edge width vertices of the active road axis, where each vertex is
 * a station, a distance value and a connection type to the next vertex. Initialize must run first
 * to cache the axis, and DisplayData then fills both lists from it. Selecting a row shows its
 * details below the lists. Leaving a text box, changing the connection type, switching the
 * selection or calling StoreData writes changed values back through the axis and rebuilds that
 * list. Only one side is selected at a time, tracked by m_pSelItem and m_bLeftSelected, and
 * m_bIsUpdating keeps programmatic control changes from re-entering the handlers.
 */
#region ***** Imports und Namespace **** */

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WELBEBEX.ExportImport.Core;
using WELBEBEX.Export;

#endregion

namespace WELBEBEX
{

  [System.Runtime.InteropServices.ComVisible(false)]
  public class CUsrTabWidths : UserControl, IAxisWidthStations
  {
    // Required designer variable.
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Row items are CRoadWidthItem objects that carry their chain index, so list rows can be
    /// mapped back to axis vertices.
    /// </summary>
    private CUsrStationValueList lstLeftWidth;
    private CUsrStationValueList lstRightWidth;
    internal System.Windows.Forms.TextBox txtStation;
    internal System.Windows.Forms.Label lblStation;
    internal System.Windows.Forms.TextBox txtValue;
    internal System.Windows.Forms.Label lblValue;
    internal System.Windows.Forms.Label lblConnection;
    private CUsrComboBox cmbConnectionType;
    internal System.Windows.Forms.Button btnPickCoords;
    private System.Windows.Forms.ToolTip ttip;
    private System.Windows.Forms.Label lblError;

    private ComManager m_pComMgr;
    private CRoadAxis m_pAxis;
    /// <summary>
    /// Set while the code itself changes selections or refills lists, so that the event handlers
    /// return at once instead of storing or reloading details.
    /// </summary>
    private bool m_bIsUpdating;
    /// <summary>
    /// Row whose details are shown below the lists, or null when none is selected.
    /// </summary>
    private CRoadWidthItem m_pSelItem;
    internal System.Windows.Forms.Label lblSelection;
    private System.Windows.Forms.Button buttonExport;
    private System.Windows.Forms.Button buttonImport;
    private System.Windows.Forms.Button buttonClearRight;
    private System.Windows.Forms.Button buttonClearLeft;

    /// <summary>
    /// Constructor
    /// </summary>
    public CUsrTabWidths() {
      //
      // Required for Windows.Forms Class Composition Designer support
      //
      InitializeComponent();

      m_bIsUpdating = false;
      m_pSelItem = null;
      // The per-row pick buttons are hidden; this control picks coordinates only through
      // btnPickCoords, for the selected vertex.
      lstLeftWidth.PickVertexFromDwgButton.Visible = false;
      lstRightWidth.PickVertexFromDwgButton.Visible = false;
      // With no selection, ShowDetails only clears the fields and disables the combo box, so it
      // never touches m_pAxis, which stays null until Initialize runs.
      ShowDetails();
    }


    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);

    }

    #region ***** Windows Form Designer generated code *****

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CUsrTabWidths));
      this.txtStation = new System.Windows.Forms.TextBox();
      this.lblStation = new System.Windows.Forms.Label();
      this.txtValue = new System.Windows.Forms.TextBox();
      this.lblValue = new System.Windows.Forms.Label();
      this.lblConnection = new System.Windows.Forms.Label();
      this.btnPickCoords = new System.Windows.Forms.Button();
      this.ttip = new System.Windows.Forms.ToolTip(this.components);
      this.lblError = new System.Windows.Forms.Label();
      this.lblSelection = new System.Windows.Forms.Label();
      this.buttonExport = new System.Windows.Forms.Button();
      this.buttonImport = new System.Windows.Forms.Button();
      this.buttonClearRight = new System.Windows.Forms.Button();
      this.buttonClearLeft = new System.Windows.Forms.Button();
      this.cmbConnectionType = new WELBEBEX.CUsrComboBox();
      this.lstRightWidth = new WELBEBEX.CUsrStationValueList();
      this.lstLeftWidth = new WELBEBEX.CUsrStationValueList();
      this.SuspendLayout();
      // 
      // txtStation
      // 
      this.txtStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtStation.Location = new System.Drawing.Point(101, 321);
      this.txtStation.Name = "txtStation";
      this.txtStation.Size = new System.Drawing.Size(100, 20);
      this.txtStation.TabIndex = 101;
      this.txtStation.Text = "txtStation";
      this.ttip.SetToolTip(this.txtStation, "Gibt die Stationierung des gewählten Punkts an");
      this.txtStation.Leave += new System.EventHandler(this.txtStation_Leave);
      // 
      // lblStation
      // 
      this.lblStation.BackColor = System.Drawing.SystemColors.Window;
      this.lblStation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lblStation.Location = new System.Drawing.Point(2, 321);
      this.lblStation.Name = "lblStation";
      this.lblStation.Size = new System.Drawing.Size(100, 20);
      this.lblStation.TabIndex = 100;
      this.lblStation.Text = "Station";
      this.lblStation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.ttip.SetToolTip(this.lblStation, "Gibt die Stationierung des gewählten Punkts an");
      // 
      // txtValue
      // 
      this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.txtValue.Location = new System.Drawing.Point(101, 340);
      this.txtValue.Name = "txtValue";
      this.txtValue.Size = new System.Drawing.Size(100, 20);
      this.txtValue.TabIndex = 103;
      this.txtValue.Text = "txtValue";
      this.ttip.SetToolTip(this.txtValue, "Gibt den Abstand zum Fahrbahnrand an der Stelle des gewählten Punkts an");
      this.txtValue.Leave += new System.EventHandler(this.txtValue_Leave);
      // 
      // lblValue
      // 
      this.lblValue.BackColor = System.Drawing.SystemColors.Window;
      this.lblValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lblValue.Location = new System.Drawing.Point(2, 340);
      this.lblValue.Name = "lblValue";
      this.lblValue.Size = new System.Drawing.Size(100, 20);
      this.lblValue.TabIndex = 102;
      this.lblValue.Text = "Wert";
      this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.ttip.SetToolTip(this.lblValue, "Gibt den Abstand zum Fahrbahnrand an der Stelle des gewählten Punkts an");
      // 
      // lblConnection
      // 
      this.lblConnection.Location = new System.Drawing.Point(2, 372);
      this.lblConnection.Name = "lblConnection";
      this.lblConnection.Size = new System.Drawing.Size(181, 20);
      this.lblConnection.TabIndex = 105;
      this.lblConnection.Text = "Übergangstyp zur nächsten Stelle";
      this.lblConnection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // btnPickCoords
      // 
      this.btnPickCoords.Image = ((System.Drawing.Image)(resources.GetObject("btnPickCoords.Image")));
      this.btnPickCoords.Location = new System.Drawing.Point(208, 321);
      this.btnPickCoords.Name = "btnPickCoords";
      this.btnPickCoords.Size = new System.Drawing.Size(26, 25);
      this.btnPickCoords.TabIndex = 107;
      this.ttip.SetToolTip(this.btnPickCoords, "Graphisch editieren");
      this.btnPickCoords.Click += new System.EventHandler(this.btnPickCoords_Click);
      // 
      // lblError
      // 
      this.lblError.BackColor = System.Drawing.SystemColors.Info;
      this.lblError.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.lblError.Location = new System.Drawing.Point(234, 377);
      this.lblError.Name = "lblError";
      this.lblError.Size = new System.Drawing.Size(164, 60);
      this.lblError.TabIndex = 108;
      this.lblError.Text = "label1";
      this.lblError.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      this.lblError.Visible = false;
      // 
      // lblSelection
      // 
      this.lblSelection.Location = new System.Drawing.Point(2, 301);
      this.lblSelection.Name = "lblSelection";
      this.lblSelection.Size = new System.Drawing.Size(100, 20);
      this.lblSelection.TabIndex = 104;
      this.lblSelection.Text = "Auswahl";
      this.lblSelection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // buttonExport
      // 
      this.buttonExport.Location = new System.Drawing.Point(337, 318);
      this.buttonExport.Name = "buttonExport";
      this.buttonExport.Size = new System.Drawing.Size(75, 23);
      this.buttonExport.TabIndex = 109;
      this.buttonExport.Text = "Export";
      this.ttip.SetToolTip(this.buttonExport, "Speichert Fahrbahnbreiten in Datei, *.WDH");
      this.buttonExport.UseVisualStyleBackColor = true;
      this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
      // 
      // buttonImport
      // 
      this.buttonImport.Location = new System.Drawing.Point(337, 347);
      this.buttonImport.Name = "buttonImport";
      this.buttonImport.Size = new System.Drawing.Size(75, 23);
      this.buttonImport.TabIndex = 110;
      this.buttonImport.Text = "Import";
      this.ttip.SetToolTip(this.buttonImport, "Importiert Fahrbahnbreiten aus Datei, *.WDH");
      this.buttonImport.UseVisualStyleBackColor = true;
      this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
      // 
      // buttonClearRight
      // 
      this.buttonClearRight.Location = new System.Drawing.Point(234, 272);
      this.buttonClearRight.Name = "buttonClearRight";
      this.buttonClearRight.Size = new System.Drawing.Size(75, 23);
      this.buttonClearRight.TabIndex = 128;
      this.buttonClearRight.Text = "Reset";
      this.buttonClearRight.UseVisualStyleBackColor = true;
      this.buttonClearRight.Click += new System.EventHandler(this.buttonClearRight_Click);
      // 
      // buttonClearLeft
      // 
      this.buttonClearLeft.Location = new System.Drawing.Point(4, 272);
      this.buttonClearLeft.Name = "buttonClearLeft";
      this.buttonClearLeft.Size = new System.Drawing.Size(75, 23);
      this.buttonClearLeft.TabIndex = 127;
      this.buttonClearLeft.Text = "Reset";
      this.buttonClearLeft.UseVisualStyleBackColor = true;
      this.buttonClearLeft.Click += new System.EventHandler(this.buttonClearLeft_Click);
      // 
      // cmbConnectionType
      // 
      this.cmbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbConnectionType.Items.AddRange(new object[] {
            "Linearer Verlauf",
            "Zwei quadr. Parabeln",
            "Zwei quadr. Parabeln mit Zwischengerade",
            "Kreisbogen tangential zu Beginn",
            "Kreisbogen tangential zu Ende",
            "Gerade"});
      this.cmbConnectionType.Location = new System.Drawing.Point(2, 392);
      this.cmbConnectionType.Name = "cmbConnectionType";
      this.cmbConnectionType.Size = new System.Drawing.Size(200, 21);
      this.cmbConnectionType.TabIndex = 106;
      this.ttip.SetToolTip(this.cmbConnectionType, "Gibt den Übergangstyp von der gewählten Stelle zur Stelle an");
      this.cmbConnectionType.SelectedIndexChanged += new System.EventHandler(this.cmbConnectionType_SelectedIndexChanged);
      // 
      // lstRightWidth
      // 
      this.lstRightWidth.ColumnCount = 2;
      this.lstRightWidth.ColumnWidth0 = 80;
      this.lstRightWidth.ColumnWidth1 = 80;
      this.lstRightWidth.ColumnWidth2 = 0;
      this.lstRightWidth.HeaderText2 = "";
      this.lstRightWidth.Location = new System.Drawing.Point(232, 2);
      this.lstRightWidth.Name = "lstRightWidth";
      this.lstRightWidth.SelectedIndex = -1;
      this.lstRightWidth.Size = new System.Drawing.Size(198, 264);
      this.lstRightWidth.TabIndex = 1;
      this.lstRightWidth.Title = "Rechter Fahrbahnrand";
      this.lstRightWidth.YOrderAddPolylineButton = 2;
      this.lstRightWidth.YOrderAddVertexButton = 1;
      this.lstRightWidth.YOrderPickFromDwgButton = 3;
      this.lstRightWidth.YOrderRemoveVertexButton = 0;
      this.lstRightWidth.SelectedIndexChanged += new System.EventHandler(this.lstRightWidth_SelectedIndexChanged);
      this.lstRightWidth.AddButtonClick += new System.EventHandler(this.lstRightWidth_AddButtonClick);
      this.lstRightWidth.RemoveButtonClick += new System.EventHandler(this.lstRightWidth_RemoveButtonClick);
      this.lstRightWidth.AddPolylineButtonClick += new System.EventHandler(this.lstRightWidth_AddPolylineButtonClick);
      // 
      // lstLeftWidth
      // 
      this.lstLeftWidth.ColumnCount = 2;
      this.lstLeftWidth.ColumnWidth0 = 80;
      this.lstLeftWidth.ColumnWidth1 = 80;
      this.lstLeftWidth.ColumnWidth2 = 0;
      this.lstLeftWidth.HeaderText2 = "";
      this.lstLeftWidth.Location = new System.Drawing.Point(2, 2);
      this.lstLeftWidth.Name = "lstLeftWidth";
      this.lstLeftWidth.SelectedIndex = -1;
      this.lstLeftWidth.Size = new System.Drawing.Size(198, 264);
      this.lstLeftWidth.TabIndex = 0;
      this.lstLeftWidth.Title = "Linker Fahrbahnrand";
      this.lstLeftWidth.YOrderAddPolylineButton = 2;
      this.lstLeftWidth.YOrderAddVertexButton = 1;
      this.lstLeftWidth.YOrderPickFromDwgButton = 3;
      this.lstLeftWidth.YOrderRemoveVertexButton = 0;
      this.lstLeftWidth.SelectedIndexChanged += new System.EventHandler(this.lstLeftWidth_SelectedIndexChanged);
      this.lstLeftWidth.AddButtonClick += new System.EventHandler(this.lstLeftWidth_AddButtonClick);
      this.lstLeftWidth.RemoveButtonClick += new System.EventHandler(this.lstLeftWidth_RemoveButtonClick);
      this.lstLeftWidth.AddPolylineButtonClick += new System.EventHandler(this.lstLeftWidth_AddPolylineButtonClick);
      // 
      // CUsrTabWidths
      // 
      this.Controls.Add(this.buttonClearRight);
      this.Controls.Add(this.buttonClearLeft);
      this.Controls.Add(this.buttonImport);
      this.Controls.Add(this.buttonExport);
      this.Controls.Add(this.lblError);
      this.Controls.Add(this.btnPickCoords);
      this.Controls.Add(this.cmbConnectionType);
      this.Controls.Add(this.lblConnection);
      this.Controls.Add(this.lblSelection);
      this.Controls.Add(this.txtStation);
      this.Controls.Add(this.lblStation);
      this.Controls.Add(this.txtValue);
      this.Controls.Add(this.lblValue);
      this.Controls.Add(this.lstRightWidth);
      this.Controls.Add(this.lstLeftWidth);
      this.Name = "CUsrTabWidths";
      this.Size = new System.Drawing.Size(459, 449);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Should be the first method called when the tab becomes active
    /// e.g. during the edirection of the axis
    /// </summary>
    public void Initialize(ComManager pComMgr) {
      // Every method that reads or changes vertices relies on m_pAxis set here, so this must
      // precede DisplayData, StoreData and all user actions.
      m_pComMgr = pComMgr;
      m_pAxis = m_pComMgr.GetActiveAxis();
    }


    public void StoreData() {
      // Commits pending edits of the selected vertex; nothing is written if no vertex is selected
      // or no field differs.
      StoreDetails();
    }


    /// <summary>
    /// Shows the current settings of the given axis
    /// </summary>
    public void DisplayData() {
      // The flag keeps the selection changes made by FillWidthList from running the selection
      // handlers, which would store details of a selection that is about to be discarded.
      m_bIsUpdating = true;
      FillWidthList(true, -1);
      FillWidthList(false, -1);
      m_pSelItem = null;
      ShowDetails();
      m_bIsUpdating = false;
    }


    /// <summary>
    /// Fills the ListView with corresponding entries of CRoadAxis
    /// </summary>
    /// <param name="bLeft">TRUE - fill left list, FALSE - fill right list</param>
    /// <param name="iNewSelected">Specifies the item to be selected afterwards, -1 if none</param>
    private void FillWidthList(bool bLeft, short iNewSelected) {
      CUsrStationValueList list = bLeft ? lstLeftWidth : lstRightWidth;

      list.Items.Clear();

      // Rows are rebuilt from the axis in chain order, each item keeping its chain index i; a
      // vertex the axis fails to return gets no row.
      int iChainCount = m_pAxis.RoadWidthVertexCount(bLeft);
      for (short i = 0; i < iChainCount; i++) {
        Double dStation; Double dValue; ERoadWidthConnType eCT; Boolean bUserDefined;
        if (m_pAxis.GetRoadWidthVertex(bLeft, i, out dStation, out dValue, out eCT, out bUserDefined)) {
          CRoadWidthItem item = new CRoadWidthItem();
          item.Set(i, dStation, dValue, eCT, bUserDefined, true);
          list.Items.Add(item);
        }
      }
      list.SelectedIndex = iNewSelected;
    } // FillWidthList


    /// <summary>
    /// Displays the details of the current selected item
    /// If item is null, display is cleared
    /// </summary>
    private void ShowDetails()
    {
      if (m_pSelItem != null)
      {
        txtStation.Text = m_pSelItem.StationString;
        txtValue.Text = m_pSelItem.ValueString;
        cmbConnectionType.Enabled = true;
        // The switch maps the type to its combo box position, in the same order as the Items list
        // and the reverse switch in StoreDetails; a type not listed leaves the previous position.
        switch (m_pSelItem.ConnType)
        {
          case ERoadWidthConnType.eLinear: cmbConnectionType.SelectedIndex = 0; break;
          case ERoadWidthConnType.e2Parabel: cmbConnectionType.SelectedIndex = 1; break;
          case ERoadWidthConnType.e2ParabelWithLine: cmbConnectionType.SelectedIndex = 2; break;
          case ERoadWidthConnType.eArcStart: cmbConnectionType.SelectedIndex = 3; break;
          case ERoadWidthConnType.eArcEnd: cmbConnectionType.SelectedIndex = 4; break;
          case ERoadWidthConnType.eStraight: cmbConnectionType.SelectedIndex = 5; break;
        }

        Boolean bShowError; String sMsg;
        // m_bLeftSelected must already name the side of m_pSelItem, or the error of the other
        // side's vertex is shown.
        m_pAxis.GetRoadWidthVertexError(m_bLeftSelected, (Int16)m_pSelItem.ChainIndex, out bShowError, out sMsg);
        lblError.Text = sMsg;
        lblError.Visible = bShowError;
      }
      else
      {
        txtStation.Text = "";
        txtValue.Text = "";
        // The cleared state shows the first type in a disabled combo box.
        cmbConnectionType.SelectedIndex = 0;
        cmbConnectionType.Enabled = false;
      }
    } // ShowDetails


    /// <summary>
    /// A field whose text still equals the item's own formatted string keeps the item's exact
    /// number, so display rounding never moves an unchanged vertex. Text that fails to parse
    /// returns false and leaves the axis untouched. True is returned whenever some field differed,
    /// even if the axis rejects the change. Only on acceptance are newIndex and the item updated.
    /// </summary>
    private static bool SaveDetails(CUsrTabWidths control, CRoadAxis axis, CRoadWidthItem selectedItem, string stationText, string valueText, ERoadWidthConnType connectionType, bool isLeft, ref Int16 newIndex)
    {
      if (selectedItem == null) return false;
      // Values in controls changed
      Double dStation, dValue;
      ERoadWidthConnType eConnectionType;
      Boolean bChanged = false;
      if (selectedItem.StationString == stationText)
        dStation = selectedItem.Station;
      else
      {
        if (!Double.TryParse(stationText, out dStation)) return false;
        bChanged = true;
      }
      if (selectedItem.ValueString == valueText)
        dValue = selectedItem.Value;
      else
      {
        if (!Double.TryParse(valueText, out dValue)) return false;
        bChanged = true;
      }
      // Both branches take the new type; the comparison only decides whether a change is recorded.
      if (selectedItem.ConnType == connectionType)
        eConnectionType = connectionType;
      else
      {
        eConnectionType = connectionType;
        bChanged = true;
      }

      if (!bChanged) return false;

      // Values have been changed
      Int16 iNewIndex;
      // iNewIndex is the position the axis reports for the vertex after the change, which the
      // caller then selects.
      if (axis.SetRoadWidthVertex(isLeft, (Int16)selectedItem.ChainIndex, dStation, dValue, eConnectionType, out iNewIndex))
      {
        newIndex = iNewIndex;
        selectedItem.Set(iNewIndex, dStation, dValue, eConnectionType, false, false);
      }
      return true;
    }


    /// <summary>
    /// Checks if the displayed values have been changed. If so, set new values in axis
    /// </summary>
    private void StoreDetails()
    {
      ERoadWidthConnType eConnectionType;
      // Combo positions map back to types in the same order as ShowDetails; no selection (-1)
      // gives eUnknown.
      switch (cmbConnectionType.SelectedIndex)
      {
        case 0: eConnectionType = ERoadWidthConnType.eLinear; break;
        case 1: eConnectionType = ERoadWidthConnType.e2Parabel; break;
        case 2: eConnectionType = ERoadWidthConnType.e2ParabelWithLine; break;
        case 3: eConnectionType = ERoadWidthConnType.eArcStart; break;
        case 4: eConnectionType = ERoadWidthConnType.eArcEnd; break;
        case 5: eConnectionType = ERoadWidthConnType.eStraight; break;
        default: eConnectionType = ERoadWidthConnType.eUnknown; break;
      }
      // If the axis refuses the change, -1 reaches FillWidthList and no row is selected.
      Int16 iNewIndex = -1;


      Boolean bWasSaved = SaveDetails(this, m_pAxis, m_pSelItem, this.txtStation.Text, txtValue.Text, eConnectionType, m_bLeftSelected, ref iNewIndex);
      if (bWasSaved)
      {
        // m_pSelItem still holds the edited item object, not one of the new rows built here.
        FillWidthList(m_bLeftSelected, iNewIndex);
      }
    } // StoreDetails


    /// <summary>
    /// Insert a new vertex to list
    /// </summary>
    private void AddVertex(bool bLeft) {
      CUsrStationValueList list = bLeft ? lstLeftWidth : lstRightWidth;
      int iChainCount = m_pAxis.RoadWidthVertexCount(bLeft);

      Int16 iNewIndex;
      // With a selected vertex on this side that is not the last, the new vertex goes halfway to
      // the next row: 10.0/3.0 and 20.0/3.5 give station 15.0, value 3.25. The next row is read by
      // chain index, so list positions must match chain indices.
      if (m_pSelItem != null && bLeft == m_bLeftSelected && m_pSelItem.ChainIndex < iChainCount - 1) {
        CRoadWidthItem nextItem = (CRoadWidthItem)list.Items[m_pSelItem.ChainIndex + 1];
        if (!m_pAxis.InsertRoadWidthVertex(bLeft,
                                           (m_pSelItem.Station + nextItem.Station) / 2.0,
                                           (m_pSelItem.Value + nextItem.Value) / 2.0,
                                           ERoadWidthConnType.eLinear,
                                           out iNewIndex))
          return;
      }
      else {
        // Otherwise it is appended 1.0 after the last row with the same value, e.g. 120.0/3.0
        // gives 121.0/3.0; an empty list makes Last throw.
        CRoadWidthItem lastItem =
          (list.Items.Cast<CRoadWidthItem>()).Last<CRoadWidthItem>();
        if (!m_pAxis.InsertRoadWidthVertex(bLeft,
                                           lastItem.Station + 1.0, lastItem.Value,
                                           ERoadWidthConnType.eLinear, out iNewIndex))
          return;
      }

      // Reached only if the axis accepted the insertion; the new vertex becomes the selection.
      FillWidthList(bLeft, iNewIndex);
    } // AddVertex


    /// <summary>
    /// Remove selected vertex from list
    /// </summary>
    private void RemoveVertex(bool bLeft) {
      System.Diagnostics.Debug.Assert(bLeft == m_bLeftSelected);
      CUsrStationValueList list = bLeft ? lstLeftWidth : lstRightWidth;
      if (list == null) return;

      // if item with focus is selected in list, we assume that all selected
      // items have to be deleted
      if (m_pSelItem == null) {
        if (list.SelectedItems.Count == 0) return;
        System.Collections.SortedList sortedSelection
          = new System.Collections.SortedList(list.SelectedItems.Count);
        foreach (ListViewItem itemSel in list.SelectedItems) {
          CRoadWidthItem item = (CRoadWidthItem)itemSel;
          if (item != null) {
            // SortedList orders the selection by chain index; a duplicate index would make Add
            // throw.
            sortedSelection.Add(item.ChainIndex, item);
          }
        } // for: all selected items
        // Removal runs from the highest chain index down so that it never shifts indices still to
        // be removed: with 2 and 5 selected, 5 goes first; removing 2 first would turn 5 into 4.
        for (int i = sortedSelection.Count - 1; i >= 0; i--) {
          CRoadWidthItem item = (CRoadWidthItem)sortedSelection.GetByIndex(i);
          m_pAxis.RemoveRoadWidthVertex(bLeft, (Int16)item.ChainIndex);
        } // for: all sorted, selected items
        FillWidthList(bLeft, -1);
      }
        // item with focus chosen => remove it, only
      else if (bLeft == m_bLeftSelected && m_pAxis.RemoveRoadWidthVertex(bLeft, (Int16)m_pSelItem.ChainIndex))
        FillWidthList(bLeft, -1);
    } // RemoveVertex


    private void lstLeftWidth_SelectedIndexChanged(object sender, EventArgs e) {
      if (m_bIsUpdating) return;
      m_bIsUpdating = true;
      // StoreDetails runs while m_pSelItem and m_bLeftSelected still describe the previous
      // selection, so pending edits reach the right vertex.
      StoreDetails();
      // Clearing the other list keeps a single selection across both sides; any handler this
      // triggers returns early because m_bIsUpdating is set.
      lstRightWidth.SelectedIndex = -1;
      m_bLeftSelected = true;
      m_pSelItem = (CRoadWidthItem)lstLeftWidth.SelectedItem;
      ShowDetails();
      m_bIsUpdating = false;
    }


    /// <summary>
    /// Same steps as the left handler with the sides swapped.
    /// </summary>
    private void lstRightWidth_SelectedIndexChanged(object sender, EventArgs e) {
      if (m_bIsUpdating) return;
      m_bIsUpdating = true;
      StoreDetails();
      lstLeftWidth.SelectedIndex = -1;
      m_bLeftSelected = false;
      m_pSelItem = (CRoadWidthItem)lstRightWidth.SelectedItem;
      ShowDetails();
      m_bIsUpdating = false;
    }


    private void lstLeftWidth_AddButtonClick(object sender, EventArgs e) {
      AddVertex(true);
    }


    private void lstRightWidth_AddButtonClick(object sender, EventArgs e) {
      AddVertex(false);
    }


    private void lstLeftWidth_RemoveButtonClick(object sender, EventArgs e) {
      RemoveVertex(true);
    }


    private void lstRightWidth_RemoveButtonClick(object sender, EventArgs e) {
      RemoveVertex(false);
    }


    private void btnPickCoords_Click(object sender, EventArgs e) {
      if (m_pSelItem == null) return;

      // If there is a vertex in the opposite list, take only the selected axis' side into account
      double dStation, dValue;
      double dSearchValue = m_pSelItem.Value;
      // Left-side values are sign-flipped for PickStation and flipped back after it, so the pick
      // sees left offsets with the opposite sign to the stored ones.
      if (m_bLeftSelected) dSearchValue *= -1.0;
      
      double dZ; Int16 iFlags;
      if (m_pAxis.PickStation(ParentForm, out dStation, out dValue, out dZ, out iFlags, m_bLeftSelected, true, m_pSelItem.Station, dSearchValue)) {
        if (m_bLeftSelected) dValue *= -1.0;
        // With iFlags 0 only the picked station is used and the vertex keeps its distance.
        if (iFlags == 0) dValue = m_pSelItem.Value;

        Int16 iNewIndex;
        // The connection type is kept; the list refreshes only when the axis accepts the new
        // position.
        if (m_pAxis.SetRoadWidthVertex(m_bLeftSelected, (Int16)m_pSelItem.ChainIndex, dStation, dValue,
                                       m_pSelItem.ConnType, out iNewIndex)) {
          FillWidthList(m_bLeftSelected, iNewIndex);
        }
        // When the bit with value 2 is set, a cross slope is taken from the picked height over the
        // distance: dZ 101.00, central 100.85 and dValue 3.0 give 0.05. A zero distance gives an
        // infinite or NaN slope, since double division does not throw.
        if ((iFlags & 2) != 0) {
          double dZCentral = m_pAxis.GetZat(dStation);
          double dSlope = (dZ - dZCentral) / dValue;
          m_pAxis.InsertCrossSlopeVertex(m_bLeftSelected, dStation, dSlope, out iNewIndex);
        }
      }
    }


    private void cmbConnectionType_SelectedIndexChanged(object sender, EventArgs e) {
      if (m_bIsUpdating) return;
      m_bIsUpdating = true;
      StoreDetails();
      // Showing the details again refreshes the error label for the stored type.
      ShowDetails();
      m_bIsUpdating = false;
    }


    private void txtStation_Leave(object sender, EventArgs e) {
      // Edits are committed only when focus leaves the box, not on each keystroke.
      if (m_bIsUpdating) return;
      m_bIsUpdating = true;
      StoreDetails();
      m_bIsUpdating = false;
    }


    private void txtValue_Leave(object sender, EventArgs e) {
      if (m_bIsUpdating) return;
      m_bIsUpdating = true;
      StoreDetails();
      m_bIsUpdating = false;
    }

    private void lstLeftWidth_AddPolylineButtonClick(object sender, EventArgs e) {
      // The list is refreshed only when the axis reports that a polyline was added.
      if (m_pAxis.AddRoadWidthPolyline(ParentForm, true)) {
        FillWidthList(true, -1);
      }
    }

    private void lstRightWidth_AddPolylineButtonClick(object sender, EventArgs e) {
      if (m_pAxis.AddRoadWidthPolyline(ParentForm, false)) {
        FillWidthList(false, -1);
      }
    }

    /// <summary>
    /// Side that m_pSelItem belongs to, set by the selection handlers; false until a row is first
    /// selected.
    /// </summary>
    private Boolean m_bLeftSelected;

    private void buttonExport_Click(object sender, EventArgs e) {
      // Exports the rows as currently listed, which show the axis as of the last refill.
      List<CRoadWidthItem> left = lstLeftWidth.Items.Cast<CRoadWidthItem>().ToList();
      List<CRoadWidthItem> right = lstRightWidth.Items.Cast<CRoadWidthItem>().ToList();
      Export.AxisWidthExport.Save(m_pAxis.Description, left, right);
    }

    private void buttonImport_Click(object sender, EventArgs e) {
      AxisWidthImport.Load(this);
    }

    /// <summary>
    /// Overwrites one side with the given data; an empty list makes data[0] throw after all but the
    /// first vertex were already removed.
    /// </summary>
    public void Replace(List<Export.StationData> data, Side side) {
      Boolean isLeft = side == Side.Left;
      // The old selection is dropped because its chain index does not survive the rebuild.
      m_pSelItem = null;
      var currentCount = m_pAxis.RoadWidthVertexCount(isLeft);
      // Clear all except for the first
      for (Int16 i = (Int16)(currentCount - 1); i > 0; i--) {
        // Removal goes from the end down to index 1, so the remaining indices stay valid;
        // Debugger.Break marks results the loop does not expect.
        var removed = m_pAxis.RemoveRoadWidthVertex(isLeft, i);
        if (!removed) {
          System.Diagnostics.Debugger.Break();
        }
      }
      var first = data[0];
      Int16 tmp;
      // Vertex 0 is overwritten instead of removed, and ExtraValue is cast straight to the
      // connection type.
      m_pAxis.SetRoadWidthVertex(isLeft, 0, first.Station, first.Value, (ERoadWidthConnType)first.ExtraValue, out tmp);

      for (int i = 1; i < data.Count; i++) {
        var pt = data[i];
        Boolean inserted = m_pAxis.InsertRoadWidthVertex(isLeft, pt.Station, pt.Value, (ERoadWidthConnType)pt.ExtraValue, out tmp);
        // Each insertion is expected at index i, which assumes data arrives in the order the axis
        // keeps its vertices.
        if (i != tmp) {
          System.Diagnostics.Debugger.Break();
        }
      }
      FillWidthList(isLeft, 0);
      ShowDetails();
    }

    private void buttonClearLeft_Click(object sender, EventArgs e) {
      ClearWidthList(Side.Left);
    }

    private void buttonClearRight_Click(object sender, EventArgs e) {
      ClearWidthList(Side.Right);
    }

    private void ClearWidthList(Side side) {
      var isLeft = side == Side.Left;
      var list = isLeft ? lstLeftWidth : lstRightWidth;
      var count = list.Items.Count;
      // Index 1 is removed count - 1 times because each removal shifts the next vertex into index
      // 1: four rows mean three removals, leaving vertex 0. count comes from the list, so the list
      // must match the axis.
      for (Int16 i = 1; i < count; i++) {
        var removed = m_pAxis.RemoveRoadWidthVertex(isLeft, 1);
      }
      // Read from the list before it is refreshed; the item still stands for chain index 0, and an
      // empty list makes this throw.
      var firstItem = (CRoadWidthItem)list.Items[0];
      Int16 newIndex = -1;
      // The first vertex is reset to station 0.000, value 2.500 and linear by passing formatted
      // text through SaveDetails, where text equal to the item's own string keeps the stored
      // number.
      SaveDetails(this, m_pAxis, firstItem, (0.0).ToString("0.000"), (2.5).ToString("0.000"), ERoadWidthConnType.eLinear, isLeft, ref newIndex);
      FillWidthList(isLeft, 0);
      ShowDetails();
    }

  }
}
