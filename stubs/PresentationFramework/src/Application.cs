// Stand-in for WPF's application (see AssemblyInfo.cs): only the assembly its resources are read from.
using System.Reflection;

namespace System.Windows
{
    public class Application
    {
        /// <summary>The assembly that holds the application's resources (set by the plug-in start).</summary>
        public static Assembly ResourceAssembly { get; set; }
    }
}
