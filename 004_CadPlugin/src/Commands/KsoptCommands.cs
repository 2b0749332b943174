/*
 * Static command entry points for sewage networks stored in the drawing. They cover importing an
 * Isybau XML file as a new network, creating a network through a main-path tool and drawing it in
 * a chosen layout, and exporting the first stored network back to Isybau XML. Other entries open
 * the KSopt editor, and one re-reads every longitudinal section from the 123 COM wrapper and
 * refreshes each network those sections reference. Most commands build their own DwgDataManager
 * for the active document, and loading by id is always done before getting a network.
 */
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using CadPlugin.RenlaTro.Isybau;
using CadPlugin.RenlaTro.Networks;
using BrameFen.CADModels;
using BrameFen.CADModels.NamedObjectsDictionary;
using Autodesk.AutoCAD.EditorInput;
using BrameFen.Controllers;
using CadPlugin.RenlaTro.Calculations;
using BrameFen.CADModels.MainPathCreator;
using BrameFen.CADModels.Layouts;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Windows.Forms;
using System.Linq;
using MyLog;
using Ninject;
using Isybau2015;
using System.Collections.Generic;
using BrameFen.CADModels.LSection;
using C123InteropWrapper;
using Autodesk.AutoCAD.DatabaseServices;

namespace CadPlugin.Commands
{
    class KsoptCommands
    {
        /// <summary>
        /// Evaluated on every access, so each command works on whichever document is active at the
        /// time.
        /// </summary>
        static Autodesk.AutoCAD.ApplicationServices.Document doc
        {
            get => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
        }          
        public static void CommandKSOPT_LoadIsybau()
        {
            var openDlg = new Microsoft.Win32.OpenFileDialog();
            openDlg.Filter = "XML files (*.xml)|*.xml";
            openDlg.CheckFileExists = true;

            // ShowDialog returns a nullable bool, so only an explicit true proceeds, and
            // cancelling does nothing.
            if (openDlg.ShowDialog() == true)
            {
                var newNetwork = new IsybauImport().LoadNetworkFromFile(openDlg.FileName); 

                var dataMgr = new DwgDataManager(doc);
                // The id has to be assigned before naming, because the default name is built from
                // it. It continues the drawing's last network id, which is stored again at once
                // (EditSelected below reads it back), so a second import does not reuse it.
                new NetworkIdManagerNod(doc).LoadLastNetworkId();
                dataMgr.AssignNetworkId(newNetwork);
                new NetworkIdManagerNod(doc).SaveLastNetworkId();

                //Name network
                newNetwork.Name = "Network " + newNetwork.Id;

                var opts = new PromptStringOptions("Type network name:");
                opts.DefaultValue = newNetwork.Name;
                opts.AllowSpaces = true;
                // Any status other than OK keeps the default "Network <id>" name.
                var res = doc.Editor.GetString(opts);
                if (res.Status == PromptStatus.OK)
                {
                    newNetwork.Name = res.StringResult;
                }

                // The network is stored before the controller opens it by its id.
                dataMgr.SaveNetwork(newNetwork);

                //Launch ksopt
                var controller = new KSoptController();
                controller.EditSelected(doc, newNetwork.Id);
            }            
        }
        public static void CommandKSOPT_CreatePath()
        {
            var dataMgr = new DwgDataManager(doc);
            var calc = new PathCalculation();

            var controller = new NetworkController(dataMgr, calc);

            // The main-path tool is resolved from the container with the document passed as the
            // constructor argument named "doc". A null result means creation was abandoned.
            var network = controller.CreateNewNetwork(
                DI.Get<ICreateMainPath>(new Ninject.Parameters.ConstructorArgument("doc", doc)));

            if (network == null) return;

            DrawNetwork(doc, network, dataMgr);
        }
        private static void DrawNetwork(Document doc, SewageNetwork network, DwgDataManager dataMgr)
        {
            PromptKeywordOptions opts = new PromptKeywordOptions("Select layout:");
            opts.Keywords.Add("2d");
            opts.Keywords.Add("3d");
            opts.Keywords.Add("v3d");
            // Keywords[1] makes "3d" the default layout.
            opts.Keywords.Default = opts.Keywords[1].LocalName;
            opts.AllowArbitraryInput = false;

            PromptResult presult = doc.Editor.GetKeywords(opts);
            if (presult.Status != PromptStatus.OK) return;

            LayoutModes layout = LayoutModes.Layout3d;
            // The comparison ignores case; anything other than "2d" or "v3d" keeps Layout3d.
            if (presult.StringResult.ToLower() == "2d") layout = LayoutModes.Layout2d;
            if (presult.StringResult.ToLower() == "v3d") layout = LayoutModes.Layout3dVisual;

            // Saving comes before SetNetworkVisible, which draws the network with the chosen
            // layout mode.
            dataMgr.SaveNetwork(network);
            dataMgr.SetNetworkVisible(network, new DrawingSettings() { LayoutDraw = layout });

            doc.Editor.ZoomExtents();
        }
        public static void CommandKSOPT_SaveIsybau()
        {
            var dataMgr = new DwgDataManager(doc);

            if (dataMgr.NetworksInfo.Any() == false)
            {
                doc.Editor.WriteMessage("No networks exists!");
                return;
            }

            // Only the first stored network is exported, even when the drawing holds several.
            dataMgr.LoadNetwork(dataMgr.NetworksInfo.First().Id);
            var network = dataMgr.GetNetwork(dataMgr.NetworksInfo.First().Id);

            SaveFileDialog saveDlg = new SaveFileDialog();
            saveDlg.Filter = "XML files (*.xml)|*.xml";
            saveDlg.OverwritePrompt = true;

            if (saveDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    var isyExport = new IsybauExport().FromNetwork(network);
                    IsybauSave.SaveToXMLFile(saveDlg.FileName, isyExport, addMCrLF: true, indentXml: true);
                    return;
                }
                catch (MyExceptions.IsybauException e)
                {
                    MessageBox.Show("Unable to export!" + e.ToStringData());
                    return;
                }
            }
        }       
        /// <summary>
        /// Each command entry creates a fresh KSoptController, so no controller state is kept
        /// between calls.
        /// </summary>
        public static void StartKSoptNew(Document doc)
        {
            var ksoptController = new KSoptController();
            ksoptController.CreateNew(doc);
        }
        // 008's copy of this class adds the new network from existing blocks (joined here).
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
        /// Collects (section index, network id, user data) for every longitudinal section, restores
        /// the originally selected section, and then refreshes each referenced network once.
        /// </summary>
        public static void RefreshAllLS ()
        {
            var lsInfo = new List<(int lsIndex, int netId, string userdata)>();
            lsInfo.Clear();

            using var wrapper = new COM123CADWrapper();
            // Paired with EndUpdate at the end of the method, after all networks are refreshed.
            wrapper.Sect.BeginUpdate();

            // The loop below changes the active section, so the selected one is remembered here
            // and restored later.
            var origIndex_selected = wrapper.Sect.IsLSSelected() != 0;
            var origIndex = -1;

            if(origIndex_selected)
                origIndex = wrapper.Sect.index;

            // GetLSects is only called when DoesLSectExist reports a positive count; otherwise
            // nothing is iterated.
            IEnumerable<int> allLSIndexes =
                wrapper.Dwg.DoesLSectExist() > 0 ? wrapper.Dwg.GetLSects() : Enumerable.Empty<int>();            

            foreach (int lsIndex in allLSIndexes)
            {
                // Activating a section updates Sect.index, which is read back and used to fetch
                // that section's network data.
                wrapper.Sect.SetActiveLSect((short)lsIndex);
                int netId = -1;
                string userdata = "";
                var currentIndex = wrapper.Sect.index;
                var data = wrapper.Sect.GetNetworkDataForLS(currentIndex);

                if (LsDataConverter.TryGetNetworkId(data, ref netId, ref userdata) == false)
                {
                    if (string.IsNullOrEmpty(data))
                        MyTraceSource.Warning($"For current LS {currentIndex} sewage data not found.");
                    else
                        MyTraceSource.Warning($"For current LS {currentIndex} error parsing data <{data}>");
                    // This section is skipped, and the other sections are still processed.
                    continue;
                }

                lsInfo.Add((lsIndex, netId, userdata));
            }

            //select orig selection
            if (origIndex_selected)
                wrapper.Sect.SetActiveLSect((short)origIndex);

            var dwgMgr = new DwgDataManager(doc);

            // Several sections can share a network. Example: sections 0 and 2 both naming network
            // 5 lead to a single refresh.
            var networksProcessed = new HashSet<int>();
            foreach (var set in lsInfo)
            {
                //don't process network two times
                if (networksProcessed.Contains(set.netId))
                    continue;

                networksProcessed.Add(set.netId);

                var netId = set.netId;

                // With NetworksInfo null, or no matching id, netData is null and the network is
                // reported as missing.
                var netData = dwgMgr.NetworksInfo?.FirstOrDefault(x=>x.Id == netId);
                if(netData == null)
                {
                    MyTraceSource.Error($"Network with id {netId}, which is used in LS {set.lsIndex} can't be found!");
                    MessageBox.Show($"Network with id {netId}, which is used in LS {set.lsIndex} can't be found!", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // A missing network is logged and shown, and the remaining networks are still
                    // processed.
                    continue;
                }

                dwgMgr.LoadNetwork(netData.Id);
                var network = dwgMgr.GetNetwork(netData.Id);

                LSManager.RefreshLS(doc, network);
            }

            wrapper.Sect.EndUpdate();
        } 
    }
}
