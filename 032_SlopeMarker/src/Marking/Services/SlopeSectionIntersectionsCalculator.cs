/*
 * Walks the source side of one slope section at fixed config.Step distances and asks for an
 * intersection result at each point. It numbers the results with a running index and feeds each
 * one first to the adjustment processor, then to the intersection processor. After the walk it
 * checks whether the source curve is the higher one and draws the short lines for all results.
 * NextPointIndex ends one past the last index used, so a caller can continue numbering in the next
 * section.
 */
using SlopeMarker.Marking.Models;
using SlopeMarker.Marking.PointProcessors;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using SlopeMarker.Marking.Models.Core;
using SlopeMarker.Marking.Models.PlSections.Core;

namespace SlopeMarker.Marking.Services
{
    internal class SlopeSectionIntersectionsCalculator
    {
        private IIntersectionProcessor processor;


        public int NextPointIndex { get; set; }
        public SlopeSection Section { get; }
        public MarkConfiguration config { get; }
        private TransactionWrapper tw { get; }
        public SectionEntities SectionEntities { get; } = new SectionEntities();


        public SlopeSectionIntersectionsCalculator(SlopeSection section, MarkConfiguration config, TransactionWrapper tw, int startingPointIndex = 0)
        {
            Section = section;
            this.config = config;
            this.tw = tw;
            NextPointIndex = startingPointIndex;
        }

        public void CreateMarks(Func<IPlSection, IPlSection, ILineAdjustProcessor> createAdjustProcessor, Func<IIntersectionProcessor> createProcessor,  LineDrawerService lineDrawer,
            IHeightManager heightManager, ISideManager sideManager)
        {
            // Keeps only one intersection processor per instance. A repeated call disposes the
            // previous one first.
            processor?.Dispose();
            processor = createProcessor();
            processor.Initialize(Section);

            var step = config.Step;
            var pl1 = (IPlSection)Section.Higher;
            var pl2 = (IPlSection)Section.Lower;
            // The higher curve is the source by default. The inverted flag makes the lower curve
            // the source instead.
            if (Section.InvertedSourcePolyline)
            {
                (pl1, pl2) = (pl2, pl1);
            }

            var results = new List<Result>();
            // The calculator and the adjustment processor are disposed as soon as the walk ends,
            // before any lines are drawn.
            using (var calculator = new IntersectionCalculator(tw, pl1, pl2, sideManager))
            using (var processorAdjust = createAdjustProcessor(pl1, pl2))
            {
                // Distances run from 0 up to, but not including, TotalDistance. For example,
                // length 10 and step 3 give points at 0, 3, 6 and 9. The step must be positive, or
                // the loop never ends.
                for (double currentDistance = 0; currentDistance < pl1.TotalDistance; currentDistance += step)
                {
                    var sourcePoint = pl1.GetSlopePointAtDistance(currentDistance);

                    var circle = tw.CreateEntity<DBPoint>();
                    circle.Position = sourcePoint;

                    var result = calculator.GetIntersection(currentDistance);
                    // Post-increment: the result gets the current index, and the counter moves on
                    // for the next point.
                    result.PointIndex = NextPointIndex++;

                    processorAdjust.AddPoint(result);
                    processor.AddResult(result);

                    results.Add(result);
                }
            }

            // The check compares SourceId rather than assuming pl1 is Higher, because pl1 may have
            // been swapped to the lower curve.
            var pl1Higher = heightManager
                .GetHigher(Section)
                .SourceId == pl1.SourceId;

            lineDrawer.DrawShortLines(results, pl1Higher);
        }
    }
}
