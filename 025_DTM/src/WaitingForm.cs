using System.Windows.Forms;

namespace DTM
{
    /// <summary>Shown while the single-horizon report is written.</summary>
    public class WaitingForm : Form
    {
        public WaitingForm()
        {
            Text = "DGM";
            Controls.Add(new Label { Text = "Bitte warten...", AutoSize = true, Left = 20, Top = 20 });
            Width = 220;
            Height = 100;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
