/*
 * Edits a RebExportSettings in a dialog: the check boxes map to its Export flags, the surfaces
 * grid is bound to settings.Horizonts so the user can mark horizonts for export and give them a
 * code, and the positions grid shows the positions list, where each entry pairs an upper horizont,
 * an optional lower horizont and a short text. The positions grid is not data bound;
 * refreshPositionDGV rebuilds its rows from positions, so row index equals list index.
 * refreshPosition rebuilds the combo sources from the exported horizonts and prunes positions. On
 * OK the form writes back to settings and keeps positions and horizont codes in static fields for
 * the next dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DTM.Properties;
using DTM.Save;

namespace DTM.DTM.Views;
public partial class SaveREB : Form
{
	/// <summary>
	/// Holds the positions list object from the last OK. The next dialog adds the same RebPosition
	/// objects to its own list, so edits there change these entries too.
	/// </summary>
	static List<RebPosition> lastPositions; 
	/// <summary>
	/// Combo items with Name and OutputName; initializeSettings, refreshPosition and OK each
	/// rebuild it, and its codes are restored onto settings when the next dialog opens.
	/// </summary>
	static List<HorizontItem> horizonts;
	RebExportSettings settings;

	public SaveREB(RebExportSettings settings)
	{
		InitializeComponent();
		this.settings = settings;
		ColumnExportName.ToolTipText = "2 characters allowed only!";

		dataGridViewExportSurfaces.CellValueChanged += DataGridViewExportSurfaces_CellValueChanged;
		dataGridViewPositions.CellValueChanged += DataGridViewPositions_CellValueChanged1;
		dataGridViewPositions.SelectionChanged += DataGridViewPositions_SelectionChanged;
		dataGridViewPositions.AutoGenerateColumns = false;
		dataGridViewPositions.DataError += DataGridViewPositions_DataError;
		dataGridViewExportSurfaces.CellContentClick += DataGridViewExportSurfaces_CellContentClick;

		initializeSettings();
		refreshPositionsState();
		dataGridViewPositions.CurrentCellChanged += DataGridViewPositions_CurrentCellChanged;
	}
	
	private void DataGridViewPositions_CurrentCellChanged(object sender, EventArgs e) {
	}

	private void DataGridViewPositions_SelectionChanged(object sender, EventArgs e)
	{
		refreshPositionsState();
	}

	/// <summary>
	/// Delete needs a current row, up needs a row above, down a row below; with 3 rows and row 2
	/// current, up is enabled and down disabled.
	/// </summary>
	private void refreshPositionsState()
	{
		var dgv = dataGridViewPositions;
		if (dgv.CurrentCell == null)
		{
			buttonDelete.Enabled = false;
			buttonPositionUp.Enabled = false;
			buttonPositionDown.Enabled = false;
		}
		else
		{
			buttonDelete.Enabled = true;
			buttonPositionUp.Enabled = dgv.CurrentCell.RowIndex > 0;
			buttonPositionDown.Enabled = dgv.CurrentCell.RowIndex < dgv.Rows.Count - 1;
		}
	}

	/// <summary>
	/// Setting cell.Value inside a CellValueChanged handler raises the event again; this flag,
	/// shared by both grids, stops that re-entry.
	/// </summary>
	bool valueUpdating = false;
	private void DataGridViewPositions_CellValueChanged1(object sender, DataGridViewCellEventArgs e)
	{
		if (valueUpdating) return;
		if (e.ColumnIndex == ColumnTextOutput.Index)
		{
			valueUpdating = true;
			var cell = dataGridViewPositions[e.ColumnIndex, e.RowIndex];
			// Truncates the text to 7 characters, e.g. "ABCDEFGHI" becomes "ABCDEFG", before
			// storing it in the position at the same index.
			if (cell.Value.ToString().Length > 7) cell.Value = cell.Value.ToString().Substring(0, 7);
			positions[e.RowIndex].Text = cell.Value as string ?? "";
			valueUpdating = false;
		}
		if (e.ColumnIndex == ColumnHorizont1.Index)
		{
			// The cell holds the horizont Name (the ValueMember), so it is looked up by Name to
			// copy its output code; First throws if no item matches.
			var item = horizonts.First(x => x.Name == dataGridViewPositions[e.ColumnIndex, e.RowIndex].Value as string);
			positions[e.RowIndex].Name1 = item.Name;
			positions[e.RowIndex].OutputName1 = item.OutputName;
		}
		if (e.ColumnIndex == ColumnHorizont2.Index)
		{
			var value = dataGridViewPositions[e.ColumnIndex, e.RowIndex].Value as string;
			// An empty value is the blank item prepended to the lower combo source and means no
			// lower horizont.
			if (string.IsNullOrEmpty(value))
			{
				positions[e.RowIndex].Name2 = "";
				positions[e.RowIndex].OutputName2 = "";
				return;
			}
			var item = horizonts.First(x => x.Name == value);
			positions[e.RowIndex].Name2 = item.Name;
			positions[e.RowIndex].OutputName2 = item.OutputName;
		}
	} 

	private void DataGridViewExportSurfaces_CellContentClick(object sender, DataGridViewCellEventArgs e)
	{
		// Commits the check box at once so CellValueChanged fires now rather than when the cell is
		// left.
		if (e.ColumnIndex == ColumnExport.Index)
		{
			dataGridViewExportSurfaces.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}
	}

	private void DataGridViewPositions_DataError(object sender, DataGridViewDataErrorEventArgs e)
	{

	}
	private void DataGridViewExportSurfaces_CellValueChanged(object sender, DataGridViewCellEventArgs e)
	{
		if (valueUpdating) return;
		if (e.ColumnIndex == ColumnExportName.Index)
		{
			valueUpdating = true;
			var cell = dataGridViewExportSurfaces[e.ColumnIndex, e.RowIndex];
			if (cell.Value.ToString().Length > 2) cell.Value = cell.Value.ToString().Substring(0, 2);
			valueUpdating = false;
		}
		// Any change here, export flag or code, can alter which horizonts positions may use and
		// their codes, so positions and buttons are refreshed.
		refreshPosition();
		refreshPositionsState();
	}

	List<RebPosition> positions = new List<RebPosition>();
	void initializeSettings()
	{
		if (settings.Horizonts.Count == 0) DialogResult = DialogResult.Cancel;

		// Copies codes kept from the last dialog onto settings horizonts with the same Name; names
		// not found are skipped.
		if (horizonts != null)
		{
			foreach (var item in horizonts)
			{
				var original = settings.Horizonts.FirstOrDefault(x => x.Name == item.Name);
				if (original == null) continue;
				
				original.ExportName = item.OutputName;
			}
		}

		checkBox00.Checked = settings.Export00;
		checkBox45.Checked = settings.Export45;
		checkBox49.Checked = settings.Export49;
		checkBox57.Checked = settings.Export57;
		checkBox58.Checked = settings.Export58;
		checkBox59.Checked = settings.Export59;
		checkBox99.Checked = settings.Export99;
		textBoxKWXY.Text = settings.KWXY.ToStringInvariant("0.000");
		textBoxKWZ.Text = settings.KWZ.ToStringInvariant("0.000");

		horizonts = settings.Horizonts.Select(x => new HorizontItem(x.Name) { OutputName = x.ExportName }).ToList();
		
		ColumnHorizont1.DataSource = horizonts.ToList();
		// The leading blank item lets the lower horizont be left empty.
		ColumnHorizont2.DataSource = new List<HorizontItem> { new HorizontItem("") }.Concat(horizonts.ToList()).ToList();

		ColumnExport.DataPropertyName = "ShouldExport";
		ColumnName.DataPropertyName = "Name"; 
		ColumnExportName.DataPropertyName = "ExportName";
		ColumnTextOutput.DataPropertyName = "Text";
		// Cells store Name while the list shows OutputName; refreshPositionDGV adds Name values to
		// match.
		ColumnHorizont1.ValueMember = "Name";
		ColumnHorizont2.ValueMember = "Name";
		ColumnHorizont1.DisplayMember = "OutputName";
		ColumnHorizont2.DisplayMember = "OutputName";

		dataGridViewExportSurfaces.AutoGenerateColumns = false;
		dataGridViewExportSurfaces.DataSource = settings.Horizonts;

		// A saved position is restored only when its upper horizont exists and its lower one is
		// empty or exists; its codes then overwrite ExportName on those horizonts.
		if (lastPositions != null)
		{
			foreach (var lp in lastPositions)
			{
				if (
					settings.Horizonts.FirstOrDefault(x => x.Name == lp.Name1) != null
					&& (lp.Name2 == "" || (settings.Horizonts.FirstOrDefault(x => x.Name == lp.Name2) != null)))
				{
					RebHorizont horizont = settings.Horizonts.FirstOrDefault(x => x.Name == lp.Name1);
					horizont.ExportName = lp.OutputName1;
					if (lp.Name2 != "")
					{
						horizont = settings.Horizonts.FirstOrDefault(x => x.Name == lp.Name2);
						horizont.ExportName = lp.OutputName2;
					}
					positions.Add(lp);
				}
			}
			refreshPosition();
		}
	}

	void updateSettings()
	{
		settings.Export00 = checkBox00.Checked;
		settings.Value00 = textBoxComment.Text;
		settings.Export45 = checkBox45.Checked;
		settings.Export49 = checkBox49.Checked;
		settings.Export57 = checkBox57.Checked;
		settings.Export58 = checkBox58.Checked;
		settings.Export59 = checkBox59.Checked;
		settings.Export99 = checkBox99.Checked;
		settings.Positions.Clear();
		settings.Positions.AddRange(positions);
	}

	void refreshPosition()
	{
		// Only horizonts marked for export are offered in the combo columns.
		horizonts = settings.Horizonts.Where(x => x.ShouldExport).Select(x => new HorizontItem(x.Name) { OutputName = x.ExportName }).ToList();

		ColumnHorizont1.DataSource = horizonts.ToList();
		ColumnHorizont2.DataSource = new List<HorizontItem> { new HorizontItem("") }.Concat(horizonts.ToList()).ToList();

		foreach (var item in settings.Horizonts)
		{
			// Iterates a copy so positions can be removed inside the loop. For a horizont not
			// exported, positions using it as upper are removed and those using it as lower lose
			// the lower part; then output codes are synced with the current ExportName.
			foreach (var pos in positions.ToList())
			{
				if (!item.ShouldExport)
				{
					if (pos.Name1 == item.Name) positions.Remove(pos);
					else if (pos.Name2 == item.Name) { pos.Name2 = ""; pos.OutputName2 = ""; }
				}
				if (pos.Name1 == item.Name) pos.OutputName1 = item.ExportName;
				else if (pos.Name2 == item.Name) pos.OutputName2 = item.ExportName;
			}
		}

		refreshPositionDGV();
	}

	private void buttonOk_Click(object sender, EventArgs e)
	{
		updateSettings();
		// Stores the list object itself, not a copy.
		lastPositions = positions;
		horizonts = settings.Horizonts.Select(x => new HorizontItem(x.Name) { OutputName = x.ExportName }).ToList();
		DialogResult = DialogResult.OK;
	}

	private void buttonCancel_Click(object sender, System.EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
	}

	private void buttonAddPosition_Click(object sender, EventArgs e)
	{
		// A new position needs at least one exported horizont; it takes the first one as upper and
		// has no lower.
		if (!settings.Horizonts.Where(x => x.ShouldExport).Any())
		{
			MessageBox.Show("Mindestens einen Horizont anwählen!");
			return;
		}
		var horizont = settings.Horizonts.First(x => x.ShouldExport);
		positions.Add(new RebPosition() { Name1 = horizont.Name, Name2 = "", OutputName1 = horizont.ExportName, OutputName2 = "" });
		try
		{
			refreshPositionDGV();
			refreshPositionsState();
		}
		catch (Exception)
		{
			return;
		}
	}

	private void buttonDelete_Click(object sender, EventArgs e)
	{
		// -1 when there is no current cell, so nothing is removed.
		var index = dataGridViewPositions?.CurrentCell?.RowIndex ?? -1;
		if (index < 0) return;
		positions.RemoveAt(index);
		refreshPositionDGV();
		// Keeps the selection at the same index, or on the new last row; deleting index 2 of 3
		// rows leaves 2, so row 1 is selected.
		if (index < positions.Count) dataGridViewPositions.CurrentCell = dataGridViewPositions[0, index];
		else if (index == positions.Count && index > 0) dataGridViewPositions.CurrentCell = dataGridViewPositions[0, positions.Count - 1];
		refreshPositionsState();
	}

	private void buttonPositionUp_Click(object sender, EventArgs e)
	{
		// Relies on the up button being enabled only when a row above exists; down likewise needs
		// a row below.
		int index = dataGridViewPositions.CurrentCell.RowIndex;
		var item = positions[index];
		positions.RemoveAt(index);
		positions.Insert(index - 1, item);
		refreshPositionDGV();
		dataGridViewPositions.CurrentCell = dataGridViewPositions[0, index - 1];
		refreshPositionsState();
	}

	private void buttonPositionDown_Click(object sender, EventArgs e)
	{
		int index = dataGridViewPositions.CurrentCell.RowIndex;
		var item = positions[index];
		positions.RemoveAt(index);
		positions.Insert(index + 1, item);
		refreshPositionDGV();
		dataGridViewPositions.CurrentCell = dataGridViewPositions[0, index + 1];
		refreshPositionsState();
	}

	private void refreshPositionDGV()
	{
		dataGridViewPositions.Rows.Clear();
		foreach (var item in positions)
		{
			dataGridViewPositions.Rows.Add(new object[]
			{
				item.Text,
				item.Name1,
				item.Name2
			});
		}
	}

	private void checkBox59_CheckedChanged(object sender, EventArgs e)
	{
		
		// Clearing the current cell first, then enabling or disabling the grids and add button by
		// DA59; delete is only forced off, as it needs a current row.
		dataGridViewPositions.CurrentCell = null;
		var value = checkBox59.Checked;
		dataGridViewExportSurfaces.Enabled = value;
		dataGridViewPositions.Enabled = value;
		buttonAddPosition.Enabled = value;
		if (!value) buttonDelete.Enabled = false;
		refreshPosition();
	}
}
