/*
 * Lets the user steer the vehicle by picking points. While AutoCAD waits for a point, cursor
 * movements feed a background task that redraws a preview of the vehicle's path to the cursor, and
 * once a point is picked the real vehicle is moved there. Cursor events and the preview task share
 * currentPoint, the drawSet flag and a one-slot semaphore that wakes the task. Each round uses its
 * own tempMovingSource for the preview, while cancelSource ends the whole loop. A cancelled or
 * failed prompt also ends the loop.
 */
using System;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using CadPlugin.Common;
using Ninject;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using MyLog;
using PointTracker = CadPlugin.Common.PointMonitor;
using CAD = CadPlugin.Common.CAD;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Application = System.Windows.Application;

namespace Autotrack.Runners
{
    public class MouseFollowRunner : RunnerBase
    {
        public static void WriteLine(string text, int indent = 0)
        {
        }

        private PointTracker pointTracker;
        private Point2d currentPoint;
        private MouseFollower follower { get; }
        private bool drawSet = false;
        /// <summary>
        /// Starts empty with a maximum of one, so any number of cursor moves between two wakes
        /// collapse into a single pending signal.
        /// </summary>
        private SemaphoreSlim semaphore = new SemaphoreSlim(0, 1);

        public MouseFollowRunner(Document document, MouseFollower follower) : base(document, follower.Vehicle, true)
        {
            this.follower = follower;
        }

        private CancellationTokenSource tempMovingSource;

        public override async Task Start()
        {
            cancelSource = new CancellationTokenSource();
            try
            {
                WriteLine("Mouse follow start");
                pointTracker = PointTracker.Start(this.document.Editor, null);
                PromptPointOptions opts;
                var settings = myPlugin.DI.Get<GlobalSettings>();
                while (true)
                {
                    if (cancelSource.IsCancellationRequested)
                    {
                        break;
                    }

                    opts = new PromptPointOptions("Nächsten Punkt wählen");
                    tempMovingSource = new CancellationTokenSource();

                    // The preview task waits at most 50 ms for a signal and checks the round's
                    // token before and after. It therefore stops within about 50 ms of
                    // tempMovingSource being cancelled, even when the cursor is still.
                    var t = Task.Factory.StartNew(() =>
                    {
                        WriteLine("Runner task start", 1);
                        while (true)
                        {
                            if (tempMovingSource.Token.IsCancellationRequested)
                            {
                                break;
                            }

                            semaphore.Wait(50);
                            WriteLine("New position", 1);
                            if (tempMovingSource.Token.IsCancellationRequested)
                            {
                                break;
                            }

                            // Only a cursor move that changed the point sets drawSet, so wakes
                            // caused by the timeout alone skip the preview.
                            if (drawSet)
                            {
                                drawSet = false;
                                try
                                {
                                    follower.MoveTempToMousePosition(currentPoint);
                                }
                                catch (Exception e)
                                {
                                    MyTraceSource.Warning("Exception: " + e.Message);
                                    // Rethrowing faults the preview task, and the fault surfaces
                                    // at the await below once the point has been picked.
                                    throw;
                                }
                            }
                        }

                        WriteLine("Runner task finished", 1);
                    }, tempMovingSource.Token);

                    pointTracker.CursorMoved += PointTracker_CursorMoved;
                    // Vehicle position tracking and object snaps are switched off only while the
                    // prompt is open and are restored right after, whatever the prompt result.
                    var old = settings.TrackVehiclePosition;
                    settings.TrackVehiclePosition = false;
                    CAD.SystemVariables.SaveCurrentOsnap();
                    CAD.SystemVariables.SetOsnap(CAD.Osnap.None);
                    PromptPointResult res = document.Editor.GetPoint(opts);
                    // Stops the preview before it is awaited; otherwise the task would keep
                    // looping and the await would not return.
                    tempMovingSource.Cancel();
                    CAD.SystemVariables.ApplySavedOsnap();
                    settings.TrackVehiclePosition = old;
                    WriteLine("Point selected...");
                    try
                    {
                        await t;
                        tempMovingSource = null;
                    }
                    catch (AggregateException ae)
                    {
                        ae.Handle(x =>
                        {
                            MyTraceSource.Warning("Exception Temp drawer: " + x.Message);
                            System.Diagnostics.Debug.WriteLine("Exception temp drawer: " + x.Message);
                            return true;
                        });
                    }
                    catch (TaskCanceledException)
                    {
                        System.Diagnostics.Debug.WriteLine("Task canceled.");
                    }
                    catch (Exception e)
                    {
                        System.Diagnostics.Debug.WriteLine("Unexpected exception on MouseFollower!\n" + e.Message);
                    }

                    // Removes the last preview and stops cursor updates before the real move, so
                    // no new preview starts while the vehicle drives.
                    follower.Clear();
                    pointTracker.CursorMoved -= PointTracker_CursorMoved;
                    if (res.Status == PromptStatus.OK)
                    {
                        // The real move receives cancelSource's token, so Stop also interrupts a
                        // move in progress.
                        await follower.MoveSourceVehicleToPosition(res.Value.To2d(), SpeedData, cancelSource.Token);
                    }
                    else
                    {
                        break;
                    }
                }
            }
            finally
            {
                WriteLine("Mouse finished.");
                pointTracker.CursorMoved -= PointTracker_CursorMoved;
                pointTracker.Dispose();
                pointTracker = null;
            }
        }

        public override void Stop()
        {
            tempMovingSource?.Cancel();
            cancelSource?.Cancel();
        }

        private void PointTracker_CursorMoved(Point3d obj)
        {
            var xy = pointTracker.CurrentPoint.To2d();

            var deltax = xy.X - currentPoint.X;
            var deltay = xy.Y - currentPoint.Y;
            // Moves shorter than about 0.0316 units are ignored because the squared distance is
            // compared with 0.001. For example, a move of (0.02, 0.02) gives 0.0008 and is
            // dropped.
            if (deltax * deltax + deltay * deltay < 0.001) return;
            currentPoint = xy;
            drawSet = true;
            // Cancels a preview that is still being calculated, so the task can start over with
            // the newer point.
            follower.PositionUpdated();
            // Releasing only at count 0 keeps the semaphore within its maximum of one.
            if (semaphore.CurrentCount == 0) semaphore.Release();
        }

        public override void Dispose()
        {
            tempMovingSource?.Cancel();
            follower.Dispose();
            semaphore.Dispose();
            semaphore = null;
        }
    }
}
