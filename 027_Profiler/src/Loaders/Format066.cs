using Profiler.Actions;
using Profiler.Messages;
using Profiler.Enums;

namespace Profiler.Loaders
{
    /// <summary>
    /// Transforms input file into readable text for the application.
    /// </summary>
    public class Format066 : IFileLoad
    {
    }
}
