using System;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Trucks;
using MyUtilities.Geometry;

namespace Autotrack.Models.VehicleBuilders.Builders.TruckBuilders
{
    /// <summary>
    /// Common part of the steered units: the position starts at the front axle, the vehicle is a
    /// Truck. Each builder sets its measures with Set(...).
    /// </summary>
    [Serializable]
    public abstract class SteeredBuilderBase : TruckBuilderBase
    {
        protected SteeredBuilderBase()
        {
            FrontAxlesCount = 1;
        }

        /// <summary>
        /// Measures in metres; the axle widths run between tire centres.
        /// </summary>
        public void Set(double frontLength, double wheelBase, double rearLength, double maxWidth, double maxSteerDeg,
            double rearAttachDistance, double tireLength, double tireWidth, params RearAxleType[] rearAxles)
        {
            Dimensions.FrontLength = frontLength;
            Dimensions.WheelBase = wheelBase;
            Dimensions.RearLength = rearLength;
            Dimensions.MaxWidth = maxWidth;
            Dimensions.MaxSteerAngleDeg = maxSteerDeg;
            Dimensions.FrontTireLength = Dimensions.RearTireLength = tireLength;
            Dimensions.FrontTireWidth = Dimensions.RearTireWidth = tireWidth;
            Dimensions.FrontAxleWidth = maxWidth - tireWidth;
            Dimensions.RearAxleWidth = maxWidth - tireWidth;
            Dimensions.AckermannWheelbase = wheelBase;
            Dimensions.RearAttachDistance = rearAttachDistance;
            SetRearAxles(rearAxles.Length == 0 ? new[] { RearAxleType.SingleWheel } : rearAxles);
        }

        public override CurrentPosition CreatePosition(Dimensions dimensions, Vector2d initialDirection, Point2d initialPosition) =>
            new CurrentPosition(dimensions) { Direction = initialDirection, Position = initialPosition };

        public override Vehicle CreateVehicle(VehicleModels.Geometry gm, CurrentPosition position) =>
            new Vehicles.Truck(position, position.Dimensions, gm);
    }

    /// <summary>
    /// Tractor unit (semi-trailer truck): the fifth wheel lies in front of the rear axle.
    /// </summary>
    [Serializable]
    public class TruckBuilder : SteeredBuilderBase
    {
        public TruckBuilder()
        {
            Name = "Sattelzugmaschine";
            Set(1.45, 3.8, 1.0, 2.55, 40, 0.53, Helpers.TireCalculatorHelper.DefaultTruckTireLength, Helpers.TireCalculatorHelper.DefaultTruckTireWidth, RearAxleType.DoubleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new TruckDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<TruckBuilder>();
    }

    /// <summary>
    /// Rigid truck with a box body; a drawbar trailer hangs on the coupling behind the body.
    /// </summary>
    [Serializable]
    public class TruckBoxBuilder : SteeredBuilderBase
    {
        public TruckBoxBuilder()
        {
            Name = "Lkw";
            Set(1.5, 5.3, 2.7, 2.55, 40, -3.1, Helpers.TireCalculatorHelper.DefaultTruckTireLength, Helpers.TireCalculatorHelper.DefaultTruckTireWidth, RearAxleType.DoubleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new TruckBoxDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<TruckBoxBuilder>();
    }

    [Serializable]
    public class CarBuilder : SteeredBuilderBase
    {
        public CarBuilder()
        {
            Name = "Pkw";
            Set(0.95, 2.85, 1.1, 1.8, 40, -1.1, Helpers.TireCalculatorHelper.DefaultCarTireLength, Helpers.TireCalculatorHelper.DefaultCarTireWidth);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new CarDrawer(v, drawRearAttach);
        public override IBuilder DeepClone() => Clone<CarBuilder>();
    }

    /// <summary>
    /// Bus; for an articulated bus the joint lies behind the rear axle.
    /// </summary>
    [Serializable]
    public class BusBuilder : SteeredBuilderBase
    {
        public BusBuilder()
        {
            Name = "Bus";
            Set(2.7, 6.0, 3.3, 2.55, 45, -3.3, Helpers.TireCalculatorHelper.DefaultTruckTireLength, Helpers.TireCalculatorHelper.DefaultTruckTireWidth, RearAxleType.DoubleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null) => new BusDrawer(v);
        public override IBuilder DeepClone() => Clone<BusBuilder>();
    }
}
