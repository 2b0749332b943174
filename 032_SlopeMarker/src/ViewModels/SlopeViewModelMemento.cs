/*
 * Plain snapshot of the view options that SlopeViewModel saves with CreateMemento and restores
 * with LoadMemento.
 */
namespace SlopeMarker.ViewModels
{
    internal class SlopeViewModelMemento 
    {
        public SideViewModel DrawFrom { get; set; }
        public SideViewModel HigherPolyline { get; set; }
        public bool DrawOnHeight0 { get; set; }
        public bool AutoFocus { get; set; }
        public bool HighlightSelected { get; set; }
        public bool CutFillDraw { get; set; }
    }
}
