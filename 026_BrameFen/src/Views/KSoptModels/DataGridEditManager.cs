using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BrameFen.Views.KSoptModels
{
    /// <summary>
    /// Edits a grid's cells with one click: a click on an editable cell selects its row and opens
    /// the cell for editing (written from KSoptView, which gives it its two grids).
    /// </summary>
    public class DataGridEditManager
    {
        readonly DataGrid grid;

        public DataGridEditManager(DataGrid grid)
        {
            this.grid = grid;
            grid.PreviewMouseLeftButtonDown += cellClick;
        }

        void cellClick(object sender, MouseButtonEventArgs e)
        {
            var cell = CadPlugin.Common.WPF.VisualTreeHelpers.GetVisualParent<DataGridCell>(e.OriginalSource as Visual);
            if (cell == null || cell.IsEditing || cell.IsReadOnly)
                return;
            if (!cell.IsFocused)
                cell.Focus();
            grid.BeginEdit(e);
        }
    }
}
