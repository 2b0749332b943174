/*
 * Declares a builder that turns two curves into a list of slope sections, with a type parameter
 * restricted to PlSection.
 */
using SlopeMarker.Marking.Models.PlSections.Core;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Models.Builders
{
    interface ISectionBuilder
    {
        List<SlopeSection> CreateSections<T>(TransactionWrapper tw, Curve pl1, Curve pl2)
            where T : PlSection;
    }
}
