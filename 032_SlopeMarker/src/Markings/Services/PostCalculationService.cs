using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Services.PostProcessors;
using System.Collections.Generic;
using System.Linq;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// Single shared chain of post-processors run after every section redraw. Processors stay
    /// registered until ClearChain.
    /// </summary>
    class PostCalculationService
    {
        public static PostCalculationService Current { get; } = new PostCalculationService();

        public List<IPostProcessorService> Chain { get; } = new List<IPostProcessorService>();

        /*
         * Some services may only process one section. Others, like message service, need to see all sections.
         * With Massage service it means that sometimes it'll print all messages from each section at once. For now skip results that are not in 'filter'.
         */
        public void Apply(PathSection section, IEnumerable<LinePointResult> results, SectionEntities sectionEntities, DrawFilter filter)
        {
            // Only points the filter lets through reach the processors, so diagnostic messages
            // match the drawn lines.
            var filteredResults =
                results.Where(x => filter.IsPointDrawn(section.Index, x.PointIndex)).ToList();
            
            foreach (var service in Chain)
            {
                service.Apply(section, filteredResults, sectionEntities);
            }
        }

        /// <summary>
        /// Cancel and clear for next Apply.
        /// </summary>
        public void ClearChain() => Chain.Clear();
    }
}
