/*
 * Types of parameter a point can be defined by; IPointData exposes one as ParameterType.
 */
namespace Profiler.Enums
{
    public enum PointParameterType
    {
        ONE_N,
        N_ONE,
        DEGREE,
        PERCENT,
        SLOPE_POINTS,
        SLOPE_LINE
    }
}
