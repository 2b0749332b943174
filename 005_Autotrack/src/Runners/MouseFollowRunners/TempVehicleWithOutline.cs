/*
 * Draws the whole temporary vehicle on each step once a warm-up count is passed. PrepareMove sets
 * the counter to 30 and the threshold to 90, so drawing begins on the 61st step after it.
 */
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.VehicleModels;
using Ninject;

namespace Autotrack.Runners.MouseFollowRunners
{
    public class TempVehicleWithOutline : ITempVehicleDrawingPath
    {
        public bool DrawOutline => true;
        private DrawManager drawManager { get; }

        public TempVehicleWithOutline()
        {
            this.drawManager = myPlugin.DI.Get<DrawManager>();
        }

        private int counter;
        private int counterTreshold;

        public void PerformStep(double step, ComplexVehicle temp)
        {
            counter++;
            // Before the first PrepareMove both fields are 0, so the first step already draws.
            if (counter > counterTreshold)
            {
                this.drawManager.Draw(temp, DrawParts.All);
            }
        }

        public void PrepareMove()
        {
            counter = 30;
            counterTreshold = 90;
        }
    }
}
