/*
 * Leaves a trail of cloned vehicles along a temporary move, dropping a copy each time the
 * accumulated step length exceeds the vehicle's length plus 0.2. PrepareMove deletes the clones
 * from the previous move through the factory and resets the distances, so it belongs before each
 * new move.
 */
using Autotrack.Models;
using Autotrack.Models.Drawing;
using Autotrack.Models.VehicleBuilders;
using Autotrack.Models.VehicleModels;
using Ninject;
using System.Collections.Generic;
using System.Linq;

namespace Autotrack.Runners.MouseFollowRunners
{
    public class TempVehicleWithoutOutline : ITempVehicleDrawingPath
    {
        public bool DrawOutline => false;
        private ComplexBuilderFactory factory { get; }
        private ComplexBuilder builder { get; }
        private DrawManager drawManager { get; }
        List<ComplexVehicle> vehicles { get; } = new List<ComplexVehicle>();

        /// <summary>
        /// Creates an instance of redrawing vehicle
        /// </summary>
        public TempVehicleWithoutOutline(ComplexBuilderFactory factory, ComplexBuilder builder, ComplexVehicle source)
        {
            this.factory = factory;
            this.builder = builder;
            this.drawManager = myPlugin.DI.Get<DrawManager>();
            // Replaces the default of 100 so that clones are spaced about one vehicle length
            // apart.
            drawDistance = source.TotalLength + 0.2;
        }

        public void PrepareMove()
        {
            foreach (var item in vehicles)
                factory.DeleteComplexVehicle(item);
            vehicles.Clear();

            currentDistance = 0.0;
            totalDistance = 0.0;
        }

        double totalDistance = 0, currentDistance = 0;
        double drawDistance = 100.0;
        public void PerformStep(double step, ComplexVehicle temp)
        {
            totalDistance += step;
            currentDistance += step;
            // Example: for a 10 m vehicle, a clone is made once more than 10.2 of step length has
            // built up. Resetting to 0 drops any overshoot beyond that.
            if (currentDistance > drawDistance)
            {
                if (vehicles.Count > 0)
                {
                    // The previous clone is redrawn before the new one is added after it.
                    drawManager.Draw(vehicles.Last(), DrawParts.All);
                }

                currentDistance = 0.0;
                var newVehicle = factory.CreateClone(temp, builder);
                vehicles.Add(newVehicle);
                drawManager.Draw(vehicles.Last(), DrawParts.All);
            }
        }
    }
}
