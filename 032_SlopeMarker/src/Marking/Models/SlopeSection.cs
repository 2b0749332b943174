/*
 * A slope section pairs two polyline sections labelled Higher and Lower. The manager wraps each
 * section in an intersections calculator built with the same transaction and configuration, and
 * can hand the sections back.
 */
using SlopeMarker.Marking.Models.PlSections.Core;
using SlopeMarker.Marking.Services;

using Autodesk.AutoCAD.DatabaseServices;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SlopeMarker.Marking.Models;

internal class SlopeSection
{
    public IPlSection Higher { get; set; }
    public IPlSection Lower { get; set; }
    public bool InvertedSourcePolyline { get; set; }
}

internal class SlopeSectionsManager
{
    private readonly List<SlopeSectionIntersectionsCalculator> wrappers;

    public IReadOnlyList<SlopeSectionIntersectionsCalculator> Wrappers => wrappers;

    public SlopeSectionsManager(TransactionWrapper tw, MarkConfiguration config, IEnumerable<SlopeSection> sections)
    {
        // ToList builds every calculator once, here, in input order.
        wrappers = sections.Select(x => new SlopeSectionIntersectionsCalculator(x, config, tw, 0)).ToList();
    }

    public IEnumerable<SlopeSection> GetSections() => wrappers.Select(x => x.Section);
}
