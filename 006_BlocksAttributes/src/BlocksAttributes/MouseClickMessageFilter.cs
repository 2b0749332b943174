/*
 * Declares an empty MyCommands class and a Windows Forms message filter. Once the filter is
 * registered, it swallows key presses and mouse button messages and records an Escape press in
 * bCanceled for the running command to poll.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using BlocksAttributes.C123Blocks;
using Autodesk.AutoCAD.ApplicationServices;
namespace BlocksAttributes
{
    public class MyCommands
    {
        public MyCommands()
        {
            
        }
    }
    
   
    /// <summary>
    /// Custom message filter to discard mouse clicks and key presses and to detect Escape key when
    /// executing command. If Escape is detected then user cancels command (useful for
    /// ID badges renumber command)
    /// </summary>
	public class MouseClickMessageFilter : System.Windows.Forms.IMessageFilter
	{
        public const int WM_KEYDOWN = 0x0100;
		public const int WM_LBUTTONDOWN = 0x0201;
		public const int WM_LBUTTONUP = 0x0202;
		public const int WM_LBUTTONDBLCLK = 0x0203;
		public const int WM_RBUTTONDOWN = 0x0204;
		public const int WM_RBUTTONUP = 0x0205;
		public const int WM_RBUTTONDBLCLK = 0x0206;
		public const int WM_MBUTTONDOWN = 0x0207;
		public const int WM_MBUTTONUP = 0x0208;
		public const int WM_MBUTTONDBLCLK = 0x0209;

        /// <summary>
        /// Nothing in this class clears the flag, so it stays true after the first Escape until
        /// reset from outside or a new filter is used.
        /// </summary>
        public bool bCanceled = false;

		public bool PreFilterMessage(ref Message m)
		{
            switch (m.Msg)
            {
                case WM_KEYDOWN:
                    // Masking with Keys.KeyCode keeps only the virtual-key part of WParam before
                    // the comparison with Escape.
                    Keys keyPressed = (Keys)(int)m.WParam & Keys.KeyCode;
                    if (m.Msg == WM_KEYDOWN && keyPressed == Keys.Escape)
                    {
                        bCanceled = true;
                    }
                    // Returning true discards every key press, not only Escape.
                    return true;
                case WM_LBUTTONDOWN:
                case WM_LBUTTONUP:
                case WM_LBUTTONDBLCLK:
                case WM_RBUTTONDOWN:
                case WM_RBUTTONUP:
                case WM_RBUTTONDBLCLK:
                case WM_MBUTTONDOWN:
                case WM_MBUTTONUP:
                case WM_MBUTTONDBLCLK:
                    // Each discarded click also writes to the debug output.
                    Debug.WriteLine("down");
                    return true;
            }
            // All other messages are passed on for normal dispatch.
            return false;
		}
    }
}
