/*
 * Cell for the custom combo-box column. Editing loads the column's per-row DataTable into the
 * custom editing control, and painting passes the string value to the combo box's static painter.
 * A flag set during editing decides whether detaching the editor raises CellValueChanged, and
 * closing the drop-down ends the edit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System;

namespace Inventory.View.DataGridViewColumns
{
	public class DataGridViewComboBoxCustomCell : DataGridViewTextBoxCell
	{
		bool IsEditValueChanged = false;

		public DataGridViewComboBoxCustomCell() : base() { }
		public static List<DataGridViewComboBoxCustomCell> CollectionOfAllInstances = new List<DataGridViewComboBoxCustomCell>();

		public override void InitializeEditingControl(
			int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

			var control = this.DataGridView.EditingControl as DataGridViewComboBoxCustomEditingControl;
			DataGridViewComboBoxCustomColumn col = (DataGridViewComboBoxCustomColumn)this.DataGridView.Columns[this.ColumnIndex];			
			// Asking the column lets DataSourceNeeded handlers supply a table for this row.
			DataTable table = col.GetDataSource(rowIndex);
			
			control.DataSource = table;
			// A null value, as in a new row, falls back to the empty DefaultNewRowValue.
			if(this.Value == null) control.Value = (string)DefaultNewRowValue;
			else control.Value = (string)this.Value;
			control.Width = col.Width;

			// These handlers are removed again in DetachEditingControl, so repeated edits do not
			// stack them.
			control.DropDownClosed += control_DropDownClosed;
			// Reset before subscribing, so only changes made during this edit count.
			IsEditValueChanged = false;
			control.ValueChanged += control_ValueChanged;
		}

		void control_ValueChanged(object sender, EventArgs e)
		{
			IsEditValueChanged = true;
		}

		void control_DropDownClosed(object sender, EventArgs e){
			// Closing the list commits the edit, which detaches the editing control.
			DataGridView.EndEdit();
		}

		public override void DetachEditingControl()
		{
			((DataGridViewComboBoxCustomEditingControl)(DataGridView.EditingControl)).DropDownClosed -= control_DropDownClosed;
			((DataGridViewComboBoxCustomEditingControl)(DataGridView.EditingControl)).ValueChanged -= control_ValueChanged;
			base.DetachEditingControl();
			// Raised after the base detach, and only if the value changed during this edit.
			if(IsEditValueChanged) this.RaiseCellValueChanged(new DataGridViewCellEventArgs(this.ColumnIndex, this.RowIndex));
		}

		protected override void PaintBorder(Graphics graphics, Rectangle clipBounds,
											Rectangle bounds, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle)
		{
			base.PaintBorder(graphics, clipBounds, bounds, cellStyle, advancedBorderStyle);
		}
		protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, 
			int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, 
			string errorText, DataGridViewCellStyle cellStyle, 
			DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
		{

			// The base draws only the background, border and selection, and the custom painter
			// below draws the content.
			base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value,
				formattedValue, errorText, cellStyle, advancedBorderStyle,
				DataGridViewPaintParts.Background | DataGridViewPaintParts.Border | DataGridViewPaintParts.SelectionBackground);

			// The area is 2 px narrower and 1 px shorter, which keeps the content inside the
			// cell's right and bottom border.
			Rectangle paintArea = new Rectangle(cellBounds.X, cellBounds.Y, cellBounds.Width - 2, cellBounds.Height - 1);
			string img = value as string;
			
			ComboBoxCustom.DataGridViewComboBoxCustom.Paint(new PaintEventArgs(graphics, paintArea), img, Control.DefaultFont);

		}

		protected override object GetValue(int rowIndex)
		{
			return base.GetValue(rowIndex);
		}

		public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
			 TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
		{
			// The edited text is stored as it is, without type conversion.
			return formattedValue;
		}

		public override Type EditType { get { return typeof(DataGridViewComboBoxCustomEditingControl); } }
		public override Type ValueType { get { return typeof(string); } }
		public override object DefaultNewRowValue { get { return ""; } }
	}
}
