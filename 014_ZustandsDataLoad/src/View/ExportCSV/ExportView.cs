/*
 * Shows an export dialog in which each row of the grid is one pipe/shaft pair, with an export
 * checkbox, name and subtype for each side. Checkbox and grouping changes are written straight
 * back into the shared DisplayData. The export buttons only raise events, so the actual export
 * belongs to whoever subscribes and reads that same DisplayData. Each row keeps its SinglePair in
 * Tag, and that is how edits find their objects.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ZustandsDataLoad.View.ExportCSV.ViewModel;
using ZustandsDataLoad.View.ExportCSV.Model.Export;

namespace ZustandsDataLoad.View.ExportCSV
{
    internal partial class ExportView : Form
    {
        private DataGridViewMultilineCheck checkController;

        public event Action ExportStations;
        public event Action ExportObjects;

        public ExportView(DisplayData d)
        {
            Data = d;
            InitializeComponent();

            radioButtonName.CheckedChanged += RadioButtonGroup_CheckedChanged;
            radioButtonType.CheckedChanged += RadioButtonGroup_CheckedChanged;

            // The designer checks Name by default, so only Type needs setting here; the handlers
            // are already attached, so this also keeps Grouping in step.
            if (Data.Grouping == ObjectGrouping.Type) radioButtonType.Checked = true;

            int colSPip = ColumnPipeSelect.Index;
            int colNPip = ColumnPipeName.Index;
            int colTPip = ColumnPipeType.Index;

            int colSSha = ColumnShaftSelect.Index;
            int colNSha = ColumnShaftName.Index;
            int colTSha = ColumnShaftType.Index;

            foreach (SinglePair p in d.AllObjects)
            {
                DataGridViewRow dgr = new();
                object[] os = new object[dataGridViewData.Columns.Count];
                // Both select cells start as false, so a side with no object shows an unchecked
                // box rather than an empty value.
                os[colSPip] = false;
                os[colSSha] = false;

                if (p.Pipe != null)
                {
                    os[colSPip] = p.Pipe.Export;
                    os[colNPip] = p.Pipe.Name;
                    os[colTPip] = p.Pipe.Subtype.ToString();
                }

                if(p.Shaft != null)
                {
                    os[colSSha] = p.Shaft.Export;
                    os[colNSha] = p.Shaft.Name;
                    os[colTSha] = p.Shaft.Subtype.ToString();
                }

                // The pair is stored on the row so DataGridViewData_CellValueChanged can map a
                // cell back to its objects.
                dgr.Tag = p;
                dgr.CreateCells(dataGridViewData, os);
                dataGridViewData.Rows.Add(dgr);
            }


            // Gets the grid and both select column indices; it is disposed together with the form
            // in Dispose.
            checkController = new DataGridViewMultilineCheck(dataGridViewData, colSPip, colSSha);

            // Subscribed only after all rows are added, so filling the grid never runs the
            // write-back handler.
            dataGridViewData.CellValueChanged += DataGridViewData_CellValueChanged;
        }

        private void DataGridViewData_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only the two checkbox columns are copied back; edits in any other column stay in the
            // grid.
            if (e.ColumnIndex != ColumnPipeSelect.Index && e.ColumnIndex != ColumnShaftSelect.Index) return;

            var p = (SinglePair)dataGridViewData.Rows[e.RowIndex].Tag;

            if (e.ColumnIndex == ColumnPipeSelect.Index)
            {
                if(p.Pipe != null)
                {
                    // A box on a side without an object can still be toggled, but nothing is
                    // stored for it.
                    p.Pipe.Export = (bool)dataGridViewData[e.ColumnIndex, e.RowIndex].Value;
                }
            }

            if (e.ColumnIndex == ColumnShaftSelect.Index)
            {
                if (p.Shaft != null)
                {
                    p.Shaft.Export = (bool)dataGridViewData[e.ColumnIndex, e.RowIndex].Value;
                }
            }
        }
        private DisplayData Data { get; set; }

        private void RadioButtonGroup_CheckedChanged(object sender, EventArgs e)
        {
            // Switching options raises CheckedChanged on both buttons, and both calls give the
            // same result.
            if (radioButtonName.Checked) Data.Grouping = ObjectGrouping.Name;
            else Data.Grouping = ObjectGrouping.Type;
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonExportStations_Click(object sender, EventArgs e)
        {
            // With no subscriber, pressing the button does nothing.
            ExportStations?.Invoke();
        }

        private void buttonExportObjects_Click(object sender, EventArgs e)
        {
            ExportObjects?.Invoke();
        }
    }
}
