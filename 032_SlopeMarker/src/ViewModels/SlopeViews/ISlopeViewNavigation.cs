/*
 * Declares closing a slope view, or closing it and opening another.
 */
namespace SlopeMarker.ViewModels.SlopeViews
{
    interface ISlopeViewNavigation
    {
        void Close();
        void CloseAndOpen();
    }
}
