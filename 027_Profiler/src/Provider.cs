using System.Windows.Forms;
using Profiler.Select;
using System.Resources;
using Profiler.Construction;
using System.Windows.Threading;

namespace Profiler
{
    /// <summary>
    /// Chooses whether level lines or the construction is shown.
    /// </summary>
    public enum DisplayedOptions
    {
        LEVELLINES,
        CONSTRUCTION
    }

    public enum ProgramType
    {
        AUTOCAD,
        BRICSCAD
    }
}
