/*
 * Fits the custom combo box into the DataGridView editing-control contract. The formatted value is
 * the box's string Value, and each value change sets the changed flag and marks the grid's current
 * cell dirty.
 */
using System;
using System.Windows.Forms;
using Inventory.View.ComboBoxCustom;

namespace Inventory.View.DataGridViewColumns
{
	public class DataGridViewComboBoxCustomEditingControl : DataGridViewComboBoxCustom, IDataGridViewEditingControl
	{
		private DataGridView dgv;
		private int rowIndex;
		private bool valueChanged = false;

		#region IDataGridViewEditingControl Members

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{

		}

        public DataGridView EditingControlDataGridView
        {
			get { return dgv; }
			set {
				dgv = value;
			}
		}

		public Object EditingControlFormattedValue
		{
			get { return Value; }
			// Null becomes an empty string; any other value must be a string, or the cast throws.
			set { Value = value != null ? (String)value : "";}
		}

		public int EditingControlRowIndex
		{
			get { return rowIndex; }
			set { rowIndex = value; }
		}

		public bool EditingControlValueChanged
		{
			get { return valueChanged; }
			set { valueChanged = value; }
		}

		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			// Takes only the keys the grid does not want for itself.
			return !dataGridViewWantsInputKey;
		}

		public Cursor EditingPanelCursor {
			get {
				return this.DefaultCursor;
			}
		}

		public Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
			// The control is flagged as changed before the user picks anything.
			valueChanged = true;

			EditingControlFormattedValue = this.Value;

			// Opens the list right away, so entering edit mode shows the drop-down.
			this.toggleDropDown();
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}
		#endregion
		protected override void OnValueChanged(EventArgs e)
		{
			valueChanged = true;
			// The grid is null until the control is attached, so changes made before then only set
			// the flag.
			if (EditingControlDataGridView != null)
				EditingControlDataGridView.NotifyCurrentCellDirty(true);

			base.OnValueChanged (e);
		}
	}
}
