// Stand-in for WPF's message box (see AssemblyInfo.cs): shown as a WinForms message box.
namespace System.Windows
{
    /// <summary>The buttons of a message box (the values of WPF's).</summary>
    public enum MessageBoxButton
    {
        OK = 0
    }

    /// <summary>The icon of a message box (the values of WPF's).</summary>
    public enum MessageBoxImage
    {
        Error = 16
    }

    /// <summary>The button a message box was closed with (the values of WPF's).</summary>
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            System.Windows.Forms.MessageBox.Show(messageBoxText, caption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return MessageBoxResult.OK;
        }
    }
}
