/*
 * Writes messages to the status label named "toolStripStatusLabel" inside the given StatusStrip.
 * If the strip has no such label, label stays null and the display methods throw.
 */
using System;
using System.Windows.Forms;

namespace Inventory.View
{
    public class MainFormStatusText
    {
        StatusStrip strip { get; set; }
        ToolStripLabel label { get; set; }
        string LastMessage { get; set; }

        public MainFormStatusText(StatusStrip strip)
        {
            this.strip = strip;
            foreach (var obj in strip.Items)
            {
                var toolstripLbl = obj as ToolStripLabel;
                if (toolstripLbl != null && toolstripLbl.Name == "toolStripStatusLabel")
                {
                    label = toolstripLbl;
                    label.Text = "";
                    // The first matching label wins, and its text is cleared at start.
                    break;
                }
            }
        }

        public void DisplayMessage(string msg)
        {
            // LastMessage is kept, and HideMessage does not clear it.
            LastMessage = msg;
            label.Text = msg;
        }

        public void HideMessage()
        {
            label.Text = "";
        }

        public void ShowIsybauColumnDescription(DataGridView dgv, int columnIndex)
        {
            // A column index past the end is ignored, and the current message is left as it was.
            if (dgv.Columns.Count <= columnIndex) return;
            var columnName = dgv.Columns[columnIndex].Name;
            var desc = IsybauColumns.GetColumnDescription(columnName);
            DisplayMessage(desc);
        }




    }
}
