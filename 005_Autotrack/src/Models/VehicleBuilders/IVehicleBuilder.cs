using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Parts;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleModels;
using Autotrack.Runners;
using MyUtilities.Geometry;
using System.Collections.Generic;
using System.ComponentModel;

namespace Autotrack.Models.VehicleBuilders
{
    /// <summary>
    /// interface for every vehicle without trailer tied to standards
    /// </summary>
    public interface IVehicleBuilder : IBuilder
    {
        /// <summary>
        /// Builder for a single vehicle; it controls its axle layout, geometry, position and
        /// drawer.
        /// </summary>
        string Name { get; }
        string Description { get; }

        int FrontAxlesCount { get; }
        IReadOnlyList<RearAxleType> RearAxles { get; }

        /// <summary>
        /// Rear axles are ordered; SetRearAxles replaces the whole list, AddRearAxle appends to it.
        /// </summary>
        void AddRearAxle(RearAxleType at);
        void SetRearAxles(params RearAxleType[] ats);
        void ClearRearAxles();

        /// <summary>
        /// frontVehicle is passed for trailers, to draw relative to the unit pulling them.
        /// </summary>
        VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null);
        Geometry GetGeometry();

        /// <summary>
        /// ensures the geometry has correct number of axles
        /// </summary>
        void AssignGeometry(Geometry g);
        
        /// <summary>
        /// Ensures the CurrPos is using valid attach distance, mostly
        /// for trailers.
        /// </summary>
        CurrentPosition CreatePosition(Dimensions dimensions, Vector2d initialDirection, Point2d initialPosition);
        /// <summary>
        /// Creates a vehicle with a geometry in a config, and position in other position.
        /// </summary>
        Vehicle CreateVehicle(Geometry gm, CurrentPosition position);

        /// <summary>
        /// axleIndex counts within the front or rear axle group; the result is an offset from the
        /// vehicle position.
        /// </summary>
        Vector2d GetFrontWheelPosition(int axleIndex, Side side);

        Vector2d GetRearWheelPosition(int axleIndex, Side side);

    }
}
