/*
 * Walks the chosen side's source section at fixed step intervals from distance zero. At each
 * distance it asks an IntersectionCalculator for the intersection and numbers the result through
 * LastPointIndex, which keeps counting across calls.
 */
using SlopeMarker.Markings.Calculations;
using SlopeMarker.Markings.Extensions;
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Calculations;
using SlopeMarker.Markings.Models.Core;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Markings.Services
{
    /// <summary>
    /// This Service calculates the intersection points
    /// </summary>
    class IntersectionsCalculationService
    {
        public int StartPointIndex { get; set; }
        public int LastPointIndex { get; set; }
        /// <summary>
        /// Counts the indices handed out since StartPointIndex; for example, a start of 10 and a
        /// last of 25 gives 15.
        /// </summary>
        public int TotalPoints => LastPointIndex - StartPointIndex;

        public List<LinePointResult> CalculateFor(TransactionWrapper tw,
                                double step, PathSection section, PathSectionSide fromSide,
                                SectionEntities sectionEntities, bool diagnosticsOn = false)
        {
            var ps = section.GetSourcePlSection(fromSide);

            var results = new List<LinePointResult>();

            using var calculator = new Calculations.IntersectionCalculator(tw, section, fromSide);


            {
                // Distance 0 is always sampled, but TotalDistance itself is not; a total of 10
                // with a step of 3 samples 0, 3, 6 and 9. The step must be positive for the loop
                // to end.
                for (double d = 0; d < ps.TotalDistance; d += step)
                {
                    var sourcePoint = ps.GetSlopePointAtDistance(d);

                    if (diagnosticsOn)
                    {
                        var diagInputPoint = tw.CreateEntity<DBPoint>();
                        diagInputPoint.Position = sourcePoint;
                        sectionEntities.AddDiagnostic(diagInputPoint);
                    }

                    var calc = calculator.GetIntersection(d);
                    // Post-increment gives this result the current value, then advances the
                    // counter by one.
                    calc.PointIndex = LastPointIndex++;
                    results.Add(calc);
                }                

                return results;
            }
        }
    }
}
