/*
 * Read-only description of a line between two named points, with its side, length, slope, drawing
 * flags and ID.
 */
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;

namespace Profiler.Construction
{
    public interface ILineData : IActionData
    {
        string Name { get; }

        DisplaySide Side { get; }

        string StartPoint { get; }

        string EndPoint { get; }

        double Lenght { get; }

        Angle LineSlope { get; }

        bool Drawed { get; }

        bool Label { get; }

        ID MyId { get; }
    }
}
