using Autotrack.Models;
using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;

namespace Autotrack.Runners.MouseFollowRunners
{
    public interface ITempVehicleDrawingPath
    {
        /// <summary>
        /// When false the temporary vehicle moves without drawing its outline.
        /// </summary>
        bool DrawOutline { get; }

        /// <summary>
        /// Advances the temporary vehicle by one step of the given length; PrepareMove must run
        /// first.
        /// </summary>
        void PerformStep(double step, ComplexVehicle temp);

        /// <summary>
        /// This method takes data from original vehicle, and translate
        /// them to the TEMP vehicle, that is being drawn.
        /// </summary>
        void PrepareMove();
    }
}
