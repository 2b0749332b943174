// Stand-in for WPF's System.Windows.Controls.Ribbon (run time under Mono only): the real assembly's
// version, so that references compiled against the reference assembly bind to this copy.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyFileVersion("4.0.0.0")]
