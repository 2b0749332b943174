/*
 * Places a composite vehicle in the AutoCAD drawing at a start point and directions the user
 * picks, draws it, and builds the dashboard window that controls it. CreateWindow must run first:
 * it stores the builder and creates Vehicle, the shared outline calculator, the model and the
 * window, then wires the window events that every other handler here relies on. Driving hides the
 * dashboard, shows a modeless drive window, awaits the chosen runner, then refreshes the state
 * history and shows the dashboard again. Trace points are edited in a modal dialog, and each point
 * owns a PathTracer registered with the shared DrawManager, so adding, moving or deleting a point
 * adds, replaces or removes its drawer.
 */
using Autotrack.debugging;
using Autotrack.Helpers;
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.PathTracking;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders;
using Autotrack.Models.VehicleModels;
using Autotrack.Models.VehicleModels.States;
using Autotrack.Models.Vehicles;
using Autotrack.Runners;
using Autotrack.Views.DashboardView.Models;
using Autotrack.Views.DriveView;
using Autotrack.Views.DriveView.Models;
using Autotrack.Views.TracePointModels;
using MyUtilities.Geometry;
using Ninject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autotrack.Views.DashboardView
{
    public class DashboardController
    {
        /// <summary>
        /// Virtual-key code of Escape, posted to AutoCAD's main window when the drive window
        /// closes.
        /// </summary>
        private const int VK_ESCAPE = 0x1B;

        /// <summary>
        /// Windows key messages; only the key-down one is posted here.
        /// </summary>
        private const UInt32 WM_KEYDOWN = 0x0100;
        private const UInt32 WM_KEYUP = 0x0101;

        /// <summary>
        /// Queues a message to the window's queue and returns without waiting for it to be handled.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, UInt32 msg, int wParam, int lParam);

        /// <summary>
        /// Window and model are created by CreateWindow and are null before it; every event handler
        /// below reads them.
        /// </summary>
        DashboardWindow window;
        DashboardModel model;
        DrawManager drawManager;        
        Autodesk.AutoCAD.ApplicationServices.Document doc;
        ComplexBuilderFactory factory;
        /// <summary>
        /// Kept from CreateWindow for marking, trace-point previews and the mouse follower.
        /// </summary>
        ComplexBuilder builder;

        public ComplexVehicle Vehicle { get; private set; }

        OutlineCalculator outlineCalculator;
        public OutlineCalculator OutlineCalculator => outlineCalculator;

        /// <summary>
        /// Resolves the shared draw manager and vehicle factory from the DI container and prepares
        /// the drawing's layers before anything is drawn.
        /// </summary>
        public DashboardController(Autodesk.AutoCAD.ApplicationServices.Document doc)
        {
            this.doc = doc;
            drawManager = myPlugin.DI.Get<DrawManager>();
            factory = myPlugin.DI.Get<ComplexBuilderFactory>();
            myPlugin.DI.Get<GlobalSettings>().Layers.InitializeLayers(doc);
        }

        /// <summary>
        /// Returns null when the user cancels position selection; otherwise returns the wired
        /// window without showing it.
        /// </summary>
        public DashboardWindow CreateWindow(ComplexBuilder builder)
        {
            this.builder = builder;
            // One direction is asked for per unit, the towing vehicle plus each trailer, hence
            // Count + 1.
            var pos = ComplexVehiclePositionSelection.GetPosition(
                doc,
                builder.TrailerBuilders.Count + 1);
            if (pos == null) return null;

            // For every trailer of type TrailerBuilder, the direction at i + 1 is copied to the
            // end of the list; with two such trailers [d0, d1, d2] becomes [d0, d1, d2, d1, d2].
            // Appended items land past the originals, so i + 1 always reads an original entry.
            for (int i = 0; i < builder.TrailerBuilders.Count; i++)
            {
                TrailerBuilderBase tb = builder.TrailerBuilders[i];
                if (tb is TrailerBuilder)
                {
                    pos.Directions.Add(pos.Directions[i + 1]);
                }
            }

            Vehicle = factory.CreateInstance(
                builder,
                CADGraphicsConverter.FromCADPoint(pos.Start),
                pos.Directions.Select(x=>CADGraphicsConverter.FromCADVector(x)).ToArray());

            // Ackermann guide lines are drawn only when the global setting asks for them.
            if (myPlugin.DI.Get<GlobalSettings>().DrawAckermannLines)
            {
                var colorData = new[] {
                    (position:AxlePositionSource.AxlePosition.FrontCenter,color:System.Drawing.Color.Red),
                }.ToList();
                // Clear discards the initial entry, so only the four wheel-centre colours added
                // below are used.
                colorData.Clear();
                colorData.Add((position: AxlePositionSource.AxlePosition.FrontLeftWheelCenter, color: System.Drawing.Color.Green));
                colorData.Add((position: AxlePositionSource.AxlePosition.FrontRightWheelCenter, color: System.Drawing.Color.Red));
                colorData.Add((position: AxlePositionSource.AxlePosition.RearLeftWheelCenter, color: System.Drawing.Color.Red));
                colorData.Add((position: AxlePositionSource.AxlePosition.RearRightWheelCenter, color: System.Drawing.Color.Blue));
                var pivotLineDrawers = new List<Autotrack.Models.Drawing.VehicleDrawers.NonVehicleDrawer>();
                // Every unit except a ConnectionTrailer gets four wheel-centre pivot lines plus an
                // orange one from the point offset (0, -AckermannWheelbase) in that unit's
                // position source.
                foreach (var vehicle in Vehicle)
                {
                    if (vehicle is ConnectionTrailer) continue;
                    foreach (var color in colorData)
                    {
                        var pivot = new AxlePositionSource(vehicle, color.position);
                        var wheelPivotDrawer = new PivotLineDrawer(vehicle, pivot, Autodesk.AutoCAD.Colors.Color.FromColor(color.color));
                        pivotLineDrawers.Add(wheelPivotDrawer);
                    }
                    IPositionSource position = new CustomPositionSource(
                        new Autodesk.AutoCAD.Geometry.Vector2d(0, -vehicle.Dimensions.AckermannWheelbase)); 
                    var drawer = new PivotLineDrawer(vehicle, position, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Orange));
                    pivotLineDrawers.Add(drawer);
                }
                // Registering the drawers against Vehicle makes DrawManager draw them along with
                // it.
                drawManager.AddDrawers(Vehicle, pivotLineDrawers);
            }


            drawManager.Draw(Vehicle, DrawParts.All);

            // This single calculator is shared by the outline drawer, ResetToState and every
            // runner through the outlineCalculator field.
            var calc = new OutlineCalculator(Vehicle);
            var drawer1 = new OutlineDrawer(Vehicle.FrontVehicle, calc);
            // Start with 1 m/s; Window_Drive sets speed again per runner.
            Vehicle.Speed = new Speed(1, SpeedUnit.MS);
            drawManager.AddDrawers(Vehicle, new[] { drawer1 });
            model = new DashboardModel(Vehicle);
            window = new DashboardWindow(model);
            outlineCalculator = calc;
            window.Drive += Window_Drive;
            // A negative current index is clamped to 0, and an index at or past the history count
            // (such as an empty history) leaves the vehicle untouched; otherwise the vehicle is
            // recalculated to that recorded state and the history list is refreshed.
            window.ResetToState += () =>
            {
                int index = model.StatesRunner.CurrentStateIndex;
                if (index < 0) index = 0;
                if(index < Vehicle.StateManager.Count)
                {
                    var state = Vehicle.StateManager[index];
                    var runner = new RecalculateFromStatesRunner();
                    runner.RecalculateToState(doc, Vehicle, state, calc);
                    model.StatesRunner.RefreshStates();
                }
            };
            window.OpenTracePoints += selectTracePoints;
            window.RunnerChanged += Window_RunnerChanged;
            window.Mark += Window_Mark;
            window.SelectPathOffset += Window_SelectPathOffset;
            return window;
        }

        /// <summary>
        /// The picker starts from the stored offset; the result is kept on the model and used by
        /// the path runner on the next drive.
        /// </summary>
        private void Window_SelectPathOffset()
        {
            double offset =PathTrackingPositionSelectorController.GetOffset(
                    Vehicle,
                    model.TrackOffset);
            model.TrackOffset = offset;
        }

        private void Window_Mark()
        {
            // Marking needs the builder and factory as well as the vehicle.
            drawManager.Mark(builder, Vehicle, factory);
        }

        private void Window_RunnerChanged(SupportedRunners obj)
        {
            model.SelectedRunner = obj;
        }

        /// <summary>
        /// The dialog edits a TracePointModel over the model's points; after each change
        /// model.TracePoints is replaced by a new list copy so the model sees the update.
        /// </summary>
        void selectTracePoints()
        {
            TracePositionsManager manager = new TracePositionsManager();
            var traceModel = new TracePointModel(model.TracePoints);
            // Re-picks the selected point; on cancel nothing changes. On success the old drawer is
            // removed, the new point keeps the old name and colour, is appended at the end of the
            // list (so order changes), and gets a new PathTracer on the unit given by its
            // VehicleIndex.
            manager.PreviewPoint += () =>
            {
                var point = traceModel.Selected;
                var preview = new ComplexVehiclePreview(doc);
                var newPosition = preview.GetTracePoint(builder, point);
                if(newPosition != null)
                {
                    drawManager.RemoveDrawers(model.Vehicle, new Drawer[] { point.Drawer });
                    newPosition.Name = point.Name;
                    traceModel.TracePoints.Remove(point);
                    traceModel.TracePoints.Add(newPosition);
                    model.TracePoints = traceModel.TracePoints.ToList();
                    var position = new CustomPositionSource(CADGraphicsConverter.ToCADVector(newPosition.Position));
                    var color = newPosition.Color;
                    var drawer = new PathTracer(model.Vehicle[newPosition.VehicleIndex], position, color);
                    newPosition.Drawer = drawer;
                    drawManager.AddDrawers(model.Vehicle, new[] { drawer });
                }
            };
            // Same as preview but for a new point, with no colour passed to its tracer.
            manager.AddPoint += () =>
            {
                var preview = new ComplexVehiclePreview(doc);
                var newPosition = preview.GetTracePoint(builder, null);
                if (newPosition == null) return;
                traceModel.TracePoints.Add(newPosition);
                model.TracePoints = traceModel.TracePoints.ToList();
                var position = new CustomPositionSource(CADGraphicsConverter.ToCADVector(newPosition.Position));
                var drawer = new PathTracer(model.Vehicle[newPosition.VehicleIndex], position);
                newPosition.Drawer = drawer;
                drawManager.AddDrawers(model.Vehicle, new[] { drawer });
            };
            // Removes the selected point and deletes its drawer from the vehicle.
            manager.DeletePoint += () =>
            {
                var point = traceModel.Selected;
                traceModel.TracePoints.Remove(point);
                model.TracePoints = traceModel.TracePoints.ToList();
                drawManager.DeleteDrawers(model.Vehicle, new[] { point.Drawer });
            };
            manager.DataContext = traceModel;
            // ShowDialog blocks until the dialog closes, so the dashboard stays hidden for the
            // whole edit.
            window.Hide();
            manager.ShowDialog();
            window.Show();
        }

        /// <summary>
        /// async void, so exceptions after the first await are not returned to the caller. The
        /// history is moved to its end first so driving continues from the latest state.
        /// </summary>
        private async void Window_Drive()
        {
            model.StatesRunner.MoveToEnd();
            IRunner runner = null;
            model.Vehicle.Speed = new Speed(1, SpeedUnit.MS);

            // Stays null for the manual runner, which is why diagnostics below refuse that mode.
            PathTrackerBase tracker = null;
            switch (model.SelectedRunner)
            {
                case SupportedRunners.Path:
                    {
                        tracker = new FrontAxlePathTracker(model.Vehicle, model.TrackOffset, null);
                        runner = new PathRunner(doc, model.Vehicle, outlineCalculator, tracker);
                        break;
                    }
                case SupportedRunners.Manual:
                    {
                        runner = new ManualRunner(doc, model.Vehicle, outlineCalculator);
                        // Manual driving starts stationary instead of at 1 m/s.
                        model.Vehicle.Speed = new Speed(0, SpeedUnit.MS);
                        break;
                    }
                case SupportedRunners.Mouse:
                    {
                        // The mouse tracker is given no next-point source.
                        INextPathPoint nextPoint = null;
                        tracker = new MiddlePathTracker(model.Vehicle, nextPoint);
                        var follower = new MouseFollower(doc, builder, model.Vehicle, outlineCalculator, tracker);
                        runner = new MouseFollowRunner(doc, follower);
                        break;
                    }
            }
            var driveModel = new DriveModel(model.Vehicle, runner);
            DriveWindow drive = new DriveWindow();
            drive.Initialize(driveModel);
            drive.MakeMark += Window_Mark;
            // Closing the drive window posts Escape key-down to AutoCAD's main window and then
            // stops the runner on a worker thread.
            drive.Closed += async (_,__) =>
            {
                PostMessage(Application.MainWindow.Handle, WM_KEYDOWN, VK_ESCAPE, 0);
                await Task.Run(() => runner.Stop());
            };
            if (myPlugin.DI.Get<GlobalSettings>().DIAGNOSE_ON)
            {
                if (model.SelectedRunner == SupportedRunners.Manual)
                {
                    string msg = "Diagnostics not supported for manual drive!";
                    MessageBox.Show(msg, "", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else VehicleMovementResult_Debug.Current.UpdateTracker(tracker);
            }
            window.Hide();
            Application.ShowModelessWindow(drive);
            // Returns when the runner ends, either by itself or after the Closed handler stops it;
            // Stop is then called again before the history is refreshed. Closing the drive window
            // here also fires the Closed handler above.
            await runner.Start();
            runner.Stop();
            model.StatesRunner.RefreshStates();
            model.StatesRunner.MoveToEnd();
            Application.ShowModelessWindow(window);
            drive.Hide();
            drive.Close();
        }
        
        /// <summary>
        /// Restores the vehicle to the history entry at the given index.
        /// </summary>
        private void Window_SliderHistoryChanged(int obj)
        {
            restoreState(obj);
        }

        /// <summary>
        /// -1 means the latest entry: with 5 states it selects index 4. An empty history does
        /// nothing; after setting the state and redrawing, CurrentHistoryIndex is written only when
        /// it differs, avoiding a redundant change.
        /// </summary>
        void restoreState(int index = -1)
        {
            if (model.Vehicle.StateManager.Count == 0) return;
            if (index == -1) index = model.Vehicle.StateManager.Count - 1;
            var state = model.Vehicle.StateManager[index];
            model.Vehicle.SetState(state);
            drawManager.Draw(model.Vehicle, DrawParts.All);
            if(model.CurrentHistoryIndex != index) model.CurrentHistoryIndex = index;
        }
    }
}
