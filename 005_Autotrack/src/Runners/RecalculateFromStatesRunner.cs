/*
 * Replays a vehicle's recorded states from the first up to a chosen state, recalculating the
 * outline at each one. It first resets the vehicle to the first state, restarts the calculator and
 * deletes the other drawings. A background task then steps through the states while a modal
 * progress window blocks the calling thread. The user can cancel from that window. Afterwards the
 * states after the last one reached are removed and the vehicle is drawn again.
 */
using System.Linq;
using System.Threading.Tasks;
using Autodesk.AutoCAD.ApplicationServices;
using Autotrack.Views;
using Autotrack.Models;
using Autotrack.Helpers;
using System.Threading;
using Ninject;
using Autotrack.Models.Drawing;
using Autotrack.Models.OutlineCalculations;
using Autotrack.Models.VehicleModels;
using Autotrack.Models.VehicleModels.States;

namespace Autotrack.Runners
{
    public class RecalculateFromStatesRunner : Notify
    {
        public int LastState { get; private set; }

        public void RecalculateToState(Document doc, ComplexVehicle vehicle, ComplexVehicleState finalState, OutlineCalculator calculator)
        {
            var drawer = myPlugin.DI.Get<DrawManager>();
            var states = vehicle.StateManager;
            vehicle.SetState(states.First());
            calculator.Restart();

            var nonV = drawer.GetAllNonVehicleDrawers(vehicle);
            foreach (var item in nonV) item.Delete(doc);
            // The loop stops before finalIndex, so the final state itself is not recalculated.
            int finalIndex = states.GetIndexOf(finalState);
            var progress = new ProgressWindow(finalIndex);
            var source = new CancellationTokenSource();
            Task runner = new Task(() =>
            {
                try
                {
                    int i;
                    for (i = 0; i < finalIndex; i++)
                    {
                        var state = states[i];
                        vehicle.SetState(state);
                        calculator.Calculate();

                        drawer.AddToQueue(vehicle);
                        // Every state is queued for drawing, but a full draw happens only on every
                        // 70th state (0, 70, 140, ...).
                        if (i % 70 == 0) drawer.Draw(vehicle, DrawParts.All);
                        
                        progress.AddStep(1);
                        // Cancellation is checked after each state, so the state just processed is
                        // kept.
                        if (source.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    // Example: with finalIndex 5 and no cancellation, i ends at 5 and states from
                    // index 6 on are removed. If cancelled at i = 2, states from index 3 on are
                    // removed.
                    vehicle.StateManager.DeleteFromIndex(i + 1);
                }
                finally
                {
                    var t = myPlugin.DI.Get<ThreadManager>();
                    // This runs even if the loop throws, so the dialog always closes and
                    // ShowDialog returns. It blocks until the UI thread has closed the window.
                    t.RunOnUiThreadAsync(() => progress.Close()).GetAwaiter().GetResult();
                }
            }, source.Token);
            
            runner.Start();
            progress.StopExecution += () => source.Cancel();
            // ShowDialog blocks here until the task's finally closes the window; Wait then
            // rethrows any exception from the task.
            progress.ShowDialog();
            runner.Wait();

            drawer.Draw(vehicle, DrawParts.All);
        }
    }
}
