using System.Drawing;
using System.Windows.Forms;

namespace _123ASCII
{
    /// <summary>"Bitte warten": shown while a file is read or split; closed by the code that waits.</summary>
    public class Waiting : Form
    {
        public Waiting()
        {
            Text = "123ASCII";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(220, 60);
            Controls.Add(new Label { Text = "Bitte warten...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
