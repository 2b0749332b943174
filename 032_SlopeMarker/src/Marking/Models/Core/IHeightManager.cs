/*
 * Declares how to pick which of a slope section's two polyline sections is the higher one.
 */
using SlopeMarker.Marking.Models.PlSections.Core;

namespace SlopeMarker.Marking.Models.Core
{
    interface IHeightManager
    {
        IPlSection GetHigher(SlopeSection section);
    }
}
