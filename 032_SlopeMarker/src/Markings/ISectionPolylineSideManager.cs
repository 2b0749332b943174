/*
 * Declares an adjustment of sides applied over a list of path sections.
 */
using SlopeMarker.Markings.Models;
using System.Collections.Generic;

namespace SlopeMarker.Markings
{
    interface ISectionPolylineSideManager
    {
        void AdjustSide(List<PathSection> sections);
    }
}
