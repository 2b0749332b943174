/*
 * Shows the rows of the active section in two lists, the drawn rows with their number and the
 * undrawn rows, and lets the user move a row between the lists, reorder, duplicate, edit or save
 * it to a text file. Each change goes through the section interface; UpdateData then rebuilds both
 * lists from GetTableRows and reselects the row. UpdateVisibleRowSelection passes the selected
 * names to the embedded row control and sets which buttons are enabled. Initialize must run before
 * anything else, because it supplies the section and row interfaces that every other method uses.
 * When opt.IsQSect is set and the apply box is checked, show, hide and move changes are repeated
 * on each other chosen section that has a row of the same name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace C123GUI
{
    public partial class usrRowTab : UserControl
    {
        /// <summary>
        /// Owns the tooltip, which is created with it, so Dispose releases both.
        /// </summary>
        private IContainer components;
        private ListView _lstOtherRows;
        private ColumnHeader _hdrRows;
        private ListView _lstVisibleRows;
        private ColumnHeader _hdrIndex;
        private ColumnHeader _hdrDescr;
        private Button _btnRowVisible;
        private Button _btnRowInvisible;
        private Button _btnRowDown;
        private Button _btnRowUp;
        private Button _btnDuplicateRow;
        private ToolTip _ttip;
        private Button _btnRowEdit;
        private CheckBox _CheckBoxApplyToMulti;
        private ListBox _ListBoxMultiProfiles;
        private Button _btnRowSave;
        private const string C123_ROW_TEXT_FILE_FILTER = "Text Dateien|*.txt|Alle Dateien|*.*";
        /// <summary>
        /// Row interface shared by all methods: SetTableRow points it at one row by name, and Draw,
        /// Description, TypeInt and BaseTerrain then read that row.
        /// </summary>
        private Interop.C123YardXRXLib.Co123SectTableRow _itfRow;
        private Interop.C123YardXRXLib.Co123Sect _itfSect;
        /// <summary>
        /// Index of the section the lists were last built for; it is -1 after Initialize, so the
        /// first UpdateData treats the section as new.
        /// </summary>
        private int _iSectIndex;
        /// <summary>
        /// Name of the first selected drawn row; UpdateData(null) reselects it as long as the
        /// section index has not changed.
        /// </summary>
        private string _strLastSelName;
        /// <summary>
        /// Options taken in Initialize; they are passed to the row control and the details dialog,
        /// and ITerr is used when saving.
        /// </summary>
        private C123SECTOPT _Opt;

        public usrRowTab()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Embedded row editor: DisplayData gives it the selected row names, and StoreData writes
        /// its edits back.
        /// </summary>
        internal virtual UsrCtrlSectRow usrRowControl { get; [MethodImpl(MethodImplOptions.Synchronized)] set; }

        /// <summary>
        /// This setter, like the other control properties with handlers, removes the handler from
        /// the old control before hooking it to the new one, so a replaced control never fires into
        /// this tab twice. A null value only unhooks.
        /// </summary>
        internal virtual ListView lstOtherRows
        {
            get => _lstOtherRows;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(lstOtherRows_SelectedIndexChanged);
                if (_lstOtherRows != null)
                    _lstOtherRows.SelectedIndexChanged -= value1;
                _lstOtherRows = value;
                if (_lstOtherRows == null)
                    return;
                _lstOtherRows.SelectedIndexChanged += value1;
            }
        }

        internal virtual ColumnHeader hdrRows
        {
            get => _hdrRows;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _hdrRows = value;
        }

        internal virtual ListView lstVisibleRows
        {
            get => _lstVisibleRows;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(lstVisibleRows_SelectedIndexChanged);
                if (_lstVisibleRows != null)
                    _lstVisibleRows.SelectedIndexChanged -= value1;
                _lstVisibleRows = value;
                if (_lstVisibleRows == null)
                    return;
                _lstVisibleRows.SelectedIndexChanged += value1;
            }
        }

        internal virtual ColumnHeader hdrIndex
        {
            get => _hdrIndex;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _hdrIndex = value;
        }

        internal virtual ColumnHeader hdrDescr
        {
            get => _hdrDescr;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _hdrDescr = value;
        }

        internal virtual Button btnRowVisible
        {
            get => _btnRowVisible;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowVisible_Click);
                if (_btnRowVisible != null)
                    _btnRowVisible.Click -= value1;
                _btnRowVisible = value;
                if (_btnRowVisible == null)
                    return;
                _btnRowVisible.Click += value1;
            }
        }

        internal virtual Button btnRowInvisible
        {
            get => _btnRowInvisible;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowInvisible_Click);
                if (_btnRowInvisible != null)
                    _btnRowInvisible.Click -= value1;
                _btnRowInvisible = value;
                if (_btnRowInvisible == null)
                    return;
                _btnRowInvisible.Click += value1;
            }
        }

        internal virtual Button btnRowDown
        {
            get => _btnRowDown;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowDown_Click);
                if (_btnRowDown != null)
                    _btnRowDown.Click -= value1;
                _btnRowDown = value;
                if (_btnRowDown == null)
                    return;
                _btnRowDown.Click += value1;
            }
        }

        internal virtual Button btnRowUp
        {
            get => _btnRowUp;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowUp_Click);
                if (_btnRowUp != null)
                    _btnRowUp.Click -= value1;
                _btnRowUp = value;
                if (_btnRowUp == null)
                    return;
                _btnRowUp.Click += value1;
            }
        }

        internal virtual Button btnDuplicateRow
        {
            get => _btnDuplicateRow;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnDuplicateRow_Click);
                if (_btnDuplicateRow != null)
                    _btnDuplicateRow.Click -= value1;
                _btnDuplicateRow = value;
                if (_btnDuplicateRow == null)
                    return;
                _btnDuplicateRow.Click += value1;
            }
        }

        internal virtual ToolTip ttip
        {
            get => _ttip;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _ttip = value;
        }

        internal virtual Button btnRowEdit
        {
            get => _btnRowEdit;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowEdit_Click);
                if (_btnRowEdit != null)
                    _btnRowEdit.Click -= value1;
                _btnRowEdit = value;
                if (_btnRowEdit == null)
                    return;
                _btnRowEdit.Click += value1;
            }
        }

        internal virtual CheckBox CheckBoxApplyToMulti
        {
            get => _CheckBoxApplyToMulti;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(CheckBoxApplyToMulti_CheckedChanged);
                if (_CheckBoxApplyToMulti != null)
                    _CheckBoxApplyToMulti.CheckedChanged -= value1;
                _CheckBoxApplyToMulti = value;
                if (_CheckBoxApplyToMulti == null)
                    return;
                _CheckBoxApplyToMulti.CheckedChanged += value1;
            }
        }

        internal virtual ListBox ListBoxMultiProfiles
        {
            get => _ListBoxMultiProfiles;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set => _ListBoxMultiProfiles = value;
        }

        internal virtual Button btnRowSave
        {
            get => _btnRowSave;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value1 = new EventHandler(btnRowSave_Click);
                if (_btnRowSave != null)
                    _btnRowSave.Click -= value1;
                _btnRowSave = value;
                if (_btnRowSave == null)
                    return;
                _btnRowSave.Click += value1;
            }
        }

        /// <summary>
        /// Designer layout. Assigning through the properties hooks the event handlers. Every row
        /// button starts disabled until EnableButtons turns it on, and the profile list stays
        /// disabled until the box is checked.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.components = (IContainer) new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof (usrRowTab));
            this.lstOtherRows = new ListView();
            this.hdrRows = new ColumnHeader();
            this.lstVisibleRows = new ListView();
            this.hdrIndex = new ColumnHeader();
            this.hdrDescr = new ColumnHeader();
            this.btnRowVisible = new Button();
            this.btnRowInvisible = new Button();
            this.btnRowDown = new Button();
            this.btnRowUp = new Button();
            this.btnDuplicateRow = new Button();
            this.ttip = new ToolTip(this.components);
            this.btnRowEdit = new Button();
            this.btnRowSave = new Button();
            this.CheckBoxApplyToMulti = new CheckBox();
            this.ListBoxMultiProfiles = new ListBox();
            this.usrRowControl = new UsrCtrlSectRow();
            this.SuspendLayout();
            this.lstOtherRows.Columns.AddRange(new ColumnHeader[1]
            {
        this.hdrRows
            });
            this.lstOtherRows.FullRowSelect = true;
            this.lstOtherRows.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lstOtherRows.HideSelection = false;
            this.lstOtherRows.Location = new Point(0, 325);
            this.lstOtherRows.MultiSelect = false;
            this.lstOtherRows.Name = "lstOtherRows";
            this.lstOtherRows.Size = new Size(375, 151);
            this.lstOtherRows.TabIndex = 7;
            this.lstOtherRows.UseCompatibleStateImageBehavior = false;
            this.lstOtherRows.View = View.Details;
            this.hdrRows.Text = "Nicht eingefügte Zeilen";
            this.hdrRows.Width = 371;
            this.lstVisibleRows.Columns.AddRange(new ColumnHeader[2]
            {
        this.hdrIndex,
        this.hdrDescr
            });
            this.lstVisibleRows.FullRowSelect = true;
            this.lstVisibleRows.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lstVisibleRows.HideSelection = false;
            this.lstVisibleRows.Location = new Point(0, 0);
            this.lstVisibleRows.Name = "lstVisibleRows";
            this.lstVisibleRows.Size = new Size(375, 177);
            this.lstVisibleRows.TabIndex = 1;
            this.lstVisibleRows.UseCompatibleStateImageBehavior = false;
            this.lstVisibleRows.View = View.Details;
            this.hdrIndex.Text = "Nr.";
            this.hdrIndex.Width = 30;
            this.hdrDescr.Text = "Eingefügte Zeilen";
            this.hdrDescr.Width = 341;
            this.btnRowVisible.Enabled = false;
            this.btnRowVisible.Image = (Image) componentResourceManager.GetObject("btnRowVisible.Image");
            this.btnRowVisible.ImageAlign = ContentAlignment.BottomRight;
            this.btnRowVisible.Location = new Point(380, 325);
            this.btnRowVisible.Name = "btnRowVisible";
            this.btnRowVisible.Size = new Size(26, 25);
            this.btnRowVisible.TabIndex = 8;
            this.ttip.SetToolTip((Control) this.btnRowVisible, "Gewählte Zeile soll in diesem Schnitt dargestellt werden");
            this.btnRowInvisible.Enabled = false;
            this.btnRowInvisible.Image = (Image) componentResourceManager.GetObject("btnRowInvisible.Image");
            this.btnRowInvisible.ImageAlign = ContentAlignment.BottomRight;
            this.btnRowInvisible.Location = new Point(380, 152);
            this.btnRowInvisible.Name = "btnRowInvisible";
            this.btnRowInvisible.Size = new Size(26, 25);
            this.btnRowInvisible.TabIndex = 5;
            this.ttip.SetToolTip((Control) this.btnRowInvisible, "Gewählte Zeile soll in diesem Schnitt nicht dargestellt werden");
            this.btnRowDown.Enabled = false;
            this.btnRowDown.Image = (Image) componentResourceManager.GetObject("btnRowDown.Image");
            this.btnRowDown.Location = new Point(380, 27);
            this.btnRowDown.Name = "btnRowDown";
            this.btnRowDown.Size = new Size(26, 25);
            this.btnRowDown.TabIndex = 3;
            this.ttip.SetToolTip((Control) this.btnRowDown, "Verschiebt die gewählte Zeile um eine Position nach unten");
            this.btnRowUp.Enabled = false;
            this.btnRowUp.Image = (Image) componentResourceManager.GetObject("btnRowUp.Image");
            this.btnRowUp.Location = new Point(380, 0);
            this.btnRowUp.Name = "btnRowUp";
            this.btnRowUp.Size = new Size(26, 25);
            this.btnRowUp.TabIndex = 2;
            this.ttip.SetToolTip((Control) this.btnRowUp, "Verschiebt die gewählte Zeile um eine Position nach oben");
            this.btnDuplicateRow.Enabled = false;
            this.btnDuplicateRow.Image = (Image) componentResourceManager.GetObject("btnDuplicateRow.Image");
            this.btnDuplicateRow.ImageAlign = ContentAlignment.BottomRight;
            this.btnDuplicateRow.Location = new Point(380, 58);
            this.btnDuplicateRow.Name = "btnDuplicateRow";
            this.btnDuplicateRow.Size = new Size(26, 25);
            this.btnDuplicateRow.TabIndex = 4;
            this.ttip.SetToolTip((Control) this.btnDuplicateRow, "Erstellt eine Kopie der gewählten Zeile");
            this.btnRowEdit.Enabled = false;
            this.btnRowEdit.Image = (Image) componentResourceManager.GetObject("btnRowEdit.Image");
            this.btnRowEdit.Location = new Point(217, 185);
            this.btnRowEdit.Name = "btnRowEdit";
            this.btnRowEdit.Size = new Size(26, 25);
            this.btnRowEdit.TabIndex = 9;
            this.ttip.SetToolTip((Control) this.btnRowEdit, "Öffnet das Fenster zur detaillierten Darstellung der Stützstellen in einer Zeile");
            this.btnRowSave.Enabled = false;
            this.btnRowSave.Image = (Image) componentResourceManager.GetObject("btnRowSave.Image");
            this.btnRowSave.Location = new Point(249, 185);
            this.btnRowSave.Name = "btnRowSave";
            this.btnRowSave.Size = new Size(26, 25);
            this.btnRowSave.TabIndex = 10;
            this.ttip.SetToolTip((Control) this.btnRowSave, "Speichert die Zeileninformation in eine Datei");
            this.CheckBoxApplyToMulti.AutoSize = true;
            this.CheckBoxApplyToMulti.Location = new Point(428, 3);
            this.CheckBoxApplyToMulti.Name = "CheckBoxApplyToMulti";
            this.CheckBoxApplyToMulti.Size = new Size(102, 17);
            this.CheckBoxApplyToMulti.TabIndex = 11;
            this.CheckBoxApplyToMulti.Text = "Zeilen zuweisen";
            this.CheckBoxApplyToMulti.UseVisualStyleBackColor = true;
            this.ListBoxMultiProfiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ListBoxMultiProfiles.Enabled = false;
            this.ListBoxMultiProfiles.FormattingEnabled = true;
            this.ListBoxMultiProfiles.Location = new Point(428, 26);
            this.ListBoxMultiProfiles.MaximumSize = new Size(160, 2000);
            this.ListBoxMultiProfiles.Name = "ListBoxMultiProfiles";
            this.ListBoxMultiProfiles.SelectionMode = SelectionMode.MultiExtended;
            this.ListBoxMultiProfiles.Size = new Size(111, 459);
            this.ListBoxMultiProfiles.TabIndex = 12;
            this.usrRowControl.Location = new Point(0, 185);
            this.usrRowControl.Name = "usrRowControl";
            this.usrRowControl.Size = new Size(200, 120);
            this.usrRowControl.TabIndex = 6;
            this.Controls.Add((Control) this.ListBoxMultiProfiles);
            this.Controls.Add((Control) this.CheckBoxApplyToMulti);
            this.Controls.Add((Control) this.btnRowSave);
            this.Controls.Add((Control) this.btnRowEdit);
            this.Controls.Add((Control) this.usrRowControl);
            this.Controls.Add((Control) this.lstOtherRows);
            this.Controls.Add((Control) this.lstVisibleRows);
            this.Controls.Add((Control) this.btnRowVisible);
            this.Controls.Add((Control) this.btnRowInvisible);
            this.Controls.Add((Control) this.btnRowDown);
            this.Controls.Add((Control) this.btnRowUp);
            this.Controls.Add((Control) this.btnDuplicateRow);
            this.Name = "usrRowTab";
            this.Size = new Size(552, 492);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void Initialize(ref C123SECTOPT opt)
        {
            this._Opt = opt;
            this._itfSect = (Interop.C123YardXRXLib.Co123Sect) this._Opt.ISect;
            this._itfRow = (Interop.C123YardXRXLib.Co123SectTableRow) this._Opt.IRow;
            // The row control works on the same options as this tab.
            this.usrRowControl.Initialize(ref this._Opt);
            // No row is selected yet, so the row control gets a null list.
            ArrayList data = (ArrayList) null;
            this.usrRowControl.DisplayData(ref data);
            // The apply-to-many controls are shown only when opt.IsQSect is set.
            this.CheckBoxApplyToMulti.Visible = opt.IsQSect;
            this.ListBoxMultiProfiles.Visible = opt.IsQSect;
            this._iSectIndex = -1;
        }

        /// <summary>
        /// Passes through to the row control so the owner can save its pending edits.
        /// </summary>
        public void StoreData() => this.usrRowControl.StoreData();

        /// <summary>
        /// Returns the name of the first selected drawn row, or null when none is selected, after
        /// refreshing the row control and the buttons for the current selection.
        /// </summary>
        public string UpdateVisibleRowSelection()
        {
            // Edits of the rows shown so far are stored into those rows before the control is
            // given the new selection.
            this.usrRowControl.StoreData();
            ListView.SelectedListViewItemCollection selectedItems = this.lstVisibleRows.SelectedItems;
            ArrayList data = new ArrayList();
            bool duplicateRow = true;
            foreach (usrRowTab.SectRow sectRow in selectedItems)
            {
                if (duplicateRow)
                    duplicateRow = this._itfSect.CanDuplicateRow(sectRow._strName) != 0;
                data.Add((object)sectRow._strName);
            }
            this.usrRowControl.DisplayData(ref data);
            ListView.SelectedListViewItemCollection collSelRows = selectedItems;
            this.EnableButtons(ref collSelRows);
            if (collSelRows.Count > 0)
            {
                usrRowTab.SectRow sectRow = (usrRowTab.SectRow) collSelRows[0];
                if (sectRow != null)
                    this._strLastSelName = sectRow._strName;
                else
                    this._strLastSelName = null;
            }
            else
                this._strLastSelName = null;
            string strLastSelName = this._strLastSelName;
            // Set after EnableButtons, so this value replaces the one EnableButtons chose for the
            // duplicate button.
            this.btnDuplicateRow.Enabled = duplicateRow;
            return strLastSelName;
        }

        /// <summary>
        /// Returns the name of the row selected in the undrawn list, or an empty string unless
        /// exactly one row is selected there.
        /// </summary>
        public string SetSelectedInvisibleToActive()
        {
            ListView.SelectedListViewItemCollection selectedItems = this.lstOtherRows.SelectedItems;
            if (selectedItems.Count != 1)
                return "";
            usrRowTab.SectRow sectRow = (usrRowTab.SectRow) selectedItems[0];
            return sectRow == null ? "" : sectRow._strName;
        }

        /// <summary>
        /// Repeats a row change on other sections chosen in the profile list. Each one except the
        /// active section is made active; if it has a row named rowName, method runs on that name
        /// and the section is updated. Example: active index 3, chosen 2, 3 and 5. Section 3 is
        /// skipped because the caller already changed it, and 2 and 5 get the change only if they
        /// contain the row.
        /// </summary>
        private void ApplyRowUpdateToMultiStations(string rowName, Action<string> method)
        {
            // The non-short-circuit | evaluates both sides; the method returns unless opt.IsQSect
            // is set and the box is checked.
            if (!this._Opt.IsQSect | !this.CheckBoxApplyToMulti.Checked)
                return;
            short index = this._itfSect.index;
            foreach (int profileIndex in this.ListBoxMultiProfiles.SelectedItems.Cast<dlgSectOpt.ListBoxSectItem>().Select<dlgSectOpt.ListBoxSectItem, int>((Func<dlgSectOpt.ListBoxSectItem, int>) (t => t._iIndex)))
            {
                // The checked cast means an index above short.MaxValue throws OverflowException
                // instead of wrapping.
                short Index = checked((short) profileIndex);
                if (Index != index)
                {
                    this._itfSect.SetActiveQSect(Index);
                    if (((IEnumerable<string>) (string[]) this._itfSect.GetTableRows()).Contains<string>(rowName))
                    {
                        method(rowName);
                        this._itfSect.Update();
                    }
                }
            }
            // The original section is restored even when no other section was changed, so the
            // section interface ends on the one shown in the lists.
            this._itfSect.SetActiveQSect(index);
            this._itfSect.Update();
        }

        /// <summary>
        /// Sets the draw flag of the selected undrawn row to 1, rebuilds the lists, then repeats
        /// the change on the other chosen sections.
        /// </summary>
        public void MakeVisible()
        {
            string selectedInvisibleToActive = this.SetSelectedInvisibleToActive();
            if (selectedInvisibleToActive == null)
                return;
            this._itfSect.SetTableRowDraw(selectedInvisibleToActive, (short) 1);
            // The lists are rebuilt from the active section before the multi-section loop switches
            // sections and then restores the original.
            this.UpdateData((string) null);
            Action<string> method = (Action<string>) (x => this._itfSect.SetTableRowDraw(x, (short) 1));
            this.ApplyRowUpdateToMultiStations(selectedInvisibleToActive, method);
        }

        /// <summary>
        /// Sets the draw flag of the first selected drawn row to 0, which moves it to the undrawn
        /// list, here and on the other chosen sections.
        /// </summary>
        public void MakeInvisible()
        {
            // This call also stores pending edits; it returns the first selected row, or null, in
            // which case nothing is done.
            string rowVisibleSelection = this.UpdateVisibleRowSelection();
            if (rowVisibleSelection == null)
                return;
            this._itfSect.SetTableRowDraw(rowVisibleSelection, (short) 0);
            this.UpdateData((string) null);
            Action<string> method = (Action<string>) (x => this._itfSect.SetTableRowDraw(x, (short) 0));
            this.ApplyRowUpdateToMultiStations(rowVisibleSelection, method);
        }

        /// <summary>
        /// Copies the selected row in the active section only; the copy is not repeated on other
        /// sections.
        /// </summary>
        public void DuplicateRow()
        {
            string strRow = this.UpdateVisibleRowSelection();
            if (strRow == null)
                return;
            try
            {
                this._itfSect.DuplicateRow(strRow);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
            this.UpdateData((string) null);
        }

        /// <summary>
        /// Moves the selected row up by calling MoveRow with -1, here and on the other chosen
        /// sections.
        /// </summary>
        public void MoveSelectedRowUp()
        {
            string strRow = this.UpdateVisibleRowSelection();
            if (strRow == null)
                return;
            this._itfSect.MoveRow(strRow, (short) -1);
            this.UpdateData((string) null);
            Action<string> method = (Action<string>) (x => this._itfSect.MoveRow(x, (short) -1));
            this.ApplyRowUpdateToMultiStations(strRow, method);
        }

        /// <summary>
        /// Works like MoveSelectedRowUp, but calls MoveRow with 0, which is the Down button's move.
        /// </summary>
        public void MoveSelectedRowDown()
        {
            string strRow = this.UpdateVisibleRowSelection();
            if (strRow == null)
                return;
            this._itfSect.MoveRow(strRow, (short) 0);
            this.UpdateData((string) null);
            Action<string> method = (Action<string>) (x => this._itfSect.MoveRow(x, (short) 0));
            this.ApplyRowUpdateToMultiStations(strRow, method);
        }

        /// <summary>
        /// Sets each row button from the selections of the two lists; the caller passes the drawn
        /// list's selection, which may be null.
        /// </summary>
        public void EnableButtons(
          ref ListView.SelectedListViewItemCollection collSelRows)
        {
            // The show button needs exactly one undrawn row selected.
            this.btnRowVisible.Enabled = this.lstOtherRows.SelectedItems.Count == 1;
            bool noSelection = false;
            if (collSelRows == null)
                noSelection = true;
            else if (collSelRows.Count == 0)
                noSelection = true;
            if (noSelection)
            {
                this.btnRowUp.Enabled = false;
                this.btnRowDown.Enabled = false;
                this.btnDuplicateRow.Enabled = false;
                this.btnRowInvisible.Enabled = false;
                this.btnRowEdit.Enabled = false;
                this.btnRowSave.Enabled = false;
            }
            else
            {
                usrRowTab.SectRow sectRow = (usrRowTab.SectRow) collSelRows[0];
                if (sectRow == null)
                    return;
                // Example: with 4 drawn rows, index 0 disables Up, and index 3 disables Down
                // because 3 is not below 4 - 1. With two rows selected, both buttons are off.
                this.btnRowUp.Enabled = collSelRows.Count == 1 & sectRow._iRowIndex > 0;
                this.btnRowDown.Enabled = collSelRows.Count == 1 & sectRow._iRowIndex < (int) this._itfSect.VisibleRowCount - 1;
                this.btnDuplicateRow.Enabled = collSelRows.Count == 1;
                this.btnRowInvisible.Enabled = collSelRows.Count == 1;
                bool canEdit = false;
                if (collSelRows.Count == 1)
                {
                    // The type comes from _itfRow, not from sectRow, so it belongs to whichever
                    // row _itfRow was last set to.
                    int rowType = this._itfRow.TypeInt;
                    // Only row types 1, 2, 3, 5, 8 and 12 enable the details button.
                    if (rowType == 1 | rowType == 2 | rowType == 3 | rowType == 5 | rowType == 8 | rowType == 12)
                        canEdit = true;
                }
                this.btnRowEdit.Enabled = canEdit;
                bool canSave = false;
                if (collSelRows.Count == 1)
                {
                    int rowType = this._itfRow.TypeInt;
                    // & binds tighter than |, so this accepts types 1 to 5, 8 to 10, 12 or 15.
                    if (rowType >= 1 & rowType <= 5 | rowType >= 8 & rowType <= 10 | rowType == 12 | rowType == 15)
                        canSave = true;
                }
                this.btnRowSave.Enabled = canSave;
            }
        }

        /// <summary>
        /// Keeps the two lists' selections apart: selecting a drawn row clears the undrawn
        /// selection, and that list's own handler then disables the show button.
        /// </summary>
        private void lstVisibleRows_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstVisibleRows.SelectedItems.Count > 0)
                this.lstOtherRows.SelectedItems.Clear();
            this.UpdateVisibleRowSelection();
        }

        private void btnRowVisible_Click(object sender, EventArgs e) => this.MakeVisible();

        private void btnRowUp_Click(object sender, EventArgs e) => this.MoveSelectedRowUp();

        private void btnRowDown_Click(object sender, EventArgs e) => this.MoveSelectedRowDown();

        private void btnDuplicateRow_Click(object sender, EventArgs e) => this.DuplicateRow();

        private void btnRowInvisible_Click(object sender, EventArgs e) => this.MakeInvisible();

        /// <summary>
        /// Selecting exactly one undrawn row clears the drawn selection, which runs
        /// lstVisibleRows_SelectedIndexChanged and so refreshes the row control and the buttons.
        /// </summary>
        private void lstOtherRows_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.btnRowVisible.Enabled = this.lstOtherRows.SelectedItems.Count == 1;
            if (this.lstOtherRows.SelectedItems.Count != 1)
                return;
            this.lstVisibleRows.SelectedItems.Clear();
        }

        /// <summary>
        /// Opens the details dialog modally and gives it ApplyRowUpdateToMultiStations, so changes
        /// made there can be repeated on the other chosen sections. The assert is checked only in
        /// debug builds.
        /// </summary>
        private void btnRowEdit_Click(object sender, EventArgs e)
        {
            Debug.Assert(this.lstVisibleRows.SelectedItems.Count == 1);
            dlgSectRowDetails dlgSectRowDetails = new dlgSectRowDetails();
            dlgSectRowDetails.Initialize(ref this._Opt, new Action<string, Action<string>>(this.ApplyRowUpdateToMultiStations));
            dlgSectRowDetails.ShowDialog();
        }

        /// <summary>
        /// The profile list can be used only while the apply-to-many box is checked.
        /// </summary>
        private void CheckBoxApplyToMulti_CheckedChanged(object sender, EventArgs e) => this.ListBoxMultiProfiles.Enabled = this.CheckBoxApplyToMulti.Checked;

        /// <summary>
        /// List item for one row. _strName is the section's row name and is used for every section
        /// call; _iRowIndex is the row's zero-based place among drawn rows, or -1 in the undrawn
        /// list.
        /// </summary>
        private class SectRow : ListViewItem
        {
            public string _strName;
            public int _iRowIndex;
        }
        /// <summary>The dialog's cross sections for applying row changes to several stations, then the rows.</summary>
        public void UpdateData(List<dlgSectOpt.ListBoxSectItem> sects)
        {
            this.ListBoxMultiProfiles.Items.Clear();
            // A null list leaves the profile list empty.
            if (sects != null)
                this.ListBoxMultiProfiles.Items.AddRange(sects.ToArray());
            this.UpdateData((string)null);
        }

        /// <summary>
        /// Lists the active section's drawn rows (with their number) and the others, and selects the
        /// given row, else the one selected last while the section stays the same.
        /// </summary>
        public void UpdateData(string strSelRow)
        {
            if (this._iSectIndex != this._itfSect.index)
            {
                // The rows shown were stored into their own section before it changed; the row
                // control must not store them again into the rows of the same names here.
                this._strLastSelName = null;
                this.usrRowControl._strRows = null;
            }
            this._iSectIndex = this._itfSect.index;
            string strSel = strSelRow ?? this._strLastSelName;
            // BeginUpdate and EndUpdate hold repainting while both lists are refilled.
            this.lstVisibleRows.BeginUpdate();
            this.lstOtherRows.BeginUpdate();
            this.lstVisibleRows.Items.Clear();
            this.lstOtherRows.Items.Clear();
            int iVisible = 0;
            foreach (string strName in (string[])this._itfSect.GetTableRows())
            {
                // Points the shared row interface at this row before Draw and Description are
                // read; after the loop it is left on the last row.
                this._itfRow.SetTableRow(strName);
                var row = new SectRow { _strName = strName };
                if (this._itfRow.Draw != 0)
                {
                    // Because of the post-increment, _iRowIndex is zero-based while the shown
                    // number is one-based. For example, the third drawn row gets index 2 and text
                    // 3, which matches the Up and Down bounds in EnableButtons.
                    row._iRowIndex = iVisible++;
                    row.Text = iVisible.ToString();
                    row.SubItems.Add(this._itfRow.Description);
                    this.lstVisibleRows.Items.Add(row);
                    row.Selected = strName == strSel;
                }
                else
                {
                    row._iRowIndex = -1;
                    row.Text = this._itfRow.Description;
                    this.lstOtherRows.Items.Add(row);
                }
            }
            this.lstVisibleRows.EndUpdate();
            this.lstOtherRows.EndUpdate();
            // Passes the restored selection to the row control, and resets the buttons and
            // _strLastSelName.
            this.UpdateVisibleRowSelection();
        }

        /// <summary>Writes the selected row to a text file: its description, base terrain, and the terrain's stations and heights.</summary>
        private void btnRowSave_Click(object sender, EventArgs e)
        {
            // This call also stores pending edits; null means no drawn row is selected.
            string strRow = this.UpdateVisibleRowSelection();
            if (strRow == null)
                return;
            // Points _itfRow at the chosen row so that Description and BaseTerrain below belong to
            // that row.
            this._itfRow.SetTableRow(strRow);
            // The row's description is offered as the file name.
            using (var dlg = new SaveFileDialog { Filter = C123_ROW_TEXT_FILE_FILTER, FileName = this._itfRow.Description + ".txt" })
            {
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                using (var w = new System.IO.StreamWriter(dlg.FileName))
                {
                    w.WriteLine(this._itfSect.Description + " - " + this._itfRow.Description);
                    string terrain = this._itfRow.BaseTerrain;
                    // With no base terrain, or one the section does not list, the file keeps only
                    // the heading line; the using blocks still close it.
                    if (string.IsNullOrEmpty(terrain) || !((string[])this._itfSect.GetTerrains()).Contains(terrain))
                        return;
                    // SetTerrain selects the named terrain in the options' terrain interface
                    // before its description and vertices are read.
                    this._Opt.ITerr.SetTerrain(terrain);
                    w.WriteLine(this._Opt.ITerr.Description);
                    for (short i = 0; i < this._Opt.ITerr.VertexCount; i++)
                    {
                        var v = this._Opt.ITerr[i];
                        // Writes one line per vertex, station and height separated by a tab, each
                        // formatted with the formats from C123SECTOPT.
                        w.WriteLine(v.dStation.ToString(C123SECTOPT.StationFormat) + "\t" + v.dZ.ToString(C123SECTOPT.CoordFormat));
                    }
                }
            }
        }
    }

}
