using Autotrack.Models.VehicleModels;

namespace Autotrack.Models.Vehicles
{
    /// <summary>
    /// A steered unit (truck, van, bus, car).
    /// </summary>
    public class Truck : Vehicle
    {
        public Truck(CurrentPosition position, Dimensions dimensions, Geometry geometry) : base(position, dimensions, geometry) { }
    }

    /// <summary>
    /// A towed unit; it is not steered, it follows its hitch.
    /// </summary>
    public class Trailer : Vehicle
    {
        public Trailer(CurrentPosition position, Dimensions dimensions, Geometry geometry) : base(position, dimensions, geometry) { }

        public override void Steer(double deg) => base.Steer(0);
    }

    /// <summary>
    /// The drawbar with the turntable axle of a drawbar trailer, towed as a unit of its own.
    /// </summary>
    public class ConnectionTrailer : Trailer
    {
        public ConnectionTrailer(CurrentPosition position, Dimensions dimensions, Geometry geometry) : base(position, dimensions, geometry) { }
    }
}
