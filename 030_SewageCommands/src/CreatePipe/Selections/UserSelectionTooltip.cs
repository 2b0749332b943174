/*
 * Shows a small WinForms drop-down, holding a panel with a text box, that follows the mouse while
 * the AutoCAD editor reports cursor movement. ShowTooltip builds the drop-down on first use and
 * subscribes to the editor's PointMonitor, and each event moves the drop-down to the cursor.
 * Whenever the drop-down becomes invisible, through HideTooltip or otherwise, the VisibleChanged
 * handler unsubscribes and clears IsDisplayed. After Dispose the object can no longer be shown.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using System.Windows.Forms;

namespace SewageCommands.CreatePipe.Selections
{  
    class UserSelectionTooltip : System.IDisposable
    {
        #region Fields

        private System.Windows.Forms.ToolStripControlHost host;
        private Autodesk.AutoCAD.EditorInput.Editor? ed;
        private System.Windows.Forms.ToolStripDropDown dropDown = new System.Windows.Forms.ToolStripDropDown()
        {
            AutoSize = false,
            BackColor = System.Drawing.Color.Gray,
            Padding = new System.Windows.Forms.Padding(1, 1, 1, 1)
        };

        #endregion Fields

        #region Fields

        public Boolean IsDisposed = false;

        public bool IsDisplayed = false;
        #endregion Fields
        #region Constructors

        public UserSelectionTooltip(Editor ed)
        {
            this.ed = ed;
            // Hiding the drop-down by any path unhooks the cursor handler here, so HideTooltip
            // only needs to set Visible.
            this.dropDown.VisibleChanged += (_, e) =>
            {
                if (!this.dropDown.Visible)
                {                 
                    ed.PointMonitor -= this.Ed_PointMonitor;
                    this.IsDisplayed = false;
                }
            };
        }

        #endregion Constructors

        #region Methods

        /// <exception cref="System.ObjectDisposedException">Object has already been disposed</exception>
        public void ShowTooltip()
        {
            if (this.IsDisposed) 
                throw new System.ObjectDisposedException("Custom tooltip is disposed.");

            // The guard keeps PointMonitor from being subscribed twice while shown.
            if (this.IsDisplayed) 
                return;

            // host is only created once; later calls just make the existing drop-down visible
            // again.
            if (this.host != null)
            {
                this.dropDown.Visible = true;
            }
            else
            {
                System.Windows.Forms.Panel hostControl = new System.Windows.Forms.Panel() { Width = 140, Height = 40 };
                System.Windows.Forms.TextBox tb = new System.Windows.Forms.TextBox();   
                hostControl.Controls.Add(tb);
                tb.Dock = System.Windows.Forms.DockStyle.Fill;
                tb.Text = "Test";

                host = new System.Windows.Forms.ToolStripControlHost(hostControl);

                host.AutoSize = false;
                host.BackColor = System.Drawing.Color.Blue;
                host.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);

                this.dropDown.Items.Add(host);
                // The first show uses a fixed screen point, (150, 150); the first PointMonitor
                // event then moves it to the cursor.
                this.dropDown.Show(new System.Drawing.Point(150, 150));
            }

            ed.PointMonitor += this.Ed_PointMonitor;
            this.IsDisplayed = true;                       
        }

        private void Ed_PointMonitor(object sender, Autodesk.AutoCAD.EditorInput.PointMonitorEventArgs e)
        {            
            // The current cursor position in screen pixels is used as the drop-down position.
            this.dropDown.Show(System.Windows.Forms.Cursor.Position);
        }

        public void HideTooltip()
        {
            if (this.IsDisplayed)
                this.dropDown.Visible = false;

            this.IsDisplayed = false;
        }

        /// <summary>
        /// Unsubscribes from the editor, releases the WinForms objects and marks the object
        /// disposed, so any later ShowTooltip call throws ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
            if (this.ed != null)
                this.ed.PointMonitor -= this.Ed_PointMonitor;
            this.dropDown.Items.Clear();
            this.dropDown?.Dispose();
            this.host?.Dispose();
            this.IsDisposed = true;
        }

        #endregion Methods
    }
}
