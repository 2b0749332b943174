using System;

namespace SlopeMarker.Trace
{
    /// <summary> Marks a method whose calls are worth tracing; nothing reads it at run time. </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal class TraceAttribute : Attribute
    {
    }
}
