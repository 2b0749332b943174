/*
 * Holds a dialog and its grid, and sets the grid to virtual mode with no user-added rows.
 */
using System.Windows.Forms;

namespace _123ASCII
{
	public class LineConnectionDialog_DGVManager
	{
		LineConnectionDialog parent;
		DataGridView dataGridView;

		public LineConnectionDialog_DGVManager(LineConnectionDialog dialog, DataGridView dgv)
		{
			parent = dialog;
			dataGridView = dgv;
			dgv.AllowUserToAddRows = false;
			dgv.VirtualMode = true;
		}
	}
}
