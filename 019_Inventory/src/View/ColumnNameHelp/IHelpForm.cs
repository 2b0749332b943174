/*
 * Members a slanted column-help popup exposes so callers can position, fill, scroll, show, close
 * and identify it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.ColumnNameHelp
{
    public interface IHelpForm
    {
        Point BottomLeftLocation { set; }

        void SetScrollOffset(int offset);

        void UpdateData(DataGridView source);

        void Close();

        void Show(IWin32Window owner);

        bool IsMyHandle(System.IntPtr handle);
    }

}
