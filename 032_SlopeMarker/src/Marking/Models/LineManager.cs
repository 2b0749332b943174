/*
 * Collects wrapped lines in insertion order.
 */
using SlopeMarker.Marking.Services;

namespace SlopeMarker.Marking.Models;
public class LineManager
{
    public readonly List<LineWrapper> _lines = new();
    public IReadOnlyList<LineWrapper> Lines => _lines;

    /// <summary>
    /// Appends in the given order. Duplicates are kept.
    /// </summary>
    public void Add(params LineWrapper[] l)
    {
        _lines.AddRange(l);
    }
}
