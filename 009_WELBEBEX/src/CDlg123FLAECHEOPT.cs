/*
 * Edits the area proofs of a drawing through a list of areas beside two tab pages: a general page
 * and a vertices page. The list is built from the manager's area indices and sorted by each area's
 * SortIndex. The selected row decides which area the manager makes active and m_pArea holds.
 * Before any switch of area or tab, the page last shown writes its edits back (StoreData), and
 * afterwards the new page redraws (DisplayData). While the code itself changes the list or tabs,
 * m_bIsUpdating is set so that the change handlers return at once. The form's desktop position is
 * saved on closing and restored on load through the manager's defaults.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using System.IO;


namespace WELBEBEX
{
    /// <summary>
    /// Definition of the Options form in the area proof dialog.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CDlg123FLAECHEOPT : System.Windows.Forms.Form
    {
        #region Fields
        internal System.Windows.Forms.Label lblListCaption;
        internal System.Windows.Forms.Button btnUpdate;
        internal System.Windows.Forms.Button btnZoom;
        internal System.Windows.Forms.Button btnHelp;
        internal System.Windows.Forms.Button btnCancel;
        internal System.Windows.Forms.Button btnOk;
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ComManager m_pComMgr;
        private CAreaProof m_pArea;
        /// <summary>
        /// True while the code itself changes the selection or tabs, so
        /// lstAreas_SelectedIndexChanged and tabMain_SelectedIndexChanged do nothing.
        /// </summary>
        private bool m_bIsUpdating;
        /// <summary>
        /// True while more than one list row is selected; picking and exporting then work on all
        /// selected areas.
        /// </summary>
        private bool m_bMultiSelect;
        /// <summary>
        /// The tab page whose user control StoreData and DisplayData talk to; it changes only in
        /// tabMain_SelectedIndexChanged.
        /// </summary>
        private System.Windows.Forms.TabPage m_pLastOpenTab;
        /// <summary>
        /// List position restored when a Ctrl+click would leave no row selected.
        /// </summary>
        private int m_iLastSingleSelectedArea;

        private System.Windows.Forms.ToolTip ToolTip;
        internal System.Windows.Forms.Button btnPrevArea;
        internal System.Windows.Forms.Button btnNextArea;
        internal System.Windows.Forms.ListBox lstAreas;
        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tabGeneral;
        private CUsrAreaTabGeneral usrGeneral;
        private CUsrAreaTabVertices usrVertices;
        private System.Windows.Forms.ContextMenu ctxtMenu;
        private System.Windows.Forms.MenuItem mitSelectAll;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        internal System.Windows.Forms.Button btnErase;
        private TabPage tabVertices;
        #endregion

        private const string AREA_PROOF_FILE_DIR = "AreaProof";
        private const string AREA_OPT_FORM_POS_X = "AreaProofOptPosX";
        private const string AREA_OPT_FORM_POS_Y = "AreaProofOptPosY";
        private const short C123HELP_AREA_PROOF_OPT = 50;

        public CDlg123FLAECHEOPT(ComManager pComMgr)
        {
            // Set before InitializeComponent and FillAreaListbox so that the selection changes
            // made while building the form do not call StoreData on pages that have no data yet.
            m_bIsUpdating = true;
            m_bMultiSelect = false;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            m_pComMgr = pComMgr;

            // Both pages get this form and the manager before any data is displayed.
            usrGeneral.Initialize(this, m_pComMgr);
            usrVertices.Initialize(this, m_pComMgr);

            // The list selection starts from the area the drawing marks as current;
            // m_iLastSingleSelectedArea is its list position (the list is sorted by SortIndex).
            FillAreaListbox(m_pComMgr.IDwg.GetCurrentAreaProofIndex());
            m_iLastSingleSelectedArea = lstAreas.SelectedIndex;
            m_pLastOpenTab = tabGeneral;

            DisplayData();
            UpdateDialogText();

            m_bIsUpdating = false;
        }

        /// <summary>
        /// Clean up any resources being used.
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

        #region Windows Vom Designer generierter Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDlg123FLAECHEOPT));
            this.lblListCaption = new System.Windows.Forms.Label();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.btnPrevArea = new System.Windows.Forms.Button();
            this.btnNextArea = new System.Windows.Forms.Button();
            this.btnZoom = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.lstAreas = new System.Windows.Forms.ListBox();
            this.ctxtMenu = new System.Windows.Forms.ContextMenu();
            this.mitSelectAll = new System.Windows.Forms.MenuItem();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.usrGeneral = new WELBEBEX.CUsrAreaTabGeneral();
            this.tabVertices = new System.Windows.Forms.TabPage();
            this.usrVertices = new WELBEBEX.CUsrAreaTabVertices();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.btnErase = new System.Windows.Forms.Button();
            this.tabMain.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabVertices.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblListCaption
            // 
            this.lblListCaption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.lblListCaption.Location = new System.Drawing.Point(463, 18);
            this.lblListCaption.Name = "lblListCaption";
            this.lblListCaption.Size = new System.Drawing.Size(115, 23);
            this.lblListCaption.TabIndex = 31;
            this.lblListCaption.Text = "Flächen";
            this.lblListCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.btnUpdate.Image = ((System.Drawing.Image)(resources.GetObject("btnUpdate.Image")));
            this.btnUpdate.Location = new System.Drawing.Point(472, 259);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(26, 25);
            this.btnUpdate.TabIndex = 33;
            this.ToolTip.SetToolTip(this.btnUpdate, "Aktualisiert die gewählte Fläche");
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // btnPrevArea
            // 
            this.btnPrevArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.btnPrevArea.Image = ((System.Drawing.Image)(resources.GetObject("btnPrevArea.Image")));
            this.btnPrevArea.Location = new System.Drawing.Point(534, 259);
            this.btnPrevArea.Name = "btnPrevArea";
            this.btnPrevArea.Size = new System.Drawing.Size(26, 25);
            this.btnPrevArea.TabIndex = 35;
            this.ToolTip.SetToolTip(this.btnPrevArea, "Setzt die vorhergehende Fläche aktuell");
            this.btnPrevArea.Click += new System.EventHandler(this.btnPrevSection_Click);
            // 
            // btnNextArea
            // 
            this.btnNextArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.btnNextArea.Image = ((System.Drawing.Image)(resources.GetObject("btnNextArea.Image")));
            this.btnNextArea.Location = new System.Drawing.Point(565, 259);
            this.btnNextArea.Name = "btnNextArea";
            this.btnNextArea.Size = new System.Drawing.Size(26, 25);
            this.btnNextArea.TabIndex = 36;
            this.ToolTip.SetToolTip(this.btnNextArea, "Setzt die nachfolgende Fläche aktuell");
            this.btnNextArea.Click += new System.EventHandler(this.btnNextSection_Click);
            // 
            // btnZoom
            // 
            this.btnZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.btnZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnZoom.Image")));
            this.btnZoom.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
            this.btnZoom.Location = new System.Drawing.Point(503, 259);
            this.btnZoom.Name = "btnZoom";
            this.btnZoom.Size = new System.Drawing.Size(26, 25);
            this.btnZoom.TabIndex = 34;
            this.ToolTip.SetToolTip(this.btnZoom, "Zoomt zur aktuellen Fläche");
            this.btnZoom.Click += new System.EventHandler(this.btnZoom_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); this.btnHelp.Location = new System.Drawing.Point(516, 388);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.TabIndex = 39;
            this.btnHelp.Text = "Hilfe";
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(516, 356);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.TabIndex = 38;
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(516, 324);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 37;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lstAreas
            // 
            this.lstAreas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.lstAreas.ContextMenu = this.ctxtMenu;
            this.lstAreas.Location = new System.Drawing.Point(463, 41);
            this.lstAreas.Name = "lstAreas";
            this.lstAreas.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstAreas.Size = new System.Drawing.Size(128, 212);
            this.lstAreas.TabIndex = 32;
            this.lstAreas.SelectedIndexChanged += new System.EventHandler(this.lstAreas_SelectedIndexChanged);
            // 
            // ctxtMenu
            // 
            this.ctxtMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mitSelectAll});
            // 
            // mitSelectAll
            // 
            this.mitSelectAll.Index = 0;
            this.mitSelectAll.Text = "Alles Markieren";
            this.mitSelectAll.Click += new System.EventHandler(this.mitSelectAll_Click);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabGeneral);
            this.tabMain.Controls.Add(this.tabVertices);
            this.tabMain.Location = new System.Drawing.Point(3, 3);
            this.tabMain.Name = "tabMain";
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Size = new System.Drawing.Size(443, 411);
            this.tabMain.TabIndex = 40;
            this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.usrGeneral);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(435, 385);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "Allgemein";
            // 
            // usrGeneral
            // 
            this.usrGeneral.Location = new System.Drawing.Point(2, 2);
            this.usrGeneral.Name = "usrGeneral";
            this.usrGeneral.Size = new System.Drawing.Size(433, 375);
            this.usrGeneral.TabIndex = 0;
            // 
            // tabVertices
            // 
            this.tabVertices.Controls.Add(this.usrVertices);
            this.tabVertices.Location = new System.Drawing.Point(4, 22);
            this.tabVertices.Name = "tabVertices";
            this.tabVertices.Size = new System.Drawing.Size(435, 385);
            this.tabVertices.TabIndex = 1;
            this.tabVertices.Text = "Punkte";
            // 
            // usrVertices
            // 
            this.usrVertices.Location = new System.Drawing.Point(2, 2);
            this.usrVertices.Name = "usrVertices";
            this.usrVertices.Size = new System.Drawing.Size(433, 375);
            this.usrVertices.TabIndex = 0;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "txt";
            this.saveFileDialog.FileName = "doc1";
            this.saveFileDialog.Filter = "Text Dateien|*.txt|Alle Dateien|*.*";
            this.saveFileDialog.Title = "Flächennachweis speichern";
            // 
            // btnErase
            // 
            this.btnErase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))); this.btnErase.Image = ((System.Drawing.Image)(resources.GetObject("btnErase.Image")));
            this.btnErase.Location = new System.Drawing.Point(565, 289);
            this.btnErase.Name = "btnErase";
            this.btnErase.Size = new System.Drawing.Size(26, 25);
            this.btnErase.TabIndex = 41;
            this.btnErase.Click += new System.EventHandler(this.btnErase_Click);
            // 
            // CDlg123FLAECHEOPT
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(597, 417);
            this.Controls.Add(this.btnErase);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.lblListCaption);
            this.Controls.Add(this.btnUpdate);
            this.Controls.Add(this.btnPrevArea);
            this.Controls.Add(this.btnNextArea);
            this.Controls.Add(this.btnZoom);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lstAreas);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CDlg123FLAECHEOPT";
            this.ShowInTaskbar = false;
            this.Text = "Flächennachweis Optionen";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CDlg123FLAECHEOPT_Closing);
            this.Load += new System.EventHandler(this.CDlg123FLAECHEOPT_Load);
            this.tabMain.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabVertices.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        public bool IsUpdating
        {
            get
            {
                return m_bIsUpdating;
            }
            set
            {
                m_bIsUpdating = value;
            }
        }
        public bool MultiSelect
        {
            get
            {
                return m_bMultiSelect;
            }
        }
        public CAreaProof AreaProof
        {
            get
            {
                return m_pArea;
            }
        }

        #endregion

        #region Local Private Methods
        /// <summary>
        /// Rebuilds the list from the manager's area indices and selects the row whose area index
        /// is iSelIndex. Each area is inserted after all rows with an equal or lower SortIndex,
        /// which keeps ties in the order of the manager. Example: rows with sort indices 1, 3, 3, 5
        /// and a new area with 3 give an insert position of 3, just before the 5. SetActiveArea is
        /// called for every area while reading it, so the active area must be set back to iSelIndex
        /// at the end.
        /// </summary>
        private void FillAreaListbox(int iSelIndex)
        {
            lstAreas.Items.Clear();
            ArrayList coll = m_pComMgr.AreaProofIndices;
            for (int i = 0; i < coll.Count; ++i)
            {
                int iIndex = (int)coll[i];
                m_pArea = m_pComMgr.SetActiveArea(iIndex);
                if (m_pArea != null)
                {
                    int iAreaSortIndex = m_pArea.SortIndex;
                    CAreaListItem pNewListItem = new CAreaListItem(iIndex, iAreaSortIndex, 
						m_pArea.Description);

					CAreaListItem pLastItem = null;
					int iInsertIndex = 0;
					foreach (CAreaListItem pItem in lstAreas.Items)
					{
						System.Diagnostics.Debug.Assert(pLastItem == null || pLastItem.SortIndex <= pItem.SortIndex);
						pLastItem = pItem;
						if (pItem.SortIndex > iAreaSortIndex)
						{
							break;
						}
						++iInsertIndex;
					}

					lstAreas.Items.Insert(iInsertIndex, pNewListItem);
                }
            }
            // Entsprechenden Listeneintrag selektieren
            short j = 0;
            // Selection is made by area index, not by list position, because sorting moves rows
            // away from their index order.
            foreach (CAreaListItem item in lstAreas.Items)
            {
                if (item.Index == iSelIndex)
                {
                    lstAreas.SelectedIndex = j;
                    break;
                }
                ++j;
            }

            if (lstAreas.SelectedItems.Count != 1)
            {
                System.Diagnostics.Debug.Assert(false);
            }

            // Leaves the requested area active and in m_pArea, whatever area the loop above
            // activated last.
            m_pArea = m_pComMgr.SetActiveArea((short)iSelIndex);
            System.Diagnostics.Debug.Assert(m_pArea != null);
        }

        /// <summary>
        /// Activates the area of SelectedItem, which in a multi-selection is the first selected
        /// row.
        /// </summary>
        private void MakeSelectedAxisActive()
        {
            CAreaListItem item = (CAreaListItem) lstAreas.SelectedItem;
            m_pArea = m_pComMgr.SetActiveArea(item.Index);
            System.Diagnostics.Debug.Assert(m_pArea != null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes a changed description into the active area. The list is then refilled, because
        /// the row text has changed, and the selection is kept by area index. Nothing happens if
        /// the text is unchanged.
        /// </summary>
        public void SetDescription(string strDescription)
        {
            if (strDescription != m_pArea.IAreaProof.Description)
            {
                m_pArea.IAreaProof.Description = strDescription;

                // Liste neu füllen und den richtigen Index finden
                m_bIsUpdating = true;
                foreach (CAreaListItem item in lstAreas.Items)
                {
                    if (item.Index == m_pArea.Index)
                    {
                        CAreaListItem pSelectedListItem = (CAreaListItem) lstAreas.SelectedItem;
                        int iSelIndex = pSelectedListItem == null ? -1 : pSelectedListItem.Index;
                        this.FillAreaListbox(iSelIndex);
                        break;
                    }
                }
                UpdateDialogText();
                m_bIsUpdating = false;
            }
        }
    
        /// <summary>
        /// Lets only the page last shown save its edits, so this must run before m_pLastOpenTab or
        /// the active area changes.
        /// </summary>
        public void StoreData()
        {
            if (m_pLastOpenTab == tabGeneral)
            {
                usrGeneral.StoreData();
            }
            else if (m_pLastOpenTab == tabVertices)
            {
                usrVertices.StoreData();
            }
        }
        private void DisplayData()
        {
            if (m_pLastOpenTab == tabGeneral)
            {
                usrGeneral.DisplayData();
            }
            else if (m_pLastOpenTab == tabVertices)
            {
                usrVertices.DisplayData();
            }
        }

        private void UpdateDialogText()
        {
            if (m_pArea != null)
            {
                this.Text = "Flächennachweis Optionen - " + m_pArea.Description;
            }
            else
            {
                this.Text = "Flächennachweis Optionen";
            }
        }

        /// <summary>
        /// Moves the single selection one row forward or back and wraps at both ends. Example: with
        /// 4 rows, Next from position 3 goes to 0, and Previous from 0 goes to 3. Any
        /// multi-selection ends here.
        /// </summary>
        private void BrowseAreas(bool bNext)
        {
            m_bIsUpdating = true;
            int iSelIndex = lstAreas.SelectedIndex;
            if (bNext)
            {
                if (iSelIndex == lstAreas.Items.Count - 1)
                {
                    iSelIndex = 0;
                }
                else
                {
                    ++iSelIndex;
                }
            }
            else
            {
                if (iSelIndex == 0)
                {
                    iSelIndex = lstAreas.Items.Count - 1;
                }
                else
                {
                    --iSelIndex;
                }
            }
            // The list is multi-select: SelectedIndex alone would add the row to the selection.
            lstAreas.ClearSelected();
            lstAreas.SelectedIndex = iSelIndex;
            m_bMultiSelect = false;
            m_iLastSingleSelectedArea = iSelIndex;
            MakeSelectedAxisActive();
            m_bIsUpdating = false;
        }

        private void StoreLocation()
        {
            m_pComMgr.Defaults.SetInteger(AREA_OPT_FORM_POS_X, DesktopLocation.X);
            m_pComMgr.Defaults.SetInteger(AREA_OPT_FORM_POS_Y, DesktopLocation.Y);
        }

        private void RestoreLocation()
        {
            int iX = m_pComMgr.Defaults.Int(AREA_OPT_FORM_POS_X);
            int iY = m_pComMgr.Defaults.Int(AREA_OPT_FORM_POS_Y);
            this.SetDesktopLocation(iX, iY);
        }

        /// <summary>
        /// The form is hidden while the user picks in the drawing and is shown again afterwards.
        /// </summary>
        public void PickOrigin()
        {
            this.Hide();
            if (m_bMultiSelect)
            {
                ListBox.SelectedObjectCollection coll = lstAreas.SelectedItems;
                StringBuilder t = new StringBuilder();
                for (int i = 0; i < coll.Count; i++)
                {
					// The selected areas' indices (not their list positions: the list is sorted by
					// SortIndex) are passed as a space-separated string. Example: areas 0, 2 and 5
					// give "0 2 5" once the trailing space is removed.
					t.Append(((CAreaListItem)coll[i]).Index.ToString() + " ");
                }
                // Drops the trailing space. At least one row is selected whenever m_bMultiSelect
                // is true.
                t.Remove(t.Length - 1, 1);
                m_pArea.PickOriginMultiple(t.ToString());
            }
            else
            {
                m_pArea.PickOrigin();
            }
            this.Show();
        }

        /// <summary>
        /// Saves the page's edits first, so that the export contains them. The dialog opens in the
        /// folder remembered under the file dialog key, and the folder chosen is stored only when
        /// the user confirms. The default name is the description for one area, or a fixed name for
        /// several.
        /// </summary>
        public void WriteToFile()
        {
            this.StoreData();
            C123Defaults pDefs = new C123Defaults();
            pDefs.Key = ComManager.C123_FILE_DLG_REG_KEY;
            saveFileDialog.InitialDirectory = pDefs.String(AREA_PROOF_FILE_DIR);
            if (m_bMultiSelect)
            {
                saveFileDialog.FileName = "Nachweis.txt";
            }
            else
            {
                saveFileDialog.FileName = usrGeneral.txtDescription.Text + ".txt";
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                pDefs.SetString(AREA_PROOF_FILE_DIR,
                    Path.GetDirectoryName(saveFileDialog.FileName));

                if (m_bMultiSelect)
                {
                    ListBox.SelectedObjectCollection coll = lstAreas.SelectedItems;
                    StringBuilder t = new StringBuilder();
                    for (int i = 0; i < coll.Count; i++)
					{
						t.Append(((CAreaListItem)coll[i]).Index.ToString() + " ");
					}
					t.Remove(t.Length - 1, 1);

					m_pArea.ExportToFileMultiple(saveFileDialog.FileName, t.ToString());
                }
                else
                {
                    m_pArea.ExportToFile(saveFileDialog.FileName);
                }
            }
        }

        #endregion

        #region Common Events Methods
        /// <summary>
        /// On a user change of selection, this saves the old page, updates m_bMultiSelect,
        /// activates the first selected area and refreshes the page and the title.
        /// </summary>
        private void lstAreas_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_bIsUpdating)
            {
                return;
            }
            // When you CTRL + click the only remaining entry don't do anything.
            if (lstAreas.SelectedIndices.Count == 0)
            {
                // This does not loop
                lstAreas.SetSelected(m_iLastSingleSelectedArea, true);
                return;
            }
            // Saves edits into the area that is still active, before MakeSelectedAxisActive
            // switches it.
            StoreData();

            m_bMultiSelect = lstAreas.SelectedIndices.Count > 1;
            System.Diagnostics.Debug.WriteLine("m_bMultiSelect set to " + (m_bMultiSelect ? "true" : "false"));

            if (lstAreas.SelectedIndices.Count == 1)
            {
                m_iLastSingleSelectedArea = lstAreas.SelectedIndex;
            }
            MakeSelectedAxisActive();
            DisplayData();
            UpdateDialogText();
        }

        private void btnUpdate_Click(object sender, System.EventArgs e)
        {
            StoreData();
            m_pArea.Update();
        }

        private void btnZoom_Click(object sender, System.EventArgs e)
        {
            m_pArea.ZoomExtents();
        }

        /// <summary>
        /// The edits go into the old area before browsing and the new area is shown after it; the
        /// Next handler follows the same order.
        /// </summary>
        private void btnPrevSection_Click(object sender, System.EventArgs e)
        {
            StoreData();
            BrowseAreas(false);
            DisplayData();
        }

        private void btnNextSection_Click(object sender, System.EventArgs e)
        {
            StoreData();
            BrowseAreas(true);
            DisplayData();
        }

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            StoreData();
        }

        private void CDlg123FLAECHEOPT_Load(object sender, System.EventArgs e)
        {
            RestoreLocation();
        }
    
        private void CDlg123FLAECHEOPT_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            StoreLocation();
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            m_pComMgr.IApp.CallHelp(C123HELP_AREA_PROOF_OPT);
        }

        /// <summary>
        /// Stores the outgoing page before m_pLastOpenTab moves to the new tab, so edits are not
        /// lost and the new page shows current data.
        /// </summary>
        private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (m_bIsUpdating)
            {
                return;
            }
            StoreData();
            m_pLastOpenTab = tabMain.SelectedTab;
            DisplayData();
        }

        #endregion

        /// <summary>
        /// Each SetSelected raises the list's change event, so m_bMultiSelect becomes true once two
        /// rows are selected.
        /// </summary>
        private void mitSelectAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstAreas.Items.Count; ++i)
            {
                lstAreas.SetSelected(i, true);
            }
        }

        // Erase the current area row
        private void btnErase_Click(object sender, EventArgs e)
        {
            // Erases the active area and, if rows remain, selects the row that follows it, or the
            // row before it when the last row was erased. Example: with rows 0 to 2 and row 2
            // erased, row 1 is chosen. The area index of that row is read before the rebuild,
            // because list positions shift.
            CAreaListItem pSel = (CAreaListItem)lstAreas.SelectedItem;
            if (pSel == null)
            {
                return;
            }
            int iSelIndex = lstAreas.SelectedIndex;
            m_pArea.Erase();
            // One row before the erase means no area is left, so the dialog closes.
            if (lstAreas.Items.Count == 1)
            {
                MessageBox.Show("Alle Objekte wurden gelöscht! Der Dialog wird geschlossen.");
                this.Close();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                if (iSelIndex == lstAreas.Items.Count - 1)
                {
                    // The last entry was selected
                    pSel = (CAreaListItem)lstAreas.Items[lstAreas.Items.Count - 2];
                }
                else
                {
                    pSel = (CAreaListItem)lstAreas.Items[iSelIndex + 1];
                }
                m_bIsUpdating = true;
                int iIndex = pSel.Index;
                // The index list is rebuilt from the drawing, so the erased area no longer appears
                // when FillAreaListbox runs.
                m_pComMgr.AreaProofIndices.Clear();
                m_pComMgr.BuildAreaProofArray();
                FillAreaListbox(iIndex);
                // The refilled list holds one selection, also after a multi-selection.
                m_bMultiSelect = false;
                m_iLastSingleSelectedArea = lstAreas.SelectedIndex;
                DisplayData();
                UpdateDialogText();
                m_bIsUpdating = false;
            }
        }
    } // class
} // namespace
