// Stand-ins for WPF's ribbon window and the ribbon's menu items (see AssemblyInfo.cs): only the
// types, which 026's editor window derives from and its ribbon holds in its fields, so that the
// controller holding that window loads; they have none of WPF's window or controls.
namespace System.Windows.Controls.Ribbon
{
    public class RibbonWindow
    {
    }

    public class RibbonApplicationMenuItem
    {
    }

    public class RibbonMenuButton
    {
    }

    public class RibbonMenuItem
    {
    }
}
