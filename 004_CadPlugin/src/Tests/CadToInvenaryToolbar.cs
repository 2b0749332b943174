/*
 * Writes a fixed message to the active drawing's command line, as a minimal check that plugin code
 * runs.
 */
namespace CadPlugin.Tests
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Runtime;

    class CadToInvenaryToolbar
    {
        public static void Start()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("123");
        }
    }
}
