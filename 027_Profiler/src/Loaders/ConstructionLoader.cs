/*
 * Loader type implementing IFileLoad; it declares no members of its own.
 */
using System.Xml.Schema;
using Profiler.Enums;
using Profiler.Actions;
using Profiler.Construction;

namespace Profiler.Loaders
{
    public class ConstructionLoader : IFileLoad
    {
    }
}
