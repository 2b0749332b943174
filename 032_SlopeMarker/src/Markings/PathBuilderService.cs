/*
 * Builds a Path that shares one transaction mediator, wrapping each input section in a
 * PathSectionWrapper in list order; an empty list gives a path with no sections.
 */
using System.Collections.Generic;

using SharedUtilities;

using SlopeMarker.Marking;
using SlopeMarker.Marking.Models.Builders;
using SlopeMarker.Marking.Models.PlSections.Core;
using SlopeMarker.Markings.Models;

using Autodesk.AutoCAD.Geometry;

namespace SlopeMarker.Markings
{
    internal class PathBuilderService
    {
        public static Path Create(List<PathSection> sections, TransactionMediator transactionMediator)
        {
            var path = new Path(transactionMediator);

            foreach (var section in sections)
            {
                path.Sections.Add(new PathSectionWrapper(section, transactionMediator));
            }

            return path;
        }
    }
}
