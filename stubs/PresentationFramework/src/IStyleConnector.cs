// Stand-in for WPF's System.Windows.Markup.IStyleConnector (PresentationFramework): the interface
// the compiled XAML of 026's editor window implements, so that the window's type, and the
// controller holding it, load.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
