/*
 * Moves the vehicle along polylines the user picks, one after another, until the prompt is
 * cancelled, left empty or the runner is stopped. For each pick it reads the vertices, prepends
 * the vehicle's front point when needed and builds an in-memory polyline path for the tracker. It
 * then runs the steps on a background task, paced by the TimeManager and redrawn less often in
 * fast mode. The next prompt appears only after that task and the disposal of its path calculator
 * have finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.PathTracking;
using Autotrack.Models.PathTracking.NextPathPoints;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners.ManualRunners;
using CadPlugin.Common;
using MyLog;
using Ninject;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Runners
{
    public class PathRunner : RunnerBase, IDisposable
    {
        private DrawManager drawManager { get; } = myPlugin.DI.Get<DrawManager>();
        private GlobalSettings settings { get; } = myPlugin.DI.Get<GlobalSettings>();
        private PathTrackerBase tracker { get; }
        private OutlineCalculator calculator { get; }
        private TimeManager timing;
        private System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();

        public PathRunner(Document document, ComplexVehicle vehicle, OutlineCalculator calculator,
            PathTrackerBase tracker) : base(document, vehicle, true)
        {
            this.calculator = calculator;
            this.tracker = tracker;
            timing = new TimeManager();
            timing.RefreshSpeed(vehicle.FrontVehicle.Speed);
            // Keeps the step interval matched to the front vehicle's speed while running.
            vehicle.FrontVehicle.SpeedChanged +=
                () => timing.RefreshSpeed(vehicle.FrontVehicle.Speed);
        }

        public override async Task Start()
        {
            cancelSource = new CancellationTokenSource();
            var tk = cancelSource.Token;
            while (true)
            {
                if (tk.IsCancellationRequested)
                {
                    break;
                }

                string msg = "Wähle Polylinie als Pfad:";
                PromptEntityOptions opts = new PromptEntityOptions(msg);
                opts.SetRejectMessage("Please select a polyline:");
                opts.AddAllowedClass(typeof(Polyline), true);
                // With AllowNone set, pressing Enter returns a non-OK status and ends the loop
                // just like a cancel.
                opts.AllowNone = true;
                PromptEntityResult result = document.Editor.GetEntity(opts);
                if (result.Status != PromptStatus.OK)
                {
                    break;
                }

                List<PolylineVertex<Point2d>> points;
                // Only the vertices are copied out, so the read transaction can close before the
                // move begins.
                using (var tw = document.StartTransaction(true))
                {
                    var polyline = tw.GetObjectRead<Polyline>(result.ObjectId);
                    points = polyline.GetVertices().ToList();
                }

                var pt = vehicle.FrontVehicle.Position.FrontPoint.ToCADPoint();
                // When the vehicle's front point is 0.01 units or more from the first vertex, it
                // becomes the new first vertex, so the path starts at the vehicle instead of
                // jumping.
                if (pt.GetVectorTo(points[0].Point).Length >= 0.01) points.Insert(0, new PolylineVertex<Point2d>(pt));
                Polyline pl = new Polyline();
                pl.AddPoints(points);
                INextPathPoint next = new StepCalculator(vehicle.FrontVehicle, pl);
                tracker.UpdateNextPath(next);
                var t = Task.Factory.StartNew((a) =>
                {
                    int DrawDt1 = 0;
                    while (true)
                    {
                        // The stopwatch measures step time only when pacing is active; in fast
                        // mode it is not restarted.
                        if (!SpeedData.FastCalculation) sw.Restart();
                        if (!tracker.PrepareMove())
                        {
                            break;
                        }

                        vehicle.Move(settings.CurrentMaxStep);
                        calculator.Calculate();
                        drawManager.AddToQueue(vehicle);

                        if (!SpeedData.FastCalculation)
                        {
                            sw.Stop();
                            var endTime = (int) sw.ElapsedMilliseconds;
                            var difference = timing.MoveRate - endTime;
                            // Sleeps away the rest of MoveRate when more than 10 ms remain; for
                            // example, MoveRate 40 with 25 ms spent gives a 15 ms sleep.
                            if (difference > 10) Thread.Sleep(difference);
                            else
                            {
                                // While MoveRate is at most 1 and fast calculation stays off,
                                // sleeps in 300 ms slices and checks the token each time.
                                while (timing.MoveRate <= 1 && !SpeedData.FastCalculation)
                                {
                                    if (tk.IsCancellationRequested)
                                    {
                                        break;
                                    }

                                    Thread.Sleep(300);
                                }
                            }
                        }

                        if (tk.IsCancellationRequested)
                        {
                            break;
                        }

                        DrawDt1++;
                        // In fast mode a full redraw happens on every 51st step (the counter runs
                        // from 0 to 51); otherwise it happens on every step.
                        if (!SpeedData.FastCalculation || DrawDt1 > 50)
                        {
                            DrawDt1 = 0;
                            drawManager.Draw(vehicle);
                        }
                    }

                    drawManager.Draw(vehicle);
                }, TaskCreationOptions.LongRunning, tk);
                // The continuation runs whether the move ends normally, faults or is cancelled.
                // The path calculator is therefore disposed each time, and awaiting the
                // continuation does not rethrow the move's cancellation.
                var t2 = t.ContinueWith(t1 => { next.Dispose(); });
                await t2;
            }
        }

        public override void Stop()
        {
            cancelSource.Cancel();
        }

        public override void Dispose()
        {
            cancelSource?.Cancel();
            sw = null;
        }
    }
}
