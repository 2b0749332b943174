/*
 * Shows a "Press space-bar to sort" tooltip beside the mouse while a DGVMultiColumnSort is in
 * multi-selection mode. The constructor subscribes to the manager's start and stop events. Start
 * creates the tooltip and hooks the grid's MouseMove. Stop unhooks it, disposes the tooltip and
 * forgets the last position.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.DGVMultiColumnSorts
{
    public class CursorTooltip
    {
        DGVMultiColumnSort mgr;
        ToolTip tooltip;
        bool lastPointSet = false;
        Point lastPoint = new Point();
        public CursorTooltip(DGVMultiColumnSort mgr)
        {
            this.mgr = mgr;
            mgr.StartMultiSelection += Mgr_StartMultiSelection;
            mgr.StopMultiSelection += Mgr_StopMultiSelection;
        }

        private void Mgr_StartMultiSelection()
        {
            tooltip = new ToolTip();
            mgr.DataGridView.MouseMove += DataGridView_MouseMove;
        }

        private void Mgr_StopMultiSelection()
        {
            mgr.DataGridView.MouseMove -= DataGridView_MouseMove;
            tooltip.Dispose();
            tooltip = null;
            // Reset so that the first mouse move of the next selection always shows the tooltip.
            lastPointSet = false;
        }

        private void DataGridView_MouseMove(object sender, MouseEventArgs e)
        {
            bool move = true;
            // The tooltip sits 15 pixels right of and below the cursor.
            Point newPoint = new Point(e.X + 15, e.Y + 15);
            if (lastPointSet)
            {
                // Moves of under 2 pixels on both axes are ignored. Going from (25,25) to (26,26)
                // leaves the tooltip where it is, while (25,25) to (27,25) moves it.
                if (Math.Abs(newPoint.X - lastPoint.X) < 2 && Math.Abs(newPoint.Y - lastPoint.Y) < 2) move = false;
            }
            if (move)
            {
                lastPointSet = true;
                lastPoint = newPoint;
                tooltip.Show("Press space-bar to sort", mgr.DataGridView, lastPoint);
            }
        }
    }
}
