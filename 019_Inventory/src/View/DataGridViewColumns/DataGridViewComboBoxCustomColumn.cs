/*
 * Supplies DataTables to the custom combo-box column. SetDataSource sets the default table, and
 * DataSourceNeeded handlers can replace it per row through the args they receive.
 * GetExplanationForSelection finds the selection in the default table's first column and returns
 * the second.
 */
using System.Data;
using System.Windows.Forms;
using System;

namespace Inventory.View.DataGridViewColumns
{
	public class DataSourceNeededEventArgs
	{
		public int RowIndex {
			get;
			set;
		}

		public DataTable DataSource {
			get;
			set;
		}

		public DataSourceNeededEventArgs(int row, DataTable dataSource)
		{
			this.RowIndex = row;
			this.DataSource = dataSource;
		}
	}

	public class DataGridViewComboBoxCustomColumn : DataGridViewColumn
	{
		DataTable _DataSource;
		public event Action<DataSourceNeededEventArgs> DataSourceNeeded;

		public DataGridViewComboBoxCustomColumn() : base(new DataGridViewComboBoxCustomCell())
		{
		}

		DataTable DataSource { get; set; }
		public void SetDataSource(DataTable table)
		{
			this.DataSource = table;
		}

		/// <summary>
		/// A rowIndex of -1 means no particular row. Handlers see the default table in
		/// args.DataSource, and whatever they leave there is returned.
		/// </summary>
		public DataTable GetDataSource(int rowIndex = -1)
		{
			var args = new DataSourceNeededEventArgs(rowIndex, this.DataSource);
			if(DataSourceNeeded != null){
				DataSourceNeeded(args);
			}

			return args.DataSource;
		}

		internal void InvokeDataSourceNeeded(DataSourceNeededEventArgs args)
		{
			if(DataSourceNeeded != null)DataSourceNeeded(args);
		}

		public String GetExplanationForSelection(String selection)
		{
			if (String.IsNullOrEmpty(selection))
				return "";
			if (DataSource != null) {
				foreach (DataRow row in DataSource.Rows) {
					// The first match ends the search, and a non-string second column yields an
					// empty string.
					if ((String)row[0] == selection) {
						String result = row[1] as String;
						if (result != null)
							return result;
						break;
					}
				}
			}

			return "";
		}
	}
}
