/*
 * Edits the cross slope of the active road axis as two lists of station and value vertices, one
 * per side. Every change goes straight to the CRoadAxis through its vertex calls, and
 * FillCrossSlopeList then rebuilds the affected list from the axis, so the lists hold only what
 * the axis returns. The selected vertex and its side live in m_pSelItem and m_bLeftSelected, and
 * SaveDetails writes the detail boxes back when a box is left or the selection moves. Unless the
 * edit mode is eIndependent, each insert, change and removal is repeated on the other side with
 * the value negated. Initialize must run before DisplayData, and m_bIsUpdating stops handlers
 * fired by code-driven list and check box changes from acting.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Interop.C123YardXRXLib;
using System.Diagnostics;
using System.Linq;
using WELBEBEX.ExportImport.Core;
using Side = WELBEBEX.ExportImport.Core.Side;

namespace WELBEBEX {
    using System.Collections.Generic;

    /// <summary>
    /// Kreuzneigung
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class CUsrTabCrossSlope : UserControl, IAxisSlopeStations {
        private ComManager m_pComMgr;
        /// <summary>
        /// Axis whose cross slope vertices are edited; every list read and write goes through it,
        /// so Initialize must set it before DisplayData or any handler runs.
        /// </summary>
        private CRoadAxis m_pAxis;
        /// <summary>
        /// Re-entrancy guard, set while code itself changes selections, texts or check boxes, so
        /// the handlers those changes fire return at once instead of storing or re-selecting.
        /// </summary>
        private bool m_bIsUpdating;
        /// <summary>
        /// Vertex shown in the detail boxes, or null; its ChainIndex is the vertex index on the
        /// axis for the side given by m_bLeftSelected.
        /// </summary>
        private CRoadCrossSlopeItem m_pSelItem;
        private bool m_bLeftSelected;
        /// <summary>
        /// Copy of the axis edit mode; any mode other than eIndependent makes vertex edits repeat
        /// on the other side.
        /// </summary>
        private ERoadCrossSlopeEditMode m_eEditMode;

        /// <summary>
        /// ShowDetails with no selection only blanks the boxes and disables delta s, so it needs no
        /// axis yet.
        /// </summary>
        public CUsrTabCrossSlope() {
            InitializeComponent();
            m_bIsUpdating = false;
            m_pSelItem = null;
            this.lstLeftXSlope.AddPolylineButton.Visible = false;
            this.lstRightXSlope.AddPolylineButton.Visible = false;
            this.lstLeftXSlope.PickVertexFromDwgButton.Visible = false;
            this.lstRightXSlope.PickVertexFromDwgButton.Visible = false;
            ShowDetails();
        }

        public void Initialize(ComManager pComMgr) {
            m_pComMgr = pComMgr;
            m_pAxis = m_pComMgr.GetActiveAxis();
        }

        public void StoreData() {
            StoreDetails();
        }

        /// <summary>
        /// Rebuilds both lists with no selection under the update guard, so no selection handler
        /// stores or re-selects, then loads the edit mode from the axis and shows it.
        /// </summary>
        public void DisplayData() {
            m_bIsUpdating = true;
            FillCrossSlopeList(true, -1);
            FillCrossSlopeList(false, -1);
            m_pSelItem = null;
            ShowDetails();
            m_eEditMode = m_pAxis.CrossSlopeEditMode;
            ShowEditMode();

            m_bIsUpdating = false;
        }

        /// <summary>
        /// Each vertex the axis returns becomes an item carrying its chain index, station and
        /// value; iNewSelected is the item to select, -1 for none.
        /// </summary>
        private void FillCrossSlopeList(bool bLeft, short iNewSelected) {
            CUsrStationValueList list = bLeft ? this.lstLeftXSlope : this.lstRightXSlope;
            list.Items.Clear();
            int iCount = m_pAxis.CrossSlopeVertexCount(bLeft);
            for (short i = 0; i < iCount; i++) {
                double dStation, dValue;
                // A vertex the axis fails to return is skipped, so an item's list position can
                // then differ from its chain index.
                if (m_pAxis.GetCrossSlopeVertex(bLeft, i, out dStation, out dValue)) {
                    CRoadCrossSlopeItem item = new CRoadCrossSlopeItem();
                    item.Set(i, dStation, dValue, true);
                    list.Items.Add(item);
                }
            }
            list.SelectedIndex = iNewSelected;
            list.CheckItemBkColor();
        }

        private void ShowDetails() {
            if (m_pSelItem != null) {
                this.txtStation.Text = m_pSelItem.StationString;
                this.txtValue.Text = m_pSelItem.ValueString;
            } else {
                this.txtStation.Text = "";
                this.txtValue.Text = "";
                txtDeltaS.Text = "";
            }
            ShowDeltaS();
        }

        /// <summary>
        /// Delta s is the slope change to the next vertex per station unit, times the road width at
        /// the selected station, in percent: values 0.02 and 0.04 at stations 100 and 120 with
        /// width 3.5 give (0.02 / 20) × 3.5 × 100 = 0.35. Without a next vertex the box is
        /// disabled.
        /// </summary>
        private void ShowDeltaS() {
            var enabled = false;
            if (m_pSelItem != null) {
                var nextIndex = m_pSelItem.ChainIndex;
                nextIndex = (short)(nextIndex + 1);
                double dStation, dValue;
                if (m_pAxis.GetCrossSlopeVertex(m_bLeftSelected, nextIndex, out dStation, out dValue)) {
                    var distance = m_pAxis.GetRoadWidthAt(m_bLeftSelected, m_pSelItem.Station);
                    var delta = (dValue - m_pSelItem.Value) / (dStation - m_pSelItem.Station) * distance;
                    delta *= 100;
                    this.txtDeltaS.Text = delta.ToString(ComManager.SlopeDeltaSMask);
                    enabled = true;
                }
            } else {
                this.txtDeltaS.Text = "";
            }
            this.txtDeltaS.Enabled = enabled;
            this.lblDeltaS.Enabled = enabled;
            if (!enabled) this.txtDeltaS.BackColor = System.Drawing.SystemColors.Window;
        }

        /// <summary>
        /// A text equal to the item's current display string keeps the stored number; otherwise it
        /// is parsed in the current culture, and an unparsable text drops the whole edit. The value
        /// text is percent and becomes a fraction, so 2.5 turns into 0.025. Nothing is written
        /// unless a text changed. Being static, it lets Replace and AddSlope pass an item and texts
        /// other than the selection.
        /// </summary>
        private static void SaveDetails(CUsrTabCrossSlope control, CRoadAxis axis, CRoadCrossSlopeItem selectedItem, string stationText, string valueText, bool isLeft, bool isIndependent) {
            if (selectedItem == null) return;
            double dStation, dValue;
            var bChanged = false;
            if (selectedItem.StationString == stationText) {
                dStation = selectedItem.Station;
            } else {
                if (!Double.TryParse(stationText, out dStation)) return;
                bChanged = true;
            }
            if (selectedItem.ValueString == valueText) {
                dValue = selectedItem.Value;
            } else {
                if (!Double.TryParse(valueText, out dValue)) return;
                dValue /= 100;
                bChanged = true;
            }
            if (!bChanged) return;
            short iNewIndex;
            short iOldIndex = selectedItem.ChainIndex;
            // The axis returns the vertex's new chain index, which differs when the new station
            // moves it among the others; the list is rebuilt with that index selected and the item
            // updated to match.
            if (axis.SetCrossSlopeVertex(isLeft, selectedItem.ChainIndex, dStation, dValue, out iNewIndex)) {
                control.FillCrossSlopeList(isLeft, iNewIndex);
                selectedItem.Set(iNewIndex, dStation, dValue, false);
            }
            if (!isIndependent) {
                // In mirrored mode the other side's vertex at the chain index before the edit (the
                // sides have the same stations) gets the station and the negated value, so 2.5 % on
                // one side becomes -2.5 % on the other.
                if (axis.SetCrossSlopeVertex(!isLeft, iOldIndex, dStation, -dValue, out iNewIndex)) {
                    control.FillCrossSlopeList(!isLeft, -1);
                }
            }

        }
        private void StoreDetails() {
            SaveDetails(this, m_pAxis, m_pSelItem, this.txtStation.Text, this.txtValue.Text, m_bLeftSelected, m_eEditMode == ERoadCrossSlopeEditMode.eIndependent);
        }

        /// <summary>
        /// With a selected vertex on this side that is not the last, the new vertex lies halfway to
        /// the next one: stations 100 and 120 with values 0.02 and 0.04 give 110 and 0.03.
        /// Otherwise it is appended one station unit past the last vertex with the same value.
        /// Outside eIndependent the same station goes to the other side with the value negated.
        /// </summary>
        private void AddVertex(bool bLeft) {
            CUsrStationValueList clist = bLeft ? this.lstLeftXSlope : this.lstRightXSlope;
            int iCount = m_pAxis.CrossSlopeVertexCount(bLeft);
            // Items are read by position as chain indices, so the list must match the axis.
            Debug.Assert(iCount == clist.Items.Count);
            short iNewIndex;
            short iOtherIndex;
            if (m_pSelItem != null && bLeft == m_bLeftSelected && m_pSelItem.ChainIndex < iCount - 1) {
                CRoadCrossSlopeItem oItem0 = (CRoadCrossSlopeItem)clist.Items[m_pSelItem.ChainIndex + 1];
                if (!m_pAxis.InsertCrossSlopeVertex(bLeft, (m_pSelItem.Station + oItem0.Station) / 2, (m_pSelItem.Value + oItem0.Value) / 2, out iNewIndex))
                    return;
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    m_pAxis.InsertCrossSlopeVertex(!bLeft, (m_pSelItem.Station + oItem0.Station) / 2, -(m_pSelItem.Value + oItem0.Value) / 2, out iOtherIndex);
                }
            } else {
                CRoadCrossSlopeItem oItem = (CRoadCrossSlopeItem)clist.Items[iCount - 1];
                if (!m_pAxis.InsertCrossSlopeVertex(bLeft, oItem.Station + 1, oItem.Value, out iNewIndex))
                    return;
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    m_pAxis.InsertCrossSlopeVertex(!bLeft, oItem.Station + 1, -oItem.Value, out iOtherIndex);
                }
            }
            // The other side is refilled without a selection, so only the new vertex on this side
            // is selected.
            FillCrossSlopeList(bLeft, iNewIndex);
            if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                FillCrossSlopeList(!bLeft, -1);
            }
        }

        /// <summary>
        /// Without a selected item, every selected list item is removed; with one, only that
        /// vertex. Outside eIndependent the same chain index is also removed on the other side.
        /// </summary>
        private void RemoveVertex(bool bLeft) {
            Debug.Assert(bLeft == m_bLeftSelected);
            CUsrStationValueList clist = bLeft ? this.lstLeftXSlope : this.lstRightXSlope;
            if (clist == null) return;
            if (m_pSelItem == null) {
                // Multi remove
                if (clist.SelectedItems.Count == 0) return;
                // Sorted by chain index and removed from the highest down, so each removal leaves
                // the lower indices still to go unchanged: removing 2 first would shift 5 to 4.
                SortedList list = new SortedList(clist.SelectedItems.Count);
                foreach (ListViewItem item in clist.SelectedItems) {
                    CRoadCrossSlopeItem oItem = item as CRoadCrossSlopeItem;
                    if (oItem != null) {
                        list.Add(oItem.ChainIndex, oItem);
                    }
                }
                for (var index = list.Count - 1; index >= 0; index--) {
                    CRoadCrossSlopeItem oItem = (CRoadCrossSlopeItem)list.GetByIndex(index);
                    m_pAxis.RemoveCrossSlopeVertex(bLeft, oItem.ChainIndex);
                    if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                        m_pAxis.RemoveCrossSlopeVertex(!bLeft, oItem.ChainIndex);
                    }
                }
                FillCrossSlopeList(bLeft, -1);
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    FillCrossSlopeList(!bLeft, -1);
                }
            } else if (bLeft == m_bLeftSelected) {
                if (m_pAxis.RemoveCrossSlopeVertex(bLeft, m_pSelItem.ChainIndex)) {
                    FillCrossSlopeList(bLeft, -1);
                }
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    if (m_pAxis.RemoveCrossSlopeVertex(!bLeft, m_pSelItem.ChainIndex)) {
                        FillCrossSlopeList(!bLeft, -1);
                    }
                }
            }
        }

        #region UI-Handling

        /// <summary>
        /// Stores edits of the previously selected vertex before the selection moves, then clears
        /// the right list's selection while the guard keeps its handler idle and takes the left
        /// item as the selection.
        /// </summary>
        private void lstLeftWidth_SelectedIndexChanged(object sender, EventArgs e) {
            if (m_bIsUpdating) return;
            m_bIsUpdating = true;
            StoreDetails();
            lstRightXSlope.SelectedIndex = -1;
            m_bLeftSelected = true;
            m_pSelItem = lstLeftXSlope.SelectedItem as CRoadCrossSlopeItem;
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
            lstLeftXSlope.SelectedIndex = -1;
            m_bLeftSelected = false;
            m_pSelItem = lstRightXSlope.SelectedItem as CRoadCrossSlopeItem;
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

        /// <summary>
        /// Lets the user pick station and slope graphically for the selected vertex and writes them
        /// as SaveDetails does, repeated on the other side outside eIndependent.
        /// </summary>
        private void btnPickCoords_Click(object sender, EventArgs e) {
            if (m_pSelItem == null) return;
            double dStation, dValue;
            double dWidthNew;
            short iFlags;
            if (m_pAxis.PickCrossSlopeStation(this.ParentForm, out dStation, out dValue, out dWidthNew, out iFlags, m_bLeftSelected, true, m_pSelItem.Station, m_pSelItem.Value)) {
                // With the lowest flag bit clear the picked value is dropped and only the station
                // changes.
                if ((iFlags & 1) == 0)
                    dValue = m_pSelItem.Value;
                short iNewIndex;
                // Refilling the list selects the vertex at its new place, so the other side's
                // vertex is taken at the chain index before the edit, as in SaveDetails.
                short iOldIndex = m_pSelItem.ChainIndex;
                if (m_pAxis.SetCrossSlopeVertex(m_bLeftSelected, iOldIndex, dStation, dValue, out iNewIndex)) {
                    FillCrossSlopeList(m_bLeftSelected, iNewIndex);
                }
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    if (m_pAxis.SetCrossSlopeVertex(!m_bLeftSelected, iOldIndex, dStation, -dValue, out iNewIndex)) {
                        FillCrossSlopeList(!m_bLeftSelected, -1);
                    }
                }
            }
        }

        /// <summary>
        /// Leaving either box saves both texts; the guard stops handlers fired by the list refill
        /// from storing again.
        /// </summary>
        private void txtStation_Leave(object sender, EventArgs e) {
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

        /// <summary>
        /// Only-left disables the right list and only-right the left one. Both callers hold the
        /// update guard, so setting the check boxes runs no handler.
        /// </summary>
        private void ShowEditMode() {
            lstLeftXSlope.Enabled = (m_eEditMode != ERoadCrossSlopeEditMode.eOnlyRight);
            lstRightXSlope.Enabled = (m_eEditMode != ERoadCrossSlopeEditMode.eOnlyLeft);
            chkLeftOnly.Checked = (m_eEditMode == ERoadCrossSlopeEditMode.eOnlyLeft);
            chkRightOnly.Checked = (m_eEditMode == ERoadCrossSlopeEditMode.eOnlyRight);
        }

        /// <summary>
        /// Checking one side's box unchecks the other, copies that side's slopes onto the other
        /// through SynchronizeCrossSlope and refills it; edits on the checked side then repeat on
        /// the other. Unchecking returns to eIndependent. The new mode is stored on the axis.
        /// </summary>
        private void HandleEditModeChanged(bool bLeft) {
            if (m_bIsUpdating) return;
            m_bIsUpdating = true;
            CheckBox chk = bLeft ? chkLeftOnly : chkRightOnly;
            CheckBox chkAdv = bLeft ? chkRightOnly : chkLeftOnly;
            if (chk.Checked) {
                chkAdv.Checked = false;
                m_pAxis.SynchronizeCrossSlope(bLeft);
                FillCrossSlopeList(!bLeft, -1);
                m_eEditMode = bLeft ? ERoadCrossSlopeEditMode.eOnlyLeft : ERoadCrossSlopeEditMode.eOnlyRight;
            } else {
                chk.Checked = false;
                m_eEditMode = ERoadCrossSlopeEditMode.eIndependent;
            }
            m_pAxis.CrossSlopeEditMode = m_eEditMode;
            ShowEditMode();
            m_bIsUpdating = false;
        }

        private void chkLeftOnly_CheckedChanged(object sender, EventArgs e) {
            HandleEditModeChanged(true);
        }

        private void chkOnlyRight_CheckedChanged(object sender, EventArgs e) {
            HandleEditModeChanged(false);
        }

        /// <summary>
        /// Recomputes the box on entry, so it shows the value derived from the current vertices
        /// before the user types.
        /// </summary>
        private void txtDeltaS_Enter(object sender, EventArgs e) {
            ShowDeltaS();
        }

        /// <summary>
        /// Delta S sets the quer neigung of the next vertex.
        /// </summary>
        private void txtDeltaS_Leave(object sender, EventArgs e) {
            // Inverse of ShowDeltaS, solving the next vertex's value from the typed percent: value
            // 0.02 at station 100, next vertex at 120 and width 3.5 with 0.35 typed give 0.02 +
            // 0.0035 × 20 / 3.5 = 0.04. A width of zero falls back to CalcEdgeDistance. Only the
            // next vertex changes, and the selection stays on the current one.
            if (m_pSelItem == null) return;
            var nextIndex = m_pSelItem.ChainIndex;
            nextIndex = (short)(nextIndex + 1);
            double delta = Convert.ToDouble(this.txtDeltaS.Text);
            // convert from % into a fraction.
            delta = delta / 100;
            double dStation, dValue;
            if (m_pAxis.GetCrossSlopeVertex(m_bLeftSelected, nextIndex, out dStation, out dValue)) {
                var distance = m_pAxis.GetRoadWidthAt(m_bLeftSelected, m_pSelItem.Station);
                dValue = m_pSelItem.Value + delta * (dStation - m_pSelItem.Station) / ((distance != 0) ? distance : m_pAxis.CalcEdgeDistance);
                short iNewIndex;
                if (m_pAxis.SetCrossSlopeVertex(m_bLeftSelected, nextIndex, dStation, dValue, out iNewIndex)) {
                    FillCrossSlopeList(m_bLeftSelected, m_pSelItem.ChainIndex);
                }
                if (m_eEditMode != ERoadCrossSlopeEditMode.eIndependent) {
                    if (m_pAxis.SetCrossSlopeVertex(!m_bLeftSelected, nextIndex, dStation, -dValue, out iNewIndex)) {
                        FillCrossSlopeList(!m_bLeftSelected, -1);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens an exported file.
        /// </summary>
        private void buttonImport_Click(object sender, EventArgs e) {
            // Passes this control, which implements IAxisSlopeStations, to the import.
            Export.AxisSlopeImport.Load(this);
        }

        /// <summary>
        /// Saves the current values to a file.
        /// </summary>
        private void buttonExport_Click(object sender, EventArgs e) {
            // The lists hold the axis vertices as of the last refill, and these are saved with the
            // axis description.
            var left = lstLeftXSlope.Items.Cast<CRoadCrossSlopeItem>().ToList();
            var right = lstRightXSlope.Items.Cast<CRoadCrossSlopeItem>().ToList();
            Export.AxisSlopeExport.Save(m_pAxis.Description, left, right );
        }

        #region IAxisSlopeStations


        /// <summary>
        /// The selection is cleared first so AddVertex appends rather than inserting after a
        /// selected vertex, and cleared again afterwards so no later store acts on this item.
        /// </summary>
        public void AddSlope(Export.StationData data, Side side) {
            m_pSelItem = null;
            AddVertex(side == Side.Left);
            
            var items = side == Side.Left ? lstLeftXSlope : lstRightXSlope;
            // The appended vertex is the last list item; it takes the data's station and value (in
            // percent), written as in Replace but on the given side and kept mirrored as an edit is.
            var current = (CRoadCrossSlopeItem)items.Items[items.Items.Count - 1];
            m_pSelItem = current;
            // Station with three decimals and value in percent with four, in the current culture
            // that SaveDetails parses with; a fraction of 0.025 becomes 2.5000 and is read back as
            // 0.025.
            string stationText = data.Station.ToString("0.000", System.Globalization.CultureInfo.CurrentCulture);
            string valueText = (data.Value * 100).ToString("0.0000", System.Globalization.CultureInfo.CurrentCulture);
            SaveDetails(this, m_pAxis, current, stationText, valueText, side == Side.Left, m_eEditMode == ERoadCrossSlopeEditMode.eIndependent);
            m_pSelItem = null;
        }

        /// <summary>
        /// Cuts the side down to one vertex, removing from the end; outside eIndependent
        /// RemoveVertex also removes the same chain indices on the other side.
        /// </summary>
        public void ClearSlope(Side side) {
            m_pSelItem = null;
            var items = side == Side.Left ? lstLeftXSlope : lstRightXSlope;
            while (items.Items.Count > 1) {
                // RemoveVertex removes the selected vertex; without a selection it removes nothing.
                items.SelectedIndex = items.Items.Count - 1;
                RemoveVertex(side == Side.Left);
            }
        }

        /// <summary>
        /// The given side ends up with the given stations in order: the edit modes are turned off,
        /// the side is cut to one vertex, and each entry is written, appending a vertex whenever
        /// the list runs out. SaveDetails runs with mirroring off, so the other side stays as it
        /// was.
        /// </summary>
        public void Replace(List<WELBEBEX.Export.StationData> data, Side side) {
            // Replace all slope data from a given list.
            bool left = side == Side.Left;
            m_pSelItem = null;

            // Disable editmode Left/Right
            chkLeftOnly.Checked = false;
            chkRightOnly.Checked = false;

            var items = left ? lstLeftXSlope : lstRightXSlope;

            // Remove all items except the first. Note that we cannot remove the last one.
            while (items.Items.Count > 1) {
                // RemoveVertex removes the selected vertex; without a selection it removes nothing.
                items.SelectedIndex = items.Items.Count - 1;
                RemoveVertex(left); 
            }

            // Fill in all the properties. Setting a station reorders the vertices, so each further
            // vertex is appended after the last one set, just before it is set.
            var index =0;
            // Empty data leaves the one remaining vertex unchanged.
            foreach (var station in data) {
                if (index == items.Items.Count) AddVertex(left);
                var current = (CRoadCrossSlopeItem)items.Items[index++];

                string stationText = station.Station.ToString("0.000", System.Globalization.CultureInfo.CurrentCulture);
                double valueNumber = station.Value;
                valueNumber *= 100;

                string valueText = valueNumber.ToString("0.0000", System.Globalization.CultureInfo.CurrentCulture);
                SaveDetails(this, m_pAxis, current, stationText, valueText, left, true);
                                
            }
            
            // Whichever side was replaced, the first left vertex becomes the selection and its
            // details are shown.
            lstLeftXSlope.SelectedIndex = 0;
            lstRightXSlope.SelectedIndex = -1;

            m_bLeftSelected = true;
            m_pSelItem = lstLeftXSlope.SelectedItem as CRoadCrossSlopeItem;

            ShowDetails();
        }
        #endregion
    }
}
