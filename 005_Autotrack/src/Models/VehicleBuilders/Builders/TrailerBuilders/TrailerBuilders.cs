using System;
using Autotrack.Helpers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Trailers;
using MyUtilities.Geometry;
using Newtonsoft.Json;

namespace Autotrack.Models.VehicleBuilders.Builders.TrailerBuilders
{
    /// <summary>
    /// Common part of the towed units: the position starts at the hitch, the vehicle is a Trailer.
    /// </summary>
    [Serializable]
    public abstract class TowedBuilderBase : TrailerBuilderBase
    {
        /// <summary>
        /// Measures in metres from the hitch: frontLength is where the body begins (negative:
        /// behind the hitch), wheelBase reaches the middle of the axle group.
        /// </summary>
        public void Set(double frontLength, double wheelBase, double rearLength, double maxWidth,
            double rearAttachDistance, params RearAxleType[] rearAxles)
        {
            Dimensions.FrontLength = frontLength;
            Dimensions.WheelBase = wheelBase;
            Dimensions.RearLength = rearLength;
            Dimensions.MaxWidth = maxWidth;
            Dimensions.FrontTireLength = Dimensions.RearTireLength = TireCalculatorHelper.DefaultTrailerTireLength;
            Dimensions.FrontTireWidth = Dimensions.RearTireWidth = TireCalculatorHelper.DefaultTrailerTireWidth;
            Dimensions.FrontAxleWidth = maxWidth - Dimensions.FrontTireWidth;
            Dimensions.RearAxleWidth = maxWidth - Dimensions.RearTireWidth;
            Dimensions.AckermannWheelbase = wheelBase;
            Dimensions.RearAttachDistance = rearAttachDistance;
            SetRearAxles(rearAxles);
        }

        public override CurrentPosition CreatePosition(Dimensions dimensions, Vector2d initialDirection, Point2d initialPosition) =>
            new CurrentPosition(dimensions) { Direction = initialDirection, Position = initialPosition };

        public override Vehicle CreateVehicle(VehicleModels.Geometry gm, CurrentPosition position) =>
            new Vehicles.Trailer(position, position.Dimensions, gm);
    }

    /// <summary>
    /// Semi-trailer on the fifth wheel of a tractor.
    /// </summary>
    [Serializable]
    public class SemiTrailerBuilder : TowedBuilderBase
    {
        public SemiTrailerBuilder()
        {
            Name = "Sattelauflieger";
            Set(1.6, 7.75, 4.03, 2.55, -4.03, RearAxleType.SingleWheel, RearAxleType.SingleWheel, RearAxleType.SingleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new SemiTrailerDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<SemiTrailerBuilder>();
    }

    /// <summary>
    /// Centre-axle trailer: the body begins behind the hitch, at the end of the drawbar.
    /// </summary>
    [Serializable]
    public class LongTrailerBuilder : TowedBuilderBase
    {
        public LongTrailerBuilder()
        {
            Name = "Zentralachsanhänger";
            Set(-1.8, 5.6, 3.0, 2.55, -3.0, RearAxleType.SingleWheel, RearAxleType.SingleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new LongTrailerDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<LongTrailerBuilder>();
    }

    /// <summary>
    /// Rear car of an articulated bus, hung on the joint behind the front car.
    /// </summary>
    [Serializable]
    public class BusTrailerBuilder : TowedBuilderBase
    {
        public BusTrailerBuilder()
        {
            Name = "Gelenkbus-Nachläufer";
            Set(-1.2, 5.9, 2.9, 2.55, -2.9, RearAxleType.DoubleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new BusTrailerDrawer(v, frontVehicle);
        public override IBuilder DeepClone() => Clone<BusTrailerBuilder>();
    }

    /// <summary>
    /// Drawbar trailer: a turntable front axle on a drawbar of ConnectionLength, built as two
    /// units: the drawbar with its axle (AdditionalBuilder, a ConnectionTrailer) and the body on it.
    /// </summary>
    [Serializable]
    public class TrailerBuilder : TowedBuilderBase, IMultiTrailerBuilder
    {
        public TrailerBuilder()
        {
            Name = "Anhänger";
            Dimensions = new TrailerDimensions { ConnectionLength = 2.2 };
            Set(1.0, 4.6, 2.05, 2.55, -2.05, RearAxleType.SingleWheel);
        }

        public override int NumberOfBuilders => 2;

        [JsonIgnore]
        public TrailerBuilderBase AdditionalBuilder { get; set; }

        /// <summary>
        /// The drawbar unit is made from this trailer's measures just before a vehicle is built.
        /// </summary>
        public override void BeforeCreate(BuilderBase previousBuilder)
        {
            var connection = new ConnectionTrailerBuilder();
            var d = connection.Dimensions;
            d.WheelBase = ((TrailerDimensions)Dimensions).ConnectionLength;
            d.AckermannWheelbase = d.WheelBase;
            d.MaxWidth = 0.1;
            d.RearAxleWidth = Dimensions.FrontAxleWidth;
            d.RearTireLength = Dimensions.FrontTireLength;
            d.RearTireWidth = Dimensions.FrontTireWidth;
            connection.SetRearAxles(RearAxleType.SingleWheel);
            AdditionalBuilder = connection;
        }

        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new LongTrailerDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<TrailerBuilder>();
    }

    /// <summary>
    /// The drawbar and turntable axle of a drawbar trailer (made by TrailerBuilder).
    /// </summary>
    [Serializable]
    public class ConnectionTrailerBuilder : TowedBuilderBase
    {
        public ConnectionTrailerBuilder()
        {
            Name = "Deichsel";
        }
        public override Vehicle CreateVehicle(VehicleModels.Geometry gm, CurrentPosition position) =>
            new Vehicles.ConnectionTrailer(position, position.Dimensions, gm);
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new ConnectionTrailerDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<ConnectionTrailerBuilder>();
    }
}
