// Stand-ins for WPF controls (PresentationFramework): only the types, with none of WPF's controls,
// which 026's editor window (KSoptView), its ribbon (KSoptRibbon) and its network choice
// (SelectNetwork) hold in their fields, so that these windows' types load, and 026's
// KSoptController, which keeps them, with them; the windows do not open (WPF is not rebuilt).
namespace System.Windows.Controls
{
    public class UserControl
    {
    }

    public class DataGrid
    {
    }

    public class ComboBox
    {
    }

    public class ListBox
    {
    }

    public class ContextMenu
    {
    }
}
