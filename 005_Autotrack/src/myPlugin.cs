/*
 * AutoCAD plugin entry point and commands. On load, myPlugin hooks unhandled exceptions and
 * initializes ThreadManager. InitializeFor builds a fresh Ninject kernel for one document, with
 * drawing, settings, block and builder services, and loads the last saved vehicle set. myCommands
 * keeps static state: which document runs the tool and one selector controller. Start commands go
 * through tryStart123Track, which calls InitializeFor, before the controller opens, and document
 * events then show or hide it. OutlineDebug uses a kernel built by an earlier start and pauses
 * after each step until OutlineDebugContinue or OutlineDebugStop ends the wait.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autotrack.Models;
using Autotrack.Models.Blocks;
using Autotrack.Models.VehicleModels;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.Drawing;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Ninject;
using MyLog;
using System.Windows;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autotrack.Models.ImportExport;
using GlobalConfig;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autotrack
{
    public class myPlugin : IExtensionApplication
    {
        private static string fileNameVehiclesLast = "Last Vehicles.123vh";
        private static string fileNameVehiclesDefault = "Default Vehicles.123vh";

        /// <summary>
        /// Built once from DirectoryManager by plain string concatenation; no separator is inserted
        /// before "Track\".
        /// </summary>
        public static string DocumentsDir { get; } = DirectoryManager.Instance.DocumentsDir + @"Track\";

        public static string LastVehiclesFilePath => DocumentsDir + fileNameVehiclesLast;

        /// <summary>
        /// Stays null until InitializeFor runs, and each call replaces it.
        /// </summary>
        public static IKernel DI { get; private set; } = null!;

        void IExtensionApplication.Initialize()
        {
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            ThreadManager.Initialize();
        }

        /// <summary>
        /// The previous kernel is disposed first, so per-document singletons, such as the
        /// DrawManager bound to the old document, are not carried over.
        /// </summary>
        public static void InitializeFor(Document doc)
        {
            ((IDisposable?)DI)?.Dispose();
            DI = new StandardKernel();
            DI.Bind<ThreadManager>().ToConstant(ThreadManager.Manager);
            DI.Get<ThreadManager>();
            // The document reaches DrawManager through the constructor argument named "doc".
            DI.Bind<DrawManager>().To<DrawManager>().InSingletonScope().WithConstructorArgument("doc", doc);
            DI.Bind<GlobalSettings>().To<GlobalSettings>().InSingletonScope();
            DI.Bind<VehicleBlockManager>().To<VehicleBlockManager>().InSingletonScope();

            string documentsDir = DirectoryManager.Instance.DocumentsDir;
            string defaultsFilePath = LastVehiclesFilePath;

            BuilderManager builderManager = new();
            bool error = false;
            // Defaults load first, so if the last-vehicles file is missing or its import throws,
            // the builder manager still holds the defaults.
            builderManager.ResetToDefaults(true, true);
            if (File.Exists(defaultsFilePath))
            {
                try
                {
                    BuilderManagerExport import = new();
                    import.Import(defaultsFilePath, builderManager);
                }
                catch (System.Exception) { error = true; }
            }
            else
            {
                error = true;
            }

            // This one BuilderManager instance serves every resolution until the next
            // InitializeFor.
            DI.Bind<BuilderManager>().ToConstant(builderManager);
            DI.Bind<ComplexBuilderFactory>().To<ComplexBuilderFactory>().InSingletonScope();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MyTraceSource.Critical("Unhandled: " + e);
            MessageBox.Show("Error: " + e);
        }

        void IExtensionApplication.Terminate()
        {

        }



    }


    public class myCommands
    {
        /// <summary>
        /// The document the tool runs on. tryStart123Track reassigns it to the active document, and
        /// the document events compare against it.
        /// </summary>
        private static Document doc = Application.DocumentManager.MdiActiveDocument;
        /// <summary>
        /// Static flag that lets only one document run the tool at a time.
        /// </summary>
        private static bool is123TrackStarted = false;
        private static Views.VehicleSelectorView.VehicleSelectorController controller = null!;

        #region Events
        /// <summary>
        /// Runs once, before the first use of myCommands, so the document handlers are subscribed a
        /// single time.
        /// </summary>
        static myCommands()
        {
            Application.DocumentManager.DocumentBecameCurrent += DocumentManager_DocumentBecameCurrent;
            Application.DocumentManager.DocumentToBeActivated += DocumentManager_DocumentToBeActivated;
            Application.DocumentManager.DocumentToBeDestroyed += DocumentManager_DocumentToBeDestroyed;
        }

        /// <summary>
        /// The controller is disposed only when the tool's own document is closed.
        /// </summary>
        private static void DocumentManager_DocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == doc)
                controller?.Dispose();
        }

        private static void DocumentManager_DocumentToBeActivated(object sender, DocumentCollectionEventArgs e)
        {
        }

        /// <summary>
        /// While the tool runs and the dashboard has not started, the selector follows the active
        /// document: it is hidden for other documents and shown again for its own.
        /// </summary>
        private static void DocumentManager_DocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            if (!is123TrackStarted)
                return;
            if (controller.IsDashboardStarted)
                return;
            if (e.Document != doc)
                controller.Hide();
            else
                controller.Show();
        }
        #endregion

        private CancellationTokenSource tokensource = null!;
        private bool debugStop = false;

        [CommandMethod("VehicleSelectorDiagnose")]
        public void Command_VehicleSelectorDiagnose()
        {
            startTrack(true);
        }

        /// <summary>
        /// When the dialog is confirmed, export forces diagnose on as well. The builders are then
        /// reset to defaults.
        /// </summary>
        private void initializeDiagnose()
        {
            debugging.Diagnostics.StartDiagnosticsWindow dialog = new();
            bool? res = dialog.ShowDialog();
            if (!res.GetValueOrDefault())
                return;
            GlobalSettings settings = myPlugin.DI.Get<GlobalSettings>();
            settings.DIAGNOSE_EXPORT = dialog.Export;
            settings.DIAGNOSE_ON = dialog.Diagnose;
            if (settings.DIAGNOSE_EXPORT)
                settings.DIAGNOSE_ON = true;
            dialog.Closed += (_, __) =>
            {
                settings.DIAGNOSE_ON = false;
                settings.DIAGNOSE_EXPORT = false;
            };
            BuilderManager builderMgd = myPlugin.DI.Get<BuilderManager>();
            builderMgd.ResetToDefaults(true, true);
        }

        /// <summary>
        /// The order matters: tryStart123Track builds the kernel that initializeDiagnose reads, and
        /// only then is the controller created. Closing the window clears the running flag.
        /// </summary>
        private void startTrack(bool diagnose = false)
        {
            if (!tryStart123Track())
                return;
            if (diagnose)
                initializeDiagnose();

            controller = new(doc);
            controller.Show();
            controller.Window.Closing += (_, __) => stop123Track();
        }

        [CommandMethod("123DCNeu")]
        public void Command_123DCNeu()
        {
            startTrack();
        }

        /// <summary>
        /// Refuses to start while another run is active. On success it records the active document
        /// and builds a new kernel for it.
        /// </summary>
        private bool tryStart123Track()
        {
            if (is123TrackStarted)
            {
                var message =
                "123TRACK is running on document '" + doc.Name + "'!\n"
                        + "Please close it before starting new.";
                message = "123TRACK ist in weiterer Zeichnung (" + doc.Name + ") geöffnet. !\n"
                        + " Bitte schließen Sie diese.";
                MessageBox.Show(message);
                return false;
            }
            is123TrackStarted = true;
            doc = Application.DocumentManager.MdiActiveDocument;
            myPlugin.InitializeFor(doc);
            return true;
        }

        private void stop123Track()
        {
            is123TrackStarted = false;
        }

        /// <summary>
        /// Starts like 123DCNeu but discards the last saved vehicles by resetting the builders to
        /// defaults. It clears the running flag on Closed rather than Closing.
        /// </summary>
        [CommandMethod("123DCNeuDefault")]
        public void Command_123DCNeuDefault()
        {
            if (!tryStart123Track())
                return;
            // Rebind replaces the singleton binding with a DrawManager instance created here for
            // doc.
            myPlugin.DI.Rebind<DrawManager>().ToConstant(new DrawManager(doc));
            BuilderManager builderMgd = myPlugin.DI.Get<BuilderManager>();
            builderMgd.ResetToDefaults(true, true);
            controller = new(doc);
            controller.Show();
            controller.Window.Closed += (_, __) => stop123Track();
        }

        /// <summary>
        /// Builds the default vehicle at the origin facing +Y, steers it -30, then runs 1000 steps
        /// of 0.1. Each step recalculates and redraws the outline. Being async void, the command
        /// returns to AutoCAD at its first await.
        /// </summary>
        [CommandMethod("OutlineDebug")]
        public async void Command_OutlineDebug()
        {
            GlobalSettings settings = myPlugin.DI.Get<GlobalSettings>();
            settings.Layers.InitializeLayers(doc);
            settings.TrackVehiclePosition = false;
            ComplexBuilderFactory factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            BuilderManager bMgd = myPlugin.DI.Get<BuilderManager>();
            bMgd.ResetToDefaults(true, true);
            var complexBuilder = bMgd.GetComplexBuilder(-1);
            complexBuilder = bMgd.GetComplexBuilder(-1);
            var start = CADGraphicsConverter.FromCADPoint(default(Point2d));
            var directions = new Vector2d[] { Vector2d.YAxis }.Select(x => CADGraphicsConverter.FromCADVector(x)).ToArray();
            ComplexVehicle vehicle = factory.CreateInstance(complexBuilder, start, directions);
            vehicle.Steer(-30);
            OutlineCalculator calculator = new(vehicle);
            OutlineDrawer outlineDrawer = new(vehicle.First(), calculator);
            DrawManager drawer = myPlugin.DI.Get<DrawManager>();
            drawer.AddDrawers(vehicle, new[] { outlineDrawer });
            ThreadManager thread = myPlugin.DI.Get<ThreadManager>();
            int steps = 1000;
            double distance = 0.1;
            // Iteration polylines are drawn only when currentStep equals drawAtStep. With 0, only
            // the first step's iterations are drawn, each followed by an Enter prompt.
            int drawAtStep = 0;

            int currentStep = 0;
            settings.DIAGNOSE_ON = true;

            // Draws the iteration's two point sets in blue and orange. It then waits on the UI
            // thread for Enter in the editor.
            calculator.LayoutPointsIteration += (debugarg) =>
            {
                if (drawAtStep != currentStep)
                    return;
                drawPl(debugarg.CurrentPoints, debugarg.Iteration, System.Drawing.Color.Blue);
                drawPl(debugarg.Points, debugarg.Iteration, System.Drawing.Color.Orange);
                thread.RunOnUiThread(() => doc.Editor.GetString("Enter to continue"));
            };

            // On a calculation error, the error's points are drawn in red and a DBPoint is placed
            // at its split point.
            calculator.LayoutPointsCalculated += (debugarg) =>
            {
                if (debugarg.Error != null)
                {
                    var earg = debugarg.Error;
                    drawPl(earg.Points, 1, System.Drawing.Color.Red);
                    thread.RunOnUiThread(() =>
                    {
                        using (TransactionWrapper t = doc.StartTransaction())
                        {
                            var p = t.CreateEntity<DBPoint>();
                            p.Position = earg.SplitPoint.GetAs3d();
                            t.Commit();
                        }
                    });
                }
            };

            debugStop = false;
            for (; currentStep < steps; currentStep++)
            {
                vehicle.Move(distance);
                try
                {
                    // Calculation exceptions are swallowed, so the loop continues and the vehicle
                    // is still drawn for that step.
                    calculator.Calculate();
                }
                catch (System.Exception) { }
                drawer.Draw(vehicle, DrawParts.All);
                // A fresh source is created for each step, so a cancel only ends the current wait.
                // The wait polls every 100 ms.
                tokensource = new();
                await Task.Run(() =>
                {
                    while (true)
                    {
                        Thread.Sleep(100);
                        if (tokensource.IsCancellationRequested)
                            return;
                    }
                }, tokensource.Token);
                // Stop sets this flag before cancelling, so the loop sees it as soon as the wait
                // ends.
                if (debugStop)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Creates one polyline in a transaction on the UI thread, black unless a color is given.
        /// The index is stored as the linetype scale, and the points are enumerated only when the
        /// delegate runs.
        /// </summary>
        private void drawPl(IEnumerable<Point2d> points, int index, System.Drawing.Color? color = null, LineWeight lineWeight = LineWeight.LineWeight035)
        {
            Action del = () =>
            {
                using (TransactionWrapper t = doc.StartTransaction())
                {
                    Polyline poly = t.CreateEntity<Polyline>();
                    poly.AddPoints(points.ToArray());
                    poly.Color = Color.FromColor(color ?? System.Drawing.Color.Black);

                    poly.LineWeight = lineWeight;
                    poly.LinetypeScale = index;
                    t.Commit();
                }
            };
            myPlugin.DI.Get<ThreadManager>().RunOnUiThread(del);
        }

        [CommandMethod("OutlineDebugContinue")]
        public void Command_OutlineDebugContinue()
        {
            // Ends the current step's wait; the null check covers the case where no debug run has
            // started.
            tokensource?.Cancel();
        }

        [CommandMethod("OutlineDebugStop")]
        public void Command_OutlineDebugStop()
        {
            // The flag is set before the cancel so the loop stops instead of starting another
            // step.
            debugStop = true;
            tokensource?.Cancel();
        }
    }
}
