/*
 * Adds a line of text to AutoCAD's own cursor tooltip while shown, by appending DisplayedText in
 * the editor's PointMonitor handler. The text is read at each event, so changing DisplayedText
 * while shown takes effect at the next cursor move. Dispose calls HideTooltip, so a using block
 * unhooks the handler.
 */
using System;
using Autodesk.AutoCAD.EditorInput;

namespace SewageCommands.CreatePipe.Selections
{
    class UserSelectionTooltip1 : IDisposable
    {
        #region Fields

        private Editor ed;
        private bool displayedTooltip = false;

        #endregion Fields

        #region Constructors

        public UserSelectionTooltip1(Editor e)
        {
            ed = e;
        }

        #endregion Constructors

        #region Methods

        public void ShowTooltip()
        {
            // The flag stops a second subscription, which would append the text twice.
            if (displayedTooltip)
                return;

            ed.PointMonitor += new PointMonitorEventHandler(Ed_PointMonitor);
            displayedTooltip = true;
        }

        public string DisplayedText = "test;";

        private void Ed_PointMonitor(object sender, PointMonitorEventArgs e)
        {
            e.AppendToolTipText(DisplayedText);
        }

        public void HideTooltip()
        {
            ed.PointMonitor -= Ed_PointMonitor;
            displayedTooltip = false;
        }

        #endregion Methods

        #region IDisposable Support

        public void Dispose()
        {
            HideTooltip();
        }

        #endregion IDisposable Support
    }
}
