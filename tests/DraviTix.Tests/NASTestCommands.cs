using System.Collections.Generic;
using System.IO;
using System.Linq;
using _draviTix.Models.IO;
using _draviTix.Models.NAS.Models;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.ViewModel;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using DrawingData = _draviTix.Models.DrawingData;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DraviTix.Tests
{
    /// <summary>
    /// The plug-in the host loads from this test assembly: what 003's LoadParcels does after its
    /// file dialog, with its two WPF windows (which do not run under Mono) followed through their
    /// models: the type selection through LoadSelectionViewModel (answered by a keyword), the
    /// error window's text written to the command line.
    /// </summary>
    public class NASTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary> NAS file name, then "Alle" (all or none), "Vordefiniert" or "Nicht" (the window's three buttons), or Enter (as declared). </summary>
        [CommandMethod("NTPARCELS")]
        public static async void LoadParcels()
        {
            var file = Doc.Editor.GetString("NAS file: ");
            if (file.Status != PromptStatus.OK)
                return;
            bool currentDefinitionOverride = DrawingData.NASDefinitionManager.Instance.OverrideDrawAll;
            LoadedNAS data;
            using (var fileStream = File.OpenRead(file.StringResult))
            {
                var declaration = XMLDeclarationLoader.LoadDeclaration(fileStream);
                DrawingData.NASDefinitionManager.Instance.SetOverrideDrawAll(declaration != null);

                var model = new LoadSelectionViewModel(declaration);
                var options = new PromptKeywordOptions("Types [Alle/Vordefiniert/Nicht]: ") { AllowNone = true };
                options.Keywords.Add("Alle");
                options.Keywords.Add("Vordefiniert");
                options.Keywords.Add("Nicht");
                var choice = Doc.Editor.GetKeywords(options);
                if (choice.StringResult == "Alle")
                    model.ToggleLoadAll();
                else if (choice.StringResult == "Vordefiniert")
                    model.LoadPredefined();
                else if (choice.StringResult == "Nicht")
                    model.LoadNotPredefined();

                fileStream.Seek(0, SeekOrigin.Begin);
                data = await XMLLoader.LoadNASData(fileStream);
            }

            List<ErrorNode> errors = data.Nodes.OfType<ErrorNode>().ToList();
            if (errors.Any())
                Doc.Editor.WriteMessage("Errors:\n" + string.Join("\r\n", errors.Select(x => x.ErrorMessage)) + "\n");

            var mgr = new DrawingData.DrawService();
            mgr.LoadFrom(data, DrawingData.NASDefinitionManager.Instance.Order);
            mgr.DrawData(Application.DocumentManager.MdiActiveDocument);
            Doc.Editor.ZoomExtents();
            DrawingData.NASDefinitionManager.Instance.SetOverrideDrawAll(currentDefinitionOverride);
        }
    }
}
