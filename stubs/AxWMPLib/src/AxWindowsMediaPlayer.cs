// Stand-in for the Windows Media Player ActiveX control (AxWMPLib.AxWindowsMediaPlayer), a video
// renderer that cannot be had here. It plays nothing: it shows the file it was given, whether it
// plays, and the position it was sent to, so the program's calls can be followed.
using System.Drawing;
using System.Windows.Forms;

namespace AxWMPLib
{
    public class AxWindowsMediaPlayer : Control
    {
        string url = "";

        public AxWindowsMediaPlayer()
        {
            Ctlcontrols = new Controls(this);
        }

        /// <summary> The media file. </summary>
        public string URL
        {
            get => url;
            set { url = value ?? ""; Ctlcontrols.currentPosition = 0; Invalidate(); }
        }

        public Controls Ctlcontrols { get; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawString(url + (Ctlcontrols.Playing ? " (play " : " (stop ") + Ctlcontrols.currentPosition + " s)", Font, Brushes.Black, 4, 4);
        }

        /// <summary> The player's transport controls. </summary>
        public class Controls
        {
            readonly Control owner;
            double position;

            internal Controls(Control owner)
            {
                this.owner = owner;
            }

            internal bool Playing { get; private set; }

            public double currentPosition
            {
                get => position;
                set { position = value; owner.Invalidate(); }
            }

            public void play() { Playing = true; owner.Invalidate(); }
            public void stop() { Playing = false; owner.Invalidate(); }
        }
    }
}
