/*
 * Read-only description of an arc in a station, giving its naming, side, starting point, numeric
 * parameters and drawing flags, along with its ID and length.
 */
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;

namespace Profiler.Construction
{
    public interface IArcData : IActionData
    {
        string Name { get; }

        string Prefix { get; }

        int NumberOfPoints { get; }

        DisplaySide Side { get; }

        string StartPoint { get; }

        double[] Parameters { get; }

        bool Drawed { get; }

        bool Label { get; }

        ID MyId { get; }

        double Lenght { get; }
    }
}
