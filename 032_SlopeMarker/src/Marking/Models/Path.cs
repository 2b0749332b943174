/*
 * A path is an ordered list of section pairs, each holding a left and a right slope section.
 */
using Autodesk.AutoCAD.DatabaseServices;

using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace SlopeMarker.Marking.Models;

internal class Path
{
    public List<SectionPair> Sections { get; } = new();
}

internal class SectionPair
{
    public SlopeSection LeftSide { get; set; }
    public SlopeSection RightSide { get; set; }
}
