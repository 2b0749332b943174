/*
 * Marks the not-found results of one slope section with debug circles. Initialize binds the
 * processor to its section and throws if called a second time, so each instance serves a single
 * section. AddResult skips found results. For each other result it draws a circle with a diameter
 * of 0.5 at the source point and adds its id to the section's debug entities.
 */
using System;
using System.Collections.Generic;

using SharedUtilities;
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.Services;

using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.PointProcessors
{
    internal class SlopeSectionIntersectionProcessor : IIntersectionProcessor, IDisposable
    {
        private readonly SectionEntities sectionEntites;
        private SlopeSection section { get; set; }
        private TransactionWrapper tw { get; }

        private readonly List<Entity> allDrawnEntities = new List<Entity>();

        public SlopeSectionIntersectionProcessor(TransactionWrapper tw, SectionEntities sectionEntites)
        {
            this.tw = tw;
            this.sectionEntites = sectionEntites;
        }

        public void Initialize(SlopeSection section)
        {
            // A second call throws, so a new processor is needed for each section.
            if (this.section != null)
            {
                throw new NotSupportedException("Section already set!");
            }
            this.section = section;
        }

        public void AddResult(Result result)
        {
            if (result.IsPointFound) //We only add not found, found is done when creating lines
                return;
            var ent = tw.CreateEntity<Circle>();
            ent.Center = result.SourcePoint.Point;
            ent.Diameter = 0.5;
            this.sectionEntites.DebugEntities.Add(ent.Id);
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
