// Stand-in for WPF's file-open dialog (Microsoft.Win32.OpenFileDialog, PresentationFramework),
// written from how 004's 123KSIsybau calls it: the filter, the file-must-exist check and the chosen
// file name are handed on to the WinForms file-open dialog (which the host answers from its script).
namespace Microsoft.Win32
{
    public abstract class CommonDialog
    {
        /// <summary>True when a file was chosen, false when the dialog was cancelled.</summary>
        public bool? ShowDialog() => RunDialog();

        protected abstract bool RunDialog();
    }

    public abstract class FileDialog : CommonDialog
    {
        public string Filter { get; set; } = string.Empty;

        public bool CheckFileExists { get; set; }

        public string FileName { get; set; } = string.Empty;
    }

    public sealed class OpenFileDialog : FileDialog
    {
        public OpenFileDialog()
        {
            CheckFileExists = true;
        }

        protected override bool RunDialog()
        {
            using (var dialog = new System.Windows.Forms.OpenFileDialog { Filter = Filter, CheckFileExists = CheckFileExists, FileName = FileName })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;
                FileName = dialog.FileName;
                return true;
            }
        }
    }
}
