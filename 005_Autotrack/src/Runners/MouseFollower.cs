/*
 * Provides the two movements of mouse-follow mode. MoveTempToMousePosition clones the vehicle,
 * drives the clone along a straight path to the cursor and keeps it as the current preview,
 * optionally with its outline drawn as two polylines. That preview stays until a newer one, Clear
 * or Dispose removes it. MoveSourceVehicleToPosition drives the real vehicle to a picked point,
 * pacing steps by the runner's timing and thinning redraws in fast mode. Both moves restart the
 * same move limiter, which can end a move early, and source lets a cursor change cancel the
 * preview being calculated.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.Drawing.NonVehicleDrawers;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.PathTracking;
using Autotrack.Models.PathTracking.NextPathPoints;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners.ManualRunners;
using Autotrack.Runners.MouseFollowRunners;
using Ninject;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autotrack.Runners
{
    public class MouseFollower : IDisposable
    {
        public bool IsDisposed { get; private set; }
        public ComplexBuilder Builder { get; }
        public ComplexVehicle Vehicle { get; }
        private ComplexBuilderFactory factory { get; } = myPlugin.DI.Get<ComplexBuilderFactory>();
        private ThreadManager thread { get; } = myPlugin.DI.Get<ThreadManager>();
        private GlobalSettings settings { get; } = myPlugin.DI.Get<GlobalSettings>();
        private OutlineCalculator calculator { get; }
        private PathTrackerBase tracker { get; }
        private DrawManager drawManager { get; } = myPlugin.DI.Get<DrawManager>();
        private Document doc { get; }

        /// <summary>
        /// Allows one preview calculation at a time; a second call waits until the first releases
        /// it.
        /// </summary>
        private SemaphoreSlim semaphore = new SemaphoreSlim(1, 1);

        public MouseFollower(Document doc, ComplexBuilder builder, ComplexVehicle vehicle,
            OutlineCalculator calculator, PathTrackerBase tracker)
        {
            Builder = builder;
            Vehicle = vehicle;
            this.doc = doc;
            this.calculator = calculator;
            this.tracker = tracker;
            moveLimiter = new LimitedTempMove(vehicle);
            tempDrawer = new TempVehicleWithOutline();
        }

        public void SetTempDrawingPath(ITempVehicleDrawingPath d)
        {
            // Replaces the TempVehicleWithOutline strategy set in the constructor; its DrawOutline
            // flag decides whether previews get an outline.
            tempDrawer = d;
        }

        public void SetMoveLimiter(ITemporaryMoveLimiter limiter)
        {
            // Replaces the LimitedTempMove default, and the replacement is restarted by both
            // preview and real moves.
            moveLimiter = limiter;
        }

        public void PositionUpdated()
        {
            // Has an effect only while a preview is being calculated, because source is null
            // outside MoveTempToMousePosition.
            source?.Cancel();
        }

        public void MoveTempToMousePosition(Point2d pt)
        {
            if (semaphore.CurrentCount > 1 || semaphore.CurrentCount < 0)
                System.Diagnostics.Debug.WriteLine($"Too many tasks are blocked {semaphore.CurrentCount}");

            semaphore.Wait();
            try
            {
                // A fresh source is created per preview inside the lock, so PositionUpdated
                // cancels exactly the calculation in flight.
                source = new CancellationTokenSource();
                var t = source.Token;
                tempDrawer.PrepareMove();
                ToMousePosition(pt, t);
            }
            finally
            {
                source = null;
                semaphore.Release();
            }
        }

        public async Task MoveSourceVehicleToPosition(Point2d pt, RunnerSpeedData speedData, CancellationToken tk)
        {
            // The path runs from the front vehicle's front point straight to the picked point.
            var next =
                new PointCalculator().SetPoints(Vehicle.First().Position.FrontPoint.ToCADPoint(), pt);
            tracker.UpdateNextPath(next);
            // In fast mode dt counts steps between redraws. Starting at -20, it reaches 0 on step
            // 20 and jumps to 151, so step 21 draws and resets it to 40. From then on every 111th
            // step draws (40 to 151). Outside fast mode every step draws.
            int dt = -20;
            int DrawDt1 = 40;
            int DrawDt2 = 150;
            moveLimiter.StartMove();
            thread.RunOnUiThread(() => Application.UpdateScreen());

            double step = settings.CurrentMaxStep;
            while (true)
            {
                speedData.Prepare();
                // The tracker returns false once the path is used up, which ends the move.
                if (!tracker.PrepareMove())
                {
                    break;
                }

                Vehicle.Move(step);
                calculator.Calculate();
                drawManager.AddToQueue(Vehicle);
                if (!moveLimiter.PerformStep(step))
                {
                    break;
                }

                if (!speedData.FastCalculation)
                {
                    speedData.Sw.Stop();
                    var endTime = (int) speedData.Sw.ElapsedMilliseconds;
                    // Waits out the rest of MoveRate when more than 10 ms remain; for example,
                    // MoveRate 50 with 32 ms spent gives an 18 ms delay.
                    var difference = speedData.Timing.MoveRate - endTime;
                    if (difference > 10) await Task.Delay(difference);
                    else
                    {
                        // While MoveRate is at most 1 and fast calculation stays off, waits in 300
                        // ms slices and checks the token each time.
                        while (speedData.Timing.MoveRate <= 1 && !speedData.FastCalculation)
                        {
                            if (tk.IsCancellationRequested)
                            {
                                break;
                            }

                            await Task.Delay(300);
                        }
                    }
                }

                if (tk.IsCancellationRequested)
                {
                    break;
                }

                dt++;
                if (!speedData.FastCalculation || dt > DrawDt2)
                {
                    dt = DrawDt1;
                    drawManager.Draw(Vehicle);
                    thread.RunOnUiThread(() => Application.UpdateScreen());
                }
                else if (dt == 0) dt = DrawDt2 + 1;
            }

            // A final draw shows the last position even when fast mode skipped the redraws before
            // it.
            drawManager.Draw(Vehicle);
        }


        private void ToMousePosition(Point2d pt, CancellationToken token)
        {
            var cVehicle = factory.CreateClone(Vehicle, Builder);
            // History is switched off for the clone, since it only serves as a preview.
            cVehicle.KeepHistory = false;
            var path =
                new MiddlePathTracker(cVehicle,
                    new PointCalculator().SetPoints(cVehicle.First().Position.FrontPoint.ToCADPoint(), pt));
            var calculator = tempDrawer.DrawOutline ? new OutlineCalculator(cVehicle) : null;

            var drawer = tempDrawer.DrawOutline ? new OutlineDrawer(cVehicle.First(), calculator) : null;
            if (drawer != null)
                factory.AddDrawers(cVehicle, cVehicle.First(), drawer);
            var tempData = new TemporaryVehicleData(doc)
            {
                Vehicle = cVehicle, Path = path, Outline = calculator
            };

            // The preview uses the low-precision step rather than the real move's CurrentMaxStep.
            double step = settings.PrecisionStep(MovePrecision.LowPrecision);
            moveLimiter.StartMove();
            while (true)
            {
                // The token is checked between every stage, so a newer cursor position aborts the
                // clone's run quickly.
                if (token.IsCancellationRequested)
                {
                    break;
                }

                if (!path.PrepareMove())
                {
                    break;
                }

                if (token.IsCancellationRequested)
                {
                    break;
                }

                cVehicle.Move(step);
                if (token.IsCancellationRequested)
                {
                    break;
                }

                calculator?.Calculate();
                if (!moveLimiter.PerformStep(step))
                {
                    break;
                }

                tempDrawer.PerformStep(step, cVehicle);
            }

            // Any earlier preview is deleted before this one is kept or discarded, so at most one
            // preview remains.
            if (last != null)
            {
                factory.DeleteComplexVehicle(last.Vehicle);
                last.Dispose(thread);
                last = null;
            }

            // A cancelled preview is thrown away; the runner's task calls again with the newer
            // point.
            if (token.IsCancellationRequested)
            {
                factory.DeleteComplexVehicle(cVehicle);
                tempData.Dispose(thread);
            }
            else
            {
                last = tempData;
                drawManager.Draw(cVehicle);
                if (token.IsCancellationRequested) return;

                if (calculator != null)
                {
                    // The outline polylines are created in a transaction on the UI thread. Their
                    // ids are stored in last so that disposing the preview can reach them too.
                    Action act = () =>
                    {
                        using (var ts = doc.StartTransaction())
                        {
                            var pl2 = ts.CreateEntity<Polyline>();
                            pl2.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Orange);
                            pl2.LineWeight = Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight035;
                            pl2.AddPoints(calculator.GetAllPoints(Side.Left));
                            var pl = ts.CreateEntity<Polyline>();
                            pl.Color = Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Orange);
                            pl.LineWeight = Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight035;
                            pl.AddPoints(calculator.GetAllPoints(Side.Right));
                            last.Left = pl2.Id;
                            last.Right = pl.Id;
                            ts.Commit();
                        }
                    };
                    thread.RunOnUiThread(act);
                }
            }
        }

        public void Clear()
        {
            if (last != null)
            {
                var fac = myPlugin.DI.Get<ComplexBuilderFactory>();
                fac.DeleteComplexVehicle(last.Vehicle);
                last.Dispose(thread);
                last = null;
            }
        }

        private TemporaryVehicleData last;

        public void Dispose()
        {
            IsDisposed = true;
            if (last != null)
            {
                var fac = myPlugin.DI.Get<ComplexBuilderFactory>();
                fac.DeleteComplexVehicle(last.Vehicle);
                last.Dispose(thread);
            }
        }

        private CancellationTokenSource source;
        private ITemporaryMoveLimiter moveLimiter;
        private ITempVehicleDrawingPath tempDrawer;
    }
}
