namespace DTM.DTM.Views.ColorRangesModels
{
    /// <summary>
    /// The window ColorRangeController opens on a ColorRangesViewModel. Its XAML is missing from the
    /// tree: the window is empty.
    /// </summary>
    public class ColorRangesWindow : System.Windows.Window
    {
    }
}
