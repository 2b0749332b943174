/*
 * Shows a borderless, always-on-top WinForms window that follows the cursor at an offset and lets
 * mouse input pass through. GetTooltip wraps either a caller's form or the private DefaultForm,
 * whose label text is driven by DisplayedText and whose size follows the label. The position
 * changes through Move or through CursorMoved events of the assigned MovementSource. Dispose
 * unhooks that source and disposes the form.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Geometry;

namespace CadPlugin.Common
{
    public class Tooltip : IDisposable
    {
        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongA", SetLastError = true)]
        private static extern int SetWindowLong(IntPtr hwnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetLayeredWindowAttributes")]
        private static extern bool SetLayeredWindowAttributes(IntPtr hwnd, uint crKey, byte bAlpha, uint dwFlags);

        /// <summary>
        /// These are Win32 values: GWL_EXSTYLE selects the extended window style, WS_EX_LAYERED
        /// makes the window layered, and WS_EX_TRANSPARENT lets mouse clicks fall through to the
        /// windows below.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_LAYERED = 0x00080000;
        private const int LWA_ALPHA = 0x00000002;
        private const int WS_EX_TRANSPARENT = 0x00000020;

        private string _DisplayedText = "";
        private ICursorScreenMovement _MovementSource;
        /// <summary>
        /// Used both as the background and as TransparencyKey, so any area painted in this color is
        /// see-through.
        /// </summary>
        private Color transparentColor = SystemColors.Control;
        public string DisplayedText {
            get => _DisplayedText;
            set {
                _DisplayedText = value;
                // Only the default form displays the text; with a custom form the value is only
                // stored.
                if (Form is DefaultForm t) t.DisplayedMessage = value;
            }
        }
        public bool IsTransparent {
            get => Form.AllowTransparency;
            set => Form.AllowTransparency = value;
        }
        public ICursorScreenMovement MovementSource {
            // Assigning a new source first unhooks the previous one, so the tooltip follows one
            // source at a time.
            set {
                if (_MovementSource != null) _MovementSource.CursorMoved -= _MovementSource_CursorMovedEventHandler;
                _MovementSource = value;
                _MovementSource.CursorMoved += _MovementSource_CursorMovedEventHandler;
            }
        }
        public Form Form { get; private set; }

        public static Tooltip GetTooltip(Form custom = null) {
            Form f = custom ?? new DefaultForm();
            return new Tooltip(f);
        }

        public int OffsetX { get; set; } = 10;
        public int OffsetY { get; set; } = 10;



        private Tooltip(Form f) {
            Form = f;
            f.FormBorderStyle = FormBorderStyle.None;
            // These sizes stay for custom forms, while DefaultForm resizes to its label whenever
            // the label's size changes.
            f.Width = 120;
            f.Height = 80;

            f.BackColor = transparentColor;
            f.ControlBox = true;
            f.TopMost = true;
            f.ShowInTaskbar = false;
            f.ShowIcon = false;

            f.TransparencyKey = transparentColor;

            if (!(f is DefaultForm)) SetControlsTransparent(f);
            // Adds the layered and click-through extended styles to the form's existing ones
            // before the form is shown.
            SetWindowLong(f.Handle, GWL_EXSTYLE, GetWindowLong(f.Handle, GWL_EXSTYLE) | WS_EX_LAYERED | WS_EX_TRANSPARENT);

            f.Show();
        }
        public void SetVisible(bool visible) {
            Form.Visible = visible;
        }
        private void SetControlsTransparent(Control start) {
            start.BackColor = transparentColor;
            foreach (Control c in start.Controls) SetControlsTransparent(c);
        }

        /// <summary>
        /// Adds the offsets to the given position; for example, (100,200) with the default offsets
        /// puts the window's corner at (110,210).
        /// </summary>
        public void Move(int x, int y) {
            Form.Location = new Point(x + OffsetX, y + OffsetY);
        }
        public void Move(Point p) => Move(p.X, p.Y);

        /// <summary>
        /// Cursor coordinates are truncated to whole pixels.
        /// </summary>
        private void _MovementSource_CursorMovedEventHandler(Point3d obj) {
            Move(new Point((int)obj.X, (int)obj.Y));
        }

        public void Dispose(){
            if (_MovementSource != null) {
                _MovementSource.CursorMoved -= _MovementSource_CursorMovedEventHandler;
                _MovementSource = null;
            }
            // A null or already disposed form is skipped.
            if (!Form?.IsDisposed ?? false) {
                Form.Dispose();
                Form = null;
            }

        }


        /// <summary>
        /// Holds a single auto-sizing label at the top-left corner, and whenever the label's size
        /// changes the form takes the same width and height.
        /// </summary>
        private class DefaultForm : Form
        {
            Action<string> setMessage;
            public string DisplayedMessage {
                set {
                    setMessage(value);
                }
            }
            private int margin = 4;
            public DefaultForm(){
                Width = 220;
                Height = 180;

                Label l = new Label();
                l.BorderStyle = BorderStyle.FixedSingle;
                l.Location = new Point();
                l.Padding = new Padding(4);
                l.AutoSize = true;

                setMessage = m => l.Text = m;
                Controls.Add(l);

                l.SizeChanged += L_SizeChanged;
            }

            private void L_SizeChanged(object sender, System.EventArgs e) {
                Label l = (Label)sender;
                Width = l.Width;
                Height = l.Height;
            }
        }

    }
}
