/*
 * Declares how the higher side is set on each wrapped section.
 */
using System.Collections.Generic;

namespace SlopeMarker.Markings.Models.Core
{
    interface IHeightSectionManager
    {
        void SetHigherSection(List<PathSectionWrapper> sections);
    }
}
