// Stand-in for WPF's PresentationFramework (run time under Mono only): the real assembly's version,
// so that references compiled against the reference assembly bind to this copy; and of the WPF
// application only the assembly its resources are read from.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]

namespace System.Windows
{
    public class Application
    {
        /// <summary>The assembly that holds the application's resources (set by the plug-in start).</summary>
        public static Assembly ResourceAssembly { get; set; }
    }
}
