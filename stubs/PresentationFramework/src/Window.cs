// Stand-in for WPF's window (PresentationFramework): only the type, which 026's dialogs derive from
// (SelectNetwork), and ShowDialog, which the editor's controller calls on one, so that the
// controller's code compiles under Mono and runs up to the dialog; the dialogs themselves do not
// open (WPF is not rebuilt): their construction fails, as does ShowDialog.
namespace System.Windows
{
    public class Window
    {
        public bool? ShowDialog() => throw new NotSupportedException("WPF windows do not open under Mono.");
    }
}
