/*
 * Shows a sewage object's assessment in a damages grid and a set of summary labels, and passes
 * grid double-clicks back out as damage events. SetData first clears the view, then writes one row
 * per calculated damage and stores that damage in the row's Tag. The double-click handler and
 * SelectDamage both read that Tag to map a row back to its processing damage. Numbers are shown as
 * invariant-culture text with two decimals, and the sort handler parses the cell text to order
 * rows by value.
 */
namespace ZustandsDataLoad.View.ObjectDamagesDataControl
{
    using Model;
    using Model.Zustandsklassifizierungs.Datas.ProcessingDamages;
    using MyLog;
    using MyUtilities;
    using System;
    using System.Collections.Generic;
	using System.Diagnostics;
    using System.Globalization;
    using System.Windows.Forms;

    public class ObjectDamagesDataController : IObjectDamagesData
    {
        private IObjectDamagesDataView view;

        /// <summary>
        /// Starting with an empty handler lets OnDamageDoubleClick raise the event without a null
        /// check, even when nothing has subscribed.
        /// </summary>
        public event DamageDelegate DamageDoubleClick = (IProcessingDamage a) => { };

        public ObjectDamagesDataController(IObjectDamagesDataView v)
        {
            this.view = v;
            // Resets the grid to zero rows and every label to "-" before any data arrives.
            this.Clear();

            this.view.DGVDamagesData.MouseEnter += (e, _) => MainForm.ControlFocus((Control)e);
            // Casting the view to Control assumes the view implementation is itself a WinForms
            // control.
            this.view.DGVDamagesData.MouseLeave += (e, _) => MainForm.ControlFocus((Control)this.view);
            this.view.DGVDamagesData.CellDoubleClick += this.DGVDamagesData_CellDoubleClick;

            v.DGVDamagesData.SortCompare += DGVDamagesData_SortCompare;
        }

        private void DGVDamagesData_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // A cell that is not a string or does not parse sorts as 0, so "-" and empty cells
            // land together among the zero values.
            if (!double.TryParse(e.CellValue1 as string, out var v1)) v1 = 0;
            if (!double.TryParse(e.CellValue2 as string, out var v2)) v2 = 0;

            e.SortResult = Comparer<double>.Default.Compare(v1, v2);
            // Setting Handled makes the grid use this numeric result instead of its default
            // comparison.
            e.Handled = true;
        }

        public void Clear()
        {
            this.view.DGVDamagesData.RowCount = 0;
            
            var na = "-";

            this.view.LabelSLZ = na;
            this.view.LabelOZv = na;
            this.view.LabelUL = na;
            this.view.LabelSLZ_OZv_UL = na;
            this.view.LabelSL = na;
            this.view.LabelOZe = na;
            this.view.LabelOK = na;
        }

        private void OnDamageDoubleClick(IProcessingDamage d)
        {
            this.DamageDoubleClick(d);
        }

        private void DGVDamagesData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report index -1, so double-clicks on headers are ignored.
            if (e.ColumnIndex < 0 || e.RowIndex < 0)
                return;

            // Relies on SetData having put a CalculatedSingleDamage in every row's Tag.
            IProcessingDamage d = (this.view.DGVDamagesData.Rows[e.RowIndex].Tag as CalculatedSingleDamage).ProcessingDamage;

            this.OnDamageDoubleClick(d);
        }

        public void SetData(SewageObject o)
        {
            this.Clear();

            // Without an object or assessment, the view stays in the cleared state.
            if (o == null || o.Beurteilung == null)
                return;

            // Setting RowCount creates the rows up front so the indexed cell writes below can
            // address them.
            this.view.DGVDamagesData.RowCount = o.Beurteilung.Damages.Count;

            for (int i = 0; i < o.Beurteilung.Damages.Count; i++)
            {
                CalculatedSingleDamage v = o.Beurteilung.Damages[i];

                this.view.DGVDamagesData.Rows[i].Tag = v;
                
                this.view.DGVDamagesData[0, i].Value = v.ProcessingDamage.Index;
                this.view.DGVDamagesData[1, i].Value = v.ProcessingDamage.DamageObject.Kode + "  " + v.ProcessingDamage.DamageObject.Ch1 + "  " + v.ProcessingDamage.DamageObject.Ch2;
                this.view.DGVDamagesData[2, i].Value = DoubleToDisplayString(v.maxSZe);
                this.view.DGVDamagesData[3, i].Value = DoubleToDisplayString(v.dln);
                this.view.DGVDamagesData[4, i].Value = DoubleToDisplayString(v.maxSZe_dln);
            }

            this.view.LabelSLZ = DoubleToDisplayString(o.Beurteilung.Schadenslangenzahl);
            this.view.LabelOZv = DoubleToDisplayString(o.Beurteilung.VorflaufigeObjektzahl);
            this.view.LabelUL = DoubleToDisplayString(o.Beurteilung.Untersuchungslange);
            this.view.LabelSLZ_OZv_UL = DoubleToDisplayString(o.Beurteilung.SLZ_OZv_UL);
            this.view.LabelSL = DoubleToDisplayString(o.Beurteilung.Zusatzpunkte);
            this.view.LabelOZe = DoubleToDisplayString(o.Beurteilung.endgultige);
            this.view.LabelOK = o.Beurteilung.Objektklasse.ToString();
        }

        public void SelectDamage(IProcessingDamage pd)
        {
            int ri = -1;

            foreach (DataGridViewRow row in this.view.DGVDamagesData.Rows)
            {
                // Compares by reference, so only the same damage instance matches.
                IProcessingDamage d = ((CalculatedSingleDamage)row.Tag).ProcessingDamage;

                if (d == pd)
                {
                    ri = row.Index;
                    break;
                }
            }

            // This message is written only in debug builds, and release builds return silently.
            Debug.WriteLineIf(ri == -1, "ProcessingDamage object should be present in a row");

            if (ri == -1)
                return;

            this.view.DGVDamagesData.CurrentCell = this.view.DGVDamagesData[0, ri];

            var displayableCount = this.view.DGVDamagesData.DisplayedRowCount(true);
            var firstDisplayed = this.view.DGVDamagesData.FirstDisplayedScrollingRowIndex;

            // Scrolls only when the row is off screen. With first row 10 and 5 rows visible, rows
            // 10–14 are shown, so ri 15 scrolls to put row 15 on top and ri 12 does not scroll.
            if (firstDisplayed > ri || firstDisplayed + displayableCount <= ri)
            {
                this.view.DGVDamagesData.FirstDisplayedScrollingRowIndex = ri;
            }
        }

        private static string DoubleToDisplayString(double d)
        {
            // For example, 3.456 becomes "3.46", always with a dot whatever the user's culture.
            return d.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
