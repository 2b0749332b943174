/*
 * Drives the vehicle continuously on a background loop. Every MoveRate milliseconds, scaled by
 * TimeScale, it moves the vehicle by the TimeManager's MoveDistance, recalculates the outline and
 * redraws. When the vehicle is not moving, only a steering change since the last tick causes a
 * redraw, and only of the wheels. Speed change events refresh the TimeManager, and Stop
 * unsubscribes, cancels and then blocks until the loop task has ended.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners.ManualRunners;
using MyLog;
using Ninject;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autotrack.Runners
{
    public class ManualRunner : RunnerBase, IDisposable
    {
        /// <summary>
        /// Divisor applied to every wait slice: 2 halves the real time between ticks and 0.5
        /// doubles it.
        /// </summary>
        public static double TimeScale { get; set; } = 1;
        private Task current = null;
        private ThreadManager thread { get; } = myPlugin.DI.Get<ThreadManager>();
        private DrawManager drawManager { get; } = myPlugin.DI.Get<DrawManager>();
        private OutlineCalculator calculator { get; }
        private TimeManager timing { get; }
        private bool steerChanged = false;


        public ManualRunner(Document document, ComplexVehicle vehicle, OutlineCalculator calc) : base(document, vehicle, false)
        {
            timing = new TimeManager();
            var v = vehicle.FrontVehicle;
            timing.RefreshSpeed(v.Speed);
            v.SpeedChanged += V_SpeedChanged;
            calculator = calc;
            // Set by the vehicle's event and consumed by the loop, so a steering change made while
            // standing still is drawn once, on the next tick.
            vehicle.SteerChanged += () => steerChanged = true;
        }


        private void V_SpeedChanged()
        {
            timing.RefreshSpeed(vehicle.First().Speed);
        }

        public void SingleStep()
        {
        }

        public override async Task Start()
        {
            cancelSource = new CancellationTokenSource();
            var tk = cancelSource.Token;
            current = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    int dt = 25;
                    int this_dt = 0;
                    // Each tick is waited out in slices of at most 25 ms so cancellation is
                    // noticed quickly. With MoveRate 60 the slices are 25, 25 and 10 ms (this_dt
                    // goes to 25, 50 and 75), and at TimeScale 2 they become 12, 12 and 5.
                    do
                    {
                        if (tk.IsCancellationRequested)
                        {
                            break;
                        }

                        int DT = (this_dt + dt) > timing.MoveRate ? timing.MoveRate - this_dt : dt;
                        DT = (int) (DT / TimeScale);
                        Task.Delay(DT).Wait();
                        this_dt += dt;
                    } while (this_dt <= timing.MoveRate);

                    if (tk.IsCancellationRequested)
                        return;

                    if (timing.Speed.IsMoving)
                    {
                        vehicle.Move(timing.MoveDistance);
                        try
                        {
                            calculator.Calculate();
                        }
                        catch (Exception e)
                        {
                            // A failed outline calculation ends the loop task, so the await in
                            // Start completes and the runner stays stopped.
                            MessageBox.Show("Error occured. Manual runner is stopped.");
                            MyTraceSource.Error($"Manual runner error. It is stoped." + e);
                            return;
                        }

                        drawManager.Draw(vehicle);
                    }
                    else if (steerChanged)
                    {
                        steerChanged = false;
                        drawManager.Draw(vehicle, DrawParts.Wheels);
                    }
                }
            });
            await current;
        }

        public override void Dispose()
        {
        }

        public override void Stop()
        {
            var first = vehicle?.First();
            if (first != null) first.SpeedChanged -= V_SpeedChanged;
            cancelSource.Cancel();
            // Blocks the caller until the loop has seen the token and returned.
            current?.Wait();
        }
    }
}
