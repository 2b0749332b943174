/*
 * Marks results that found no point by drawing a circle with a diameter of 0.5 at each such
 * result's source point. Each circle's id is registered with sectionEntities as post-drawn, so its
 * lifetime follows that object. Apply simply runs AddResult over a whole batch in order. Found
 * results are skipped here.
 */
using System.Collections;
using System.Collections.Generic;

using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Services;

using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.PointProcessors
{
    internal class PostProcessorDrawNotFound : IPostProcessorService
    {
        private TransactionWrapper tw { get; }

        private readonly List<Entity> allDrawnEntities = new List<Entity>();

        public PostProcessorDrawNotFound(TransactionWrapper tw)
        {
            this.tw = tw;
        }

        public void Apply(PathSection section, IEnumerable<LinePointResult> results, SectionEntities sectionEntities)
        {
            foreach (var result in results)
            {
                AddResult(section, result, sectionEntities);
            }
        }

        public void AddResult(PathSection section, LinePointResult result, SectionEntities sectionEntities)
        {
            if (result.IsPointFound) //We only add not found, found is done when creating lines
                return;
            var ent = tw.CreateEntity<Circle>();
            ent.Center = result.SourcePoint.Point;
            // The diameter is in drawing units and is the same for every marker.
            ent.Diameter = 0.5;
            sectionEntities.AddPostDrawn(ent.Id);
        }

        public void Dispose()
        {
            foreach (var ent in allDrawnEntities)
            {
                ent.Erase();
            }
            this.allDrawnEntities.Clear();
        }
    }
}
