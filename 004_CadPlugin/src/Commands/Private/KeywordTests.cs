/*
 * Debug helper that prompts for one of two keywords, with a default and free text allowed, and
 * writes the prompt status and result string to the debug output.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;

namespace CadPlugin.Commands.Private
{
    class KeywordTests
    {
        public static void TestKeyword()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            Editor ed = doc.Editor;

            PromptKeywordOptions opts = new PromptKeywordOptions("Message: ");

            opts.Keywords.Add("First 123");
            opts.Keywords.Add("Second");
            opts.Keywords.Default = "First 123";
            opts.AppendKeywordsToMessage = true;
            // Any typed text is returned instead of being rejected.
            opts.AllowArbitraryInput = true;

            PromptResult pr = ed.GetKeywords(opts);

            System.Diagnostics.Debug.WriteLine(pr.Status);
            System.Diagnostics.Debug.WriteLine(pr.StringResult);            
        }
    }
}
