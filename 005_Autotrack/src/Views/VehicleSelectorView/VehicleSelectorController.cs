/*
 * Connects the vehicle selector window to the BuilderManager and the AutoCAD document. It creates
 * the window and model on the first Show and subscribes to the window's events. On each event it
 * changes the manager and updates the model's list by hand to match. Handlers that draw, preview
 * or start the dashboard first commit pending text edits and hide the window, then show it again
 * when done. On close, handlers are unsubscribed, the vehicles are exported to
 * myPlugin.LastVehiclesFilePath and the window reference is cleared, so the next Show builds a
 * fresh window and model.
 */
using Autotrack.debugging;
using Autotrack.debugging.Diagnostics;
using Autotrack.Models;
using Autotrack.Models.Blocks.Drawings;
using Autotrack.Models.Drawing;
using Autotrack.Models.ImportExport;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Views.DashboardView;
using Autotrack.Views.ExportModels;
using Autotrack.Views.VehicleSelectorView.Models;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autotrack.Views.VehicleSelectorView
{
    public class VehicleSelectorController
    {
        private VehicleSelector vehicleWindow;
        private VehicleSelectorModel vehicleModel;
        public VehicleSelector Window => vehicleWindow;

        private BuilderManager manager { get; }
        private ComplexBuilderFactory factory { get; }
        private DrawManager drawer { get; }
        private Document doc { get; }

        /// <summary>
        /// True from the moment Window_Start hides the selector until the dashboard, and any
        /// diagnostic window after it, has closed.
        /// </summary>
        public bool IsDashboardStarted { get; private set; } = false;

        public VehicleSelectorController(Document  doc)
        {
            this.drawer = myPlugin.DI.Get<DrawManager>();
            this.factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            this.manager = myPlugin.DI.Get<BuilderManager>();
            this.doc = doc;
          

        }
        public void Show()
        {
            // The window and model are created only once per window lifetime; later calls just
            // show the existing, possibly hidden, window again.
            if (vehicleWindow == null)
            {
                vehicleWindow = new VehicleSelector();
                windowEventsSubscribe(true);
                vehicleModel = new VehicleSelectorModel();
                vehicleWindow.DataContext = vehicleModel;
                vehicleWindow.Closed += VehicleWindow_Closed;
            }
            Application.ShowModelessWindow(vehicleWindow);
        }
        public void Hide()
        {
            vehicleWindow?.Hide();
        }

        /// <summary>
        /// Closing runs VehicleWindow_Closed, so disposing also exports the vehicles.
        /// </summary>
        public void Dispose()
        {
            vehicleWindow?.Close();

        }

        private void VehicleWindow_Closed(object sender, EventArgs e)
        {
            windowEventsSubscribe(false);
            BuilderManagerExport export = new BuilderManagerExport();
            export.Export(myPlugin.LastVehiclesFilePath, myPlugin.DI.Get<BuilderManager>());


            // Cleared last so that windowEventsSubscribe above still has the window to unsubscribe
            // from.
            vehicleWindow = null;

        }




        private void windowEventsSubscribe(bool subscribe)
        {
            if (subscribe)
            {
                vehicleWindow.AddNewComplexVehicle += window_AddNewComplexVehicle;
                vehicleWindow.DuplicateSelectedCVehicle += Window_DuplicateSelectedCVehicle;
                vehicleWindow.DeleteSelectedCVehicle += Window_DeleteSelectedCVehicle;
                vehicleWindow.DeleteAllCVehicle += Window_DeleteAllCVehicle;
                vehicleWindow.ImportVehicles += VehicleWindow_ImportVehicles;
                vehicleWindow.ExportVehicles += VehicleWindow_ExportVehicels;
                vehicleWindow.ResetDefaultVehicles += VehicleWindow_ResetDefaultVehicles;
                vehicleWindow.LoadStandard2001 += VehicleWindow_LoadStandard2001Vehicles;
                vehicleWindow.Start += Window_Start;
                vehicleWindow.PreviewVehicle += Window_PreviewVehicle;
                vehicleWindow.ProfileVehicle += VehicleWindow_ProfileVehicle;
            }
            else
            {
                vehicleWindow.AddNewComplexVehicle -= window_AddNewComplexVehicle;
                vehicleWindow.DuplicateSelectedCVehicle -= Window_DuplicateSelectedCVehicle;
                vehicleWindow.DeleteSelectedCVehicle -= Window_DeleteSelectedCVehicle;
                vehicleWindow.DeleteAllCVehicle -= Window_DeleteAllCVehicle;
                vehicleWindow.ImportVehicles -= VehicleWindow_ImportVehicles;
                vehicleWindow.ExportVehicles -= VehicleWindow_ExportVehicels;
                vehicleWindow.ResetDefaultVehicles -= VehicleWindow_ResetDefaultVehicles;
                vehicleWindow.LoadStandard2001 -= VehicleWindow_LoadStandard2001Vehicles;
                vehicleWindow.Start -= Window_Start;
                vehicleWindow.PreviewVehicle -= Window_PreviewVehicle;
                vehicleWindow.ProfileVehicle -= VehicleWindow_ProfileVehicle;

            }
        }

        private  void VehicleWindow_ProfileVehicle()
        {
            // CommitChanges pushes text still being edited into the model before SelectedComplex
            // is read.
            vehicleWindow.CommitChanges();
            vehicleWindow.Hide();

            
            BlockDrawManager drawer2 = new BlockDrawManager();
            drawer2.DrawBlock(doc, vehicleModel.SelectedComplex);  


            Application.ShowModelessWindow(vehicleWindow);
        }

        private void VehicleWindow_ResetDefaultVehicles()
        {
            // The manager's builders change first, and RefreshBuilders then rebuilds the wrapper
            // list from them.
            myPlugin.DI.Get<BuilderManager>().ResetToDefaults(true,true);
            vehicleModel.RefreshBuilders();
        }

        private void VehicleWindow_LoadStandard2001Vehicles()
        {
            myPlugin.DI.Get<BuilderManager>().LoadStandard2001(false, true);
            vehicleModel.RefreshBuilders();
        }

        private  void VehicleWindow_ExportVehicels()
        {
            ExportWindow export = new ExportWindow();
            ExportModel model = new ExportModel();
            model.InitializeExport();
            export.InitializeContext(model);
            export.ShowDialog();
            

        }

        private void VehicleWindow_ImportVehicles()
        {
            ExportWindow export = new ExportWindow();
            ExportModel model = new ExportModel();
            model.InitializeImport();
            export.InitializeContext(model);
            // The dialog is shown and the list refreshed only when the window is not left canceled
            // after InitializeContext.
            if (!export.IsCanceled)
            {
                
                export.ShowDialog();
                vehicleModel.RefreshBuilders();
            }
        }

        private  void Window_PreviewVehicle()
        {
            vehicleWindow.CommitChanges();
            vehicleWindow.Hide();

            new ComplexVehiclePreview(doc).Preview(vehicleModel.SelectedComplex);
            Application.ShowModelessWindow(vehicleWindow);
        }

        /// <summary>
        /// Turns on DIAGNOSE_ON and DIAGNOSE_EXPORT around a call to Window_Start, then puts
        /// DIAGNOSE_ON back to its earlier value and sets DIAGNOSE_EXPORT to false.
        /// </summary>
        private  void Window_StartWithDiagnostics()
        {
            var settings = myPlugin.DI.Get<GlobalSettings>();
            var diagnose_old =  settings.DIAGNOSE_ON;
            settings.DIAGNOSE_ON = true; settings.DIAGNOSE_EXPORT = true;
            try
            {
                Window_Start();
            }
            finally
            {
                settings.DIAGNOSE_EXPORT = false;
                settings.DIAGNOSE_ON = diagnose_old;
            }
        }

        private async void Window_Start()
        {
            vehicleWindow.CommitChanges();
            vehicleWindow.Hide();

            IsDashboardStarted = true;
            DashboardController controller = new DashboardController(doc);
            DashboardWindow window = controller.CreateWindow(vehicleModel.SelectedComplex);
            // A null window skips straight to showing the selector again.
            if (window != null)
            {

                // An unstarted task serves as a signal: the Closed handler starts it, so the await
                // below resumes only after the dashboard closes, without blocking the UI thread.
                var t = new Task(() => { });
                window.Closed += (_, __) => t.Start();
                Application.ShowModelessWindow(window);
                var settings = myPlugin.DI.Get<GlobalSettings>();
                // The debug result is set up before the wait, so it is in place while the
                // dashboard runs.
                if (settings.DIAGNOSE_ON)
                {
                    VehicleMovementResult_Debug.Current = new VehicleMovementResult_Debug();
                    VehicleMovementResult_Debug.Current.InitializeOutline(controller.OutlineCalculator);
                }

                await t;

                if (settings.DIAGNOSE_ON)
                {
                    // After the dashboard closes, diagnostics either go to a file or, without
                    // export, to an outline slider window, which is awaited the same way through a
                    // fresh task.
                    if (settings.DIAGNOSE_EXPORT)
                    {
                        new DiagnoseController().CreateFile(
                            controller.Vehicle, controller.OutlineCalculator);
                    }
                    else
                    {
                        var ctrl = new OutlineSliderController(
                                VehicleMovementResult_Debug.Current);
                        var w = ctrl.StartShow();
                        t = new Task(() => { });
                        w.Closed += (_, __) => t.Start();
                        await t;
                    }
                }
            }
            IsDashboardStarted = false;
            vehicleWindow.Show();



        }

        private void  Window_DeleteAllCVehicle()
        {
            // Copied to a list so that manager.Delete cannot change the sequence being walked;
            // standard vehicles are skipped and stay.
            List<ComplexBuilder> list = manager.CustomBuilders.ToList();
            foreach (var item in list)
            {
                if (item.IsStandardVehicle)
                    continue;
                manager.Delete(item);
                // A new wrapper around the same builder equals the one in the list, so Remove
                // finds it.
                vehicleModel.ComplexBuilders.Remove(new VehicleSelectorModel.ComplexBuilderWrapper(item));
            }
        }

        private  void Window_DeleteSelectedCVehicle()
        {
            manager.Delete(vehicleModel.SelectedComplex);
            vehicleModel.ComplexBuilders.Remove(new VehicleSelectorModel.ComplexBuilderWrapper(vehicleModel.SelectedComplex));
            // Clearing the selection after removal also resets SelectedComplex and TotalLength
            // through the model's notices.
            vehicleModel.SelectedWrapper = null;
        }

        private void Window_DuplicateSelectedCVehicle()
        {
            var s = vehicleModel.SelectedComplex;
            var duplicat = manager.Duplicate(s);
            var wrapped = new VehicleSelectorModel.ComplexBuilderWrapper(duplicat);
            vehicleModel.ComplexBuilders.Add(wrapped);
            // The copy is added at the end and selected; the window then scrolls the list to its
            // end.
            vehicleModel.SelectedWrapper = wrapped;
        }

        private void  window_AddNewComplexVehicle()
        {
            SelectBuilderWindow win = new SelectBuilderWindow();
            win.InitializeTemplateTrucks();

            // Returns when the dialog result is false or null, as when it is closed without
            // confirming.
            if (!win.ShowDialog().GetValueOrDefault())
                return;


            var truckbuilder = (TruckBuilderBase)win.SelectedBuilder;
            var newBuilder = new ComplexBuilder();
            // The new vehicle gets a DeepClone of the chosen template rather than the template
            // itself.
            newBuilder.TruckBuilder = (TruckBuilderBase)truckbuilder.DeepClone();
            manager.AddComplexBuilder(newBuilder);
            var item = new VehicleSelectorModel.ComplexBuilderWrapper(newBuilder);
            vehicleModel.ComplexBuilders.Add(item);
            vehicleModel.SelectedWrapper = item;
        
        }






    }
}
