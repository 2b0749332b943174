/*
 * Declares post-processing of a section's calculated line results together with its drawn
 * entities.
 */
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using System.Collections.Generic;

namespace SlopeMarker.Markings.Services
{
    interface IPostProcessorService
    {
        void Apply(PathSection section, IEnumerable<LinePointResult> results, SectionEntities sectionEntities);
    }
}
