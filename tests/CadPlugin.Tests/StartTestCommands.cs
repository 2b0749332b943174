using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using CadPlugin;
using Ninject;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CadPlugin.Tests
{
    /// <summary>
    /// The plug-in the host loads from this test assembly after CadPlugin: what the plug-in's start
    /// set up, as the code that uses it sees it.
    /// </summary>
    public class StartTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>The document DI hands out (DIModuleCad binds it to the active one).</summary>
        [CommandMethod("CPDI")]
        public static void Di()
        {
            Doc.Editor.WriteMessage("DI document is the active one: " + (DI.Kernel.Get<Document>() == Doc) + "\n");
        }

        /// <summary>The assembly WPF resources are read from (set by the start).</summary>
        [CommandMethod("CPRESOURCES")]
        public static void Resources()
        {
            Doc.Editor.WriteMessage("Resource assembly: " + System.Windows.Application.ResourceAssembly.GetName().Name + "\n");
        }
    }
}
