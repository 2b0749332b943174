/*
 * Read-only description of a point in a station. Besides name, side and position, it holds how the
 * point is derived from another point: a parameter type and value, requested and actual length and
 * value, an optional condition, a delta, slope sources, and flags for arcs and intersection
 * points.
 */
using Profiler.Construction;
using Format066Holder;
using Profiler.Drawing;
using Profiler.Enums;

namespace Profiler.Construction
{
    public interface IPointData : IActionData
    {
        string Name { get; }

        string Prefix { get; }

        DisplaySide Side { get; }

        string FromPoint { get; }

        double LenghtOfCondition { get; }

        double ValueOfCondition { get; }

        bool Drawed { get; }

        bool Label { get; }

        bool UseSlopeLenght { get; }

        bool UseCondition { get; }

        string ConditionName { get; }

        double Delta { get; }

        bool UseDeltaHorizontaly { get; }

        ID MyId { get; }

        PointParameterType ParameterType { get; }

        double ParameterValue { get; }

        double ParameterLenght { get; }

        double ActualLenght { get; }

        double ActualValue { get; }

        string[] SlopeFrom { get; }

        bool IsArc { get; }

        bool IsIntersectionPoint { get; }

        Point2D Position { get; }
    }
}
