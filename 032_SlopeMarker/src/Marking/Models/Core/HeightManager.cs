/*
 * Decides which of a slope section's two polyline sections is the upper edge. HeightManager2d
 * relies on the two polyline ids it was built with. HeightManager3d compares the actual elevations
 * of the sections.
 */
using SlopeMarker.Marking.Models.PlSections.Core;

using Autodesk.AutoCAD.DatabaseServices;

namespace SlopeMarker.Marking.Models.Core;
internal class HeightManager2d : IHeightManager
{
    private readonly ObjectId higherId;
    private readonly ObjectId lowerId;

    public HeightManager2d(ObjectId higherId, ObjectId lowerId)
    {
        this.higherId = higherId;
        this.lowerId = lowerId;
    }

    public IPlSection GetHigher(SlopeSection section)
    {
        // Because && binds tighter than ||, this throws when either stored id matches neither
        // source of the section.
        if (section.Higher.SourceId != higherId &&
            section.Lower.SourceId != higherId ||
            section.Higher.SourceId != lowerId &&
            section.Lower.SourceId != lowerId)
        {
            throw new NotSupportedException("Give polylines do not match the section!");
        }

        if (section.Higher.SourceId == higherId) return section.Higher;

        if (section.Lower.SourceId == higherId) return section.Lower;

        return section.Lower;
    }
}

internal class HeightManager3d : IHeightManager
{
    public IPlSection GetHigher(SlopeSection section)
    {
        // The sections are compared at their midpoints only. On equal Z, Higher wins.
        var d1 = section.Higher.TotalDistance / 2;
        var d2 = section.Lower.TotalDistance / 2;

        var p1 = section.Higher.GetSlopePointAtDistance(d1);
        var p2 = section.Lower.GetSlopePointAtDistance(d2);

        if (p1.Z >= p2.Z) return section.Higher;

        return section.Lower;
    }
}
