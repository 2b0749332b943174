/*
 * Provides the static entry points for the KSopt sewage-network commands in BricsCAD. Import reads
 * an Isybau XML file into a SewageNetwork, gives it an id and a name, stores it through
 * DwgDataManager and opens it in KSoptController for editing. Path creation builds a network
 * through NetworkController with a path creator resolved from the global Ninject kernel.
 * DrawNetwork then saves it and shows it in the layout the user picks. Export writes the first
 * stored network back to Isybau XML, and the remaining methods hand the document to a fresh
 * KSoptController.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using CadPlugin.BrameFen;
using CadPlugin.BrameFen.Calculations;
using CadPlugin.BrameFen.CADModels;
using CadPlugin.BrameFen.CADModels.Layouts;
using CadPlugin.BrameFen.CADModels.MainPathCreator;
using CadPlugin.BrameFen.CADModels.NamedObjectsDictionary;
using CadPlugin.BrameFen.CADModels.Views.MainWindow.KSoptModels;
using CadPlugin.BrameFen.Controllers;
using CadPlugin.BrameFen.Isybau;
using CadPlugin.BrameFen.Networks;
using MyLog;
using Isybau2015;
using Ninject;
using Ninject.Parameters;
using SharedUtilities;
using System.Linq;
using System.Windows.Forms;
using MyExceptions;
using CadPlugin.BrameFen.CADModels.Views.MainWindow.NetworkEvaluation;

namespace CadPlugin.Commands
{
    class KsoptCommands
    {
        /// <summary>
        /// This is read again on every access, so it always refers to the document active at that
        /// moment. Methods that take a Document parameter use that parameter instead.
        /// </summary>
        private static Document doc => Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

        public static void CommandKSOPT_LoadIsybau()
        {
            var openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "XML files (*.xml)|*.xml";
            openFileDialog.CheckFileExists = true;

            // This is the WPF dialog, whose ShowDialog returns a nullable bool; cancelling or
            // closing it yields false or null and skips the import.
            if (openFileDialog.ShowDialog() == true)
            {
                SewageNetwork networkToSave = new IsybauImport().LoadNetworkFromFile(openFileDialog.FileName);

                var dataMgr = new DwgDataManager(doc);
                // The id has to be assigned before the default name is built, because the name
                // uses it: a network with Id 3 and no name becomes "Network 3".
                dataMgr.AssignNetworkId(networkToSave);
                networkToSave.Name = string.IsNullOrEmpty(networkToSave.Name) ? string.Format("Network {0}", networkToSave.Id) : networkToSave.Name;

                //set network name
                PromptStringOptions pso = new PromptStringOptions("Type network name:");
                pso.DefaultValue = networkToSave.Name;
                pso.AllowSpaces = true;

                PromptResult pr;
                pr = doc.Editor.GetString(pso);
                // On cancel the name stays as it was: either the imported name or the generated
                // default.
                if (pr.Status == PromptStatus.OK)
                {
                    networkToSave.Name = pr.StringResult;
                }

                // The network is saved before the controller is created, because EditSelected
                // receives only its id.
                dataMgr.SaveNetwork(networkToSave);

                var ksoptController = new KSoptController();
                ksoptController.EditSelected(doc, networkToSave.Id);
            }
        }

        public static void CommandKSOPT_CreatePath()
        {
            var dataMgr = new DwgDataManager(doc);
            var pathCalc = new PathCalculation();
            var networkController = new NetworkController(dataMgr, pathCalc);
            // The argument name "doc" has to match the constructor parameter name of whatever
            // implementation is bound to ICreateMainPath.
            var pathCreatorFactory = GlobalDependencyInjection.GlobalDI.Get<ICreateMainPath>(new ConstructorArgument("doc", doc));
            var network = networkController.CreateNewNetwork(pathCreatorFactory);

            // A null network means nothing was created, so nothing is saved or drawn.
            if (network == null)
                return;

            DrawNetwork(doc, network, dataMgr);
        }

        /// <summary>
        /// Save network and draw it in the selected layout.
        /// </summary>
        private static void DrawNetwork(Document doc, SewageNetwork network, DwgDataManager dataMgr)
        {
            // Ask for layout type
            var pso = new PromptKeywordOptions("Select layout:");
            pso.Keywords.Add("2d");
            pso.Keywords.Add("3d");
            pso.Keywords.Add("v3d");
            // The default is the keyword at index 1, which is "3d".
            pso.Keywords.Default = pso.Keywords[1].LocalName;
            pso.AllowArbitraryInput = false;
            var pr = doc.Editor.GetKeywords(pso);

            if (pr.Status != PromptStatus.OK)
                return;

            var layout = LayoutModes.layout3d;
            // The layout starts as 3d, and only "2d" or "v3d" (in any letter case) replaces it.
            if (pr.StringResult.ToLower() == "2d") layout = LayoutModes.layout2d;
            if (pr.StringResult.ToLower() == "v3d") layout = LayoutModes.layoutV3d;


            // The network is stored before SetNetworkVisible is called.
            dataMgr.SaveNetwork(network);

            dataMgr.SetNetworkVisible(network, new DrawingSettings { LayoutDraw = layout });

            doc.Editor.ZoomExtents();
        }

        public static void CommandKSOPT_SaveIsybau()
        {
            var dataMgr = new DwgDataManager(doc);
            if (!dataMgr.NetworksInfo.Any())
            {
                doc.Editor.WriteMessage("No networks exists!");
                return;
            }

            // Only the first entry in NetworksInfo is exported, even when the drawing holds
            // several networks. It is loaded first and then fetched by the same id.
            dataMgr.LoadNetwork(dataMgr.NetworksInfo.First().Id);
            var network = dataMgr.GetNetwork(dataMgr.NetworksInfo.First().Id);

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "XML files (*.xml)|*.xml";
            saveFileDialog.OverwritePrompt = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var exporter = new IsybauExport();
                    Identifikation identification = exporter.FromNetwork(network);
                    IsybauSave.SaveToXMLFile(saveFileDialog.FileName, identification, true, true);
                }
                catch (IsybauException exd)
                {
                    // Only IsybauException is caught and shown in a message box; any other
                    // exception from the export or the file write propagates to the caller.
                    MessageBox.Show("Unable to export!" + exd.ToStringData());
                }
            }
        }

        /// <summary>
        /// This and the following starters each build a new KSoptController per call and hand it
        /// the document, so no controller state survives between commands.
        /// </summary>
        public static void StartKSoptNew(Document doc)
        {
            var ksoptController = new KSoptController();
            ksoptController.CreateNew(doc);
        }

        public static void StartKSoptNewFromBlocks(Document doc)
        {
            var ksoptController = new KSoptController();
            ksoptController.CreateNewFromBlocks(doc);
        }

        public static void StartKSoptEdit(Document doc)
        {
            var ksoptController = new KSoptController();
            ksoptController.EditExisting(doc);
        }

        /// <summary>
        /// Unlike the starters above, this one uses the active document from the doc property.
        /// </summary>
        public static void RefreshAllLS()
        {
            var ksoptController = new KSoptController();
            ksoptController.RefreshAllLS(doc);
        }
    }
}
