/*
 * Runs one KSOPT network editing session at a time inside AutoCAD. The public entry points record
 * the requested document and pass a create or edit routine to internalInvoke, which takes a
 * single-slot semaphore, begins an LS update and hooks document-switch and unhandled-exception
 * events. show builds or loads a sewage network and opens a modeless view; its model and Commands
 * object drive redraws, highlighting and settings changes through the DwgDataManager. The session
 * outlives the entry call and ends in Cleanup, which a failed start, an unhandled exception or the
 * final window close reaches. Switching networks closes the window and reopens it for the other
 * network without ending the session.
 */
using CadPlugin.Common.CAD;
using CadPlugin;
using C123InteropWrapper;
using Microsoft.Win32;
using BrameFen.CADModels.LSection;
using BrameFen.CADModels.MainPathCreator;
using BrameFen.CADModels.MainPathCreator.PathFromBlocks;
using BrameFen.CADModels.MainPathCreator.PathWithArcs;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NetworkHighlights;
using BrameFen.CADModels.SewageColors;
using CadPlugin.RenlaTro.Calculations;
using BrameFen.Controllers;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using BrameFen.CADModels.Layouts;
using BrameFen.CADModels.Views.MainWindow.Views;
using BrameFen.Properties;
using MyLog;
using CadPlugin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using app = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using Visibility = System.Windows.Visibility;
using System.Windows;
using System.Threading;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Media.Animation;

namespace BrameFen.CADModels.Views.MainWindow.KSoptModels
{
    public class KSoptController
    {
        /// <summary>
        /// The view of the running session; Cleanup sets it to null, and the document-switch
        /// handler does nothing while it is null.
        /// </summary>
        static KSoptView view = null;
        /// <summary>
        /// One slot, so at most one session holds it; Cleanup releases it.
        /// </summary>
        static SemaphoreSlim semaphore = new SemaphoreSlim(1,1);
        /// <summary>
        /// The document the running session works on. It is copied from requested only after the
        /// semaphore is taken, so a rejected start leaves the running session's document untouched.
        /// </summary>
        static Document current = null;
        static Document requested = null;

        /// <summary>
        /// Selects the branch in show: a new network from a path with arcs, a new network from
        /// blocks, or editing an existing network.
        /// </summary>
        enum NetworkOperation
        {
            New_MainPathWithArcs,
            New_Blocks,
            Edit
        }

        public static List<string> allowedCommands { get; } = new List<string>();

        static KSoptController() 
        {
            // The list is copied before AddRange so that Select does not enumerate the list it is
            // adding to. Each entry present at that moment gets a twin with a leading underscore.
            allowedCommands.AddRange(
                new List<string>(allowedCommands)
                    .Select(x => $"_{x}")
                    .ToArray()
            );
        }

        public void CreateNew(Document doc)
        {
            requested = doc; 
            internalInvoke(() => show(doc, NetworkOperation.New_MainPathWithArcs));
        }

        public void CreateNewFromBlocks(Document doc)
        {
            requested = doc;
            internalInvoke(() => show(doc, NetworkOperation.New_Blocks));
        }

        public void EditExisting(Document doc)
        {
            requested = doc;
            internalInvoke(() => show(doc, NetworkOperation.Edit));
        }

        /// <summary>
        /// Skips the selection dialog and opens the given network id directly.
        /// </summary>
        public void EditSelected(Document doc,
                                 int networkId)
        {
            requested = doc;
            internalInvoke(() => show(doc, NetworkOperation.Edit, networkId));
        }

        /// <summary>
        /// Loads every network in the drawing and refreshes its LS one after another. It does not
        /// take the semaphore, so it can run alongside a session.
        /// </summary>
        public void RefreshAllLS(Document doc)
        {
            var mgr = new DwgDataManager(doc);
            foreach (var data in mgr.NetworksInfo)
            {
                var id = data.Id;
                mgr.LoadNetwork(id);
                LSManager.RefreshLS(doc, mgr.GetNetwork(id));
            }
        }

        #region Internal methods
        /// <summary>
        /// Returning from act with true keeps the semaphore, the hooks and the LS update active
        /// until the view's Closed handler calls Cleanup. False or an exception ends the session at
        /// once.
        /// </summary>
        void internalInvoke(Func<bool> act)
        {
            // Waits at most 20 ms, so a second start while a session runs is refused almost at
            // once rather than blocking.
            var allowed = semaphore.Wait(20);
            if(!allowed)
            {
                var message = "KSoptController is already running.";
                MyTraceSource.Warning(message);
                Debug.WriteLine(message);
                MessageBox.Show("Can't start KSOPT operation while another one is running.",
                                "",
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
                return;
            }

            current = requested;

            // BeginUpdate here is paired with EndUpdate in Cleanup. It runs after the semaphore
            // check, so a rejected second start does not call it.
            using (var kssect = LSCOMWrapper.CreateWrapper())
                kssect.Sect.BeginUpdate();

            // These handlers are removed in Cleanup. Each started session adds them once and
            // removes them once.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            app.DocumentManager.DocumentBecameCurrent += DocumentManager_DocumentBecameCurrent;
            try
            {
                // Loaded before act so that ids handed out during creation continue from the
                // stored value.
                new NetworkIdManagerNod(current).LoadLastNetworkId();

                var successful = act();
                if (!successful)
                    Cleanup();
            }
            catch(Exception ex)
            {
                MyTraceSource.Error("KSOPT - starting exception: " + ex);
                Console.Write("KSOPT - starting exception: " + ex);
                Cleanup();
            }
            finally
            {
                // Runs whether act succeeded, failed or threw, so the last id is written back even
                // after Cleanup.
                new NetworkIdManagerNod(current).SaveLastNetworkId();
            }
        }

        private void DocumentManager_DocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            if (view == null)
                return;

            // Hides the modeless window while another drawing is active and shows it again on
            // return to the session's document.
            if (app.DocumentManager.MdiActiveDocument != current)
                view.Hide();
            else if (view.Visibility!=Visibility.Visible)
                view.Show();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Cleanup(e.ExceptionObject);
        }

        /// <summary>
        /// The order matters: the handlers are removed and the document unlocked before the
        /// semaphore is released, so a new session cannot start while the old hooks are still
        /// attached. A non-null argument comes from the unhandled-exception handler and adds a log
        /// entry and a message box.
        /// </summary>
        void Cleanup(object o=null)
        {
            if (o != null)
            {
                MyTraceSource.Critical("KSOPT exception occured! " + o.ToString());
                System.Windows.Forms.MessageBox.Show("Unhandled exception occured, application will be closed. \nCheck log for more details.");
            }

            AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            app.DocumentManager.DocumentBecameCurrent -= DocumentManager_DocumentBecameCurrent;
            view = null;
            DocumentUserLock.Unlock(current);
            semaphore.Release();

            using (var kssect = LSCOMWrapper.CreateWrapper())
                kssect.Sect.EndUpdate();
        }

        /// <summary>
        /// Returns false when no network is created or chosen, which makes internalInvoke call
        /// Cleanup. Returns true once the view is open.
        /// </summary>
        bool show(Document doc,
                  NetworkOperation operation,
                  int? networkId=null)
        {
            var mgr = new DwgDataManager(doc);
            var calc = new PathCalculation();
            var controller = new NetworkController(mgr, calc);
            var highlightNetwork = new HighlightNetwork(mgr);
            NetworkData toDisplay = null;
            SewageNetwork network = null;
            DrawingSettings settings = null;

            if (operation == NetworkOperation.New_MainPathWithArcs ||
                operation == NetworkOperation.New_Blocks)
            {
                ICreateMainPath creator;

                if (operation == NetworkOperation.New_MainPathWithArcs)
                    creator = new MainPathWithArcs(doc);
                else
                    creator = new MainPathBlocks(doc);

                network = controller.CreateNewNetwork(creator);
                if (network == null)
                    return false;

                // Only the blocks creator supplies names. The i-th name goes to the i-th main path
                // element, so there must be at least as many elements as names.
                if (((creator as MainPathBlocks)?.MainElementNames is object))
                {
                    var str = ((creator as MainPathBlocks).MainElementNames).ToArray();
                    var elements = network.GetMainPathElements().ToArray();

                    for (int i = 0; i < str.Length; i++)
                    {
                        elements[i].Name = str[i];
                    }
                }
                var cols = DI.Get<IColors>();
                // A new network gets the saved layout mode, double-line pipes and the colours from
                // DI. It is saved before its settings are stored.
                settings = new DrawingSettings()
                {
                    LayoutDraw = LayoutModeConverter.FromString(KSOpt2.Default.DrawType),
                    PipeDraw = PipeDrawMode.DoubleLine,
                    Colors = cols,
                    DrawSingleLine = true
                };
                mgr.SaveNetwork(network);
                mgr.UpdateSettings(network, settings);
            }
            else if (operation == NetworkOperation.Edit && networkId == null)
            {
                if (!mgr.NetworksInfo.Any())
                {
                    MessageBox.Show("No networks are found.",
                                    "",
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Information);
                    return false;
                }

                // Deleting a network in the dialog sets loop and closes the dialog, so it reopens
                // with the shortened list. Closing it without a choice returns false.
                bool loop = true;
                int id = -1;

                while (loop)
                {
                    loop = false;
                    var selWindow = new SelectNetwork(mgr);
                    void networkReq(NetworkData e)
                    {
                        DeleteNetwork(doc, e.Id, mgr);
                        loop = true;
                        selWindow.Close();
                    }
                    selWindow.DeleteNetwork += networkReq;
                    selWindow.ShowDialog();

                    if (loop)
                        continue;
                    else
                    {
                        if (selWindow.SelectedData == null)
                            return false;
                        id = selWindow.SelectedData.Id;
                    }
                }
                // A network may already be in the manager's cache, so it is loaded only when
                // missing.
                if (!mgr.HasNetworkBeenLoaded(id))
                    mgr.LoadNetwork(id);
                network = mgr.GetNetwork(id);
                settings = mgr.GetSettings(id);
            }
            else
            {
                if (!mgr.HasNetworkBeenLoaded(networkId.Value))
                    mgr.LoadNetwork(networkId.Value);
                network = mgr.GetNetwork(networkId.Value);
                settings = mgr.GetSettings(networkId.Value);
            }
            // A null network here ends the start through the false result.
            if (network == null)
                return false;

            KSoptModel createModel()
                => new KSoptModel(calc);

            // Called once at start and again from Closed when another network is chosen, so it
            // resets toDisplay and rebuilds the view, model and Commands for the current network
            // and settings variables.
            KSoptView createView()
            {
                // Clears the editor's pick-first selection before the window opens.
                doc.Editor.SetImpliedSelection(new ObjectId[0]);
                toDisplay = null;

                view = new KSoptView();
                view.Title += " - " + doc.Name;
                view.SelectNetwork += (NetworkData n) => toDisplay = n;
                var model = createModel();
                // Lists every network except the one being edited, for switching.
                model.AllNetworks = mgr.NetworksInfo.Except(mgr.NetworksInfo.Where(x => x.Id == network.Id));

                // For an element with both neighbours this refreshes the previous element, the
                // element and the next one, plus every non-main element found under each of those
                // three ids. The LS is refreshed even when el is null.
                model.RedrawElement += (SewageElement el) =>
                {
                    if (el != null)
                    {
                        List<SewageElement> elements = new List<SewageElement>() {
                            network.GetPrevious(el),
                            el,
                            network.GetNext(el)
                        };
                        elements = elements
                            .Where(x => x != null)
                            .ToList();

                        // Iterates over a copy because the loop appends to elements.
                        foreach (var element in elements.ToList())
                        {
                            var found = network.GetNonMainElements(element.Id);
                            if (found.Any())
                                elements.AddRange(found.SelectMany(x => x));
                        }

                        elements = elements
                            .Where(x => x != null)
                            .ToList();
                        mgr.RefreshVisualElements(network, elements);
                    }
                    LSManager.RefreshLS(doc, network);
                };
                model.RedrawAll += () => { mgr.RedrawAll(network); LSManager.RefreshLS(doc, network); };
                model.RefreshSelection += (SewageElement el) =>
                {
                    if (el != null)
                        mgr.Highlight(network, el.Id, model.TrackSelected, model.ZoomSelected);
                    else mgr.Unhighlight(network);
                };
                // Copies every label and drawing option from the model into settings and stores
                // them, so the drawing and saved settings follow the window.
                model.LabelsChanged += ()=>
                {
                    settings.DrawPipeLabel = model.DrawPipeLabel;
                    settings.DrawShaftLabel = model.DrawShaftLabel;
                    settings.DrawConnectionPipeLabel = model.DrawPipeConnectionLabel;
                    settings.DrawConnectionAPLabel = model.DrawPipeConnectionAPLabel;
                    settings.DrawConnectionStationLabel = model.DrawPipeConnectionStationLabel;
                    settings.LabelScale = model.LabelScale;
                    settings.LabelConnectionScale = model.LabelConnectionScale;
                    settings.DrawKSNeuBlocks = model.DrawKSNeuBlocks;
                    settings.DrawConnStartShaftBlocks = model.DrawConnStartShaftBlocks;
                    settings.NetworkLine.AssignFrom(model.NetworkLine);
                    settings.AlignShaftDMPWithRoadAxis = model.AlignShaftDMPWithRoadAxis;
                    mgr.UpdateSettings(network, settings);
                };
                var task = new Commands(model, 
                                        controller, 
                                        settings, 
                                        network, 
                                        mgr, 
                                        highlightNetwork);

                // Becomes true at the end of Closed. After that, any later Closing on this view is
                // cancelled.
                bool closeWindow = false;
                task.HideWindowRequest += () => { view.Hide(); };
                task.ShowWindowRequest += () => { if (view.Visibility != Visibility.Visible) view.Show(); };
                // Sets the target before closing, so that Closed opens the other network instead
                // of ending the session.
                task.ShowAnotherNetworkRequest += net =>
                {
                    toDisplay = net;
                    view.Close();
                };
                task.CloseWindow += () => view.Close();

                model.Initialize(task, settings, network);
                model.NumberOfLSections = LSManager.GetLSCount(doc, network);

                // Closing the drawing closes the window, which runs Closed and through it Cleanup.
                doc.BeginDocumentClose += (object _, DocumentBeginCloseEventArgs args) =>
                {
                    view?.Close();
                };

                view.Closing += CloseWindow;
                view.Closed += Closed;

                void CloseWindow(object a, CancelEventArgs e)
                {
                    if (closeWindow)
                        e.Cancel = true;
                }

                // Closes the current network. If another network was requested and loads, a new
                // view is made and the semaphore stays held. If nothing was requested or loading
                // threw, the session ends.
                void Closed(object a, EventArgs args)
                {
                    mgr.CloseNetwork(network);
                    bool shown = toDisplay != null;

                    if (toDisplay != null)
                    {
                        try
                        {
                            if (!mgr.HasNetworkBeenLoaded(toDisplay.Id))
                                mgr.LoadNetwork(toDisplay.Id);
                            network = mgr.GetNetwork(toDisplay.Id);
                            settings = mgr.GetSettings(toDisplay.Id);
                            createView();
                        }
                        catch
                        {
                            shown = false;
                        }
                    }

                    if (!shown)
                    {
                        Cleanup();
                    }

                    closeWindow = true;
                    // Stores the layout mode of the settings active at this point, which after a
                    // switch belong to the newly shown network.
                    KSOpt2.Default.DrawType = LayoutModeConverter.ToString(settings.LayoutDraw);
                    KSOpt2.Default.Save();
                }

                // Starts hidden, then shows as a modeless child of the AutoCAD main window. The
                // model is bound after it is shown.
                if (view.Visibility == Visibility.Visible)
                    view.Visibility = Visibility.Hidden;

                app.ShowModelessWindow(app.MainWindow.Handle, view);
                view.Initialize(model, network);
                return view;
            }

            // toDisplay must be null at first close, or Closed would try to open another network.
            toDisplay = null;
            createView();

            return true;
        }

        /// <summary>
        /// Loads the network if needed, removes its LS, then deletes it from the drawing data.
        /// Always returns true, and an exception from any step propagates to the dialog callback.
        /// </summary>
        static bool DeleteNetwork(Document doc, int nId, DwgDataManager mgr)
        {
            MyTraceSource.Information($"Delete network {nId} started.");
            if (!mgr.HasNetworkBeenLoaded(nId))
                mgr.LoadNetwork(nId);

            var network = mgr.GetNetwork(nId);
            LSManager.RemoveNetwork(doc, network);

            MyTraceSource.Information($"Deleted LS for network {nId}.");

            mgr.DeleteNetwork(nId);
            MyTraceSource.Information($"Deleted network {nId}.");
            return true;
        }

        #endregion
    }
}
