/*
 * Implements the side manager by visiting each section in order and passing over odd-indexed ones;
 * AdjustSide is virtual so a subclass can replace it.
 */
using System.Collections.Generic;

using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Services;

namespace SlopeMarker.Markings
{
    internal class SectionAlternatingSide : ISectionPolylineSideManager
    {
        public virtual void AdjustSide(List<PathSection> sections)
        {
            for (int i = 0; i < sections.Count; i++)
            {
                var section = sections[i];

                if (i % 2 == 1)
                    continue;
            }
        }
    }
}
