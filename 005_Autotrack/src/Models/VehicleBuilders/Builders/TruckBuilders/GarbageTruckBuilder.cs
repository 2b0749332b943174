/*
 * Configures a truck builder with fixed dimension sets for two standard versions and produces a
 * truck vehicle drawn by TruckDrawer. The constructor applies the 2020 set. Each set writes all
 * dimensions first and then sets a single SingleWheel rear axle, which makes BuilderBase recompute
 * the Ackermann wheelbase from the final values. Positions and vehicles are created from the
 * dimensions passed in, not from this builder's own.
 */
using System;
using Autotrack.Helpers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Trucks;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;

namespace Autotrack.Models.VehicleBuilders.Builders.TruckBuilders
{
    [Serializable]
    public class GarbageTruckBuilder : TruckBuilderBase
    {
        public GarbageTruckBuilder()
        {
            Name = "Garbage truck";
            SetDimensionsForStandard2020();
        }

        /// <summary>
        /// Same values as the 2020 set except MaxWidth 2.5 instead of 2.55, which also narrows both
        /// axle widths.
        /// </summary>
        public void SetDimensionsForStandard2001()
        {
            Dimensions.FrontLength = 1.36;
            Dimensions.FrontTireLength = TireCalculatorHelper.DefaultTruckTireLength;
            Dimensions.FrontTireWidth = TireCalculatorHelper.DefaultTruckTireWidth;
            Dimensions.RearTireLength = Dimensions.FrontTireLength;
            Dimensions.RearTireWidth = Dimensions.FrontTireWidth;
            Dimensions.RearLength = 2.38;
            Dimensions.MaxWidth = 2.5;
            Dimensions.WheelBase = 3.9;
            Dimensions.MaxSteerAngleDeg = 35;
            // Axle width is body width minus tire width, so with half the axle width as
            // wheel-centre offset the outer tire edge ends at half the body width.
            Dimensions.FrontAxleWidth = Dimensions.MaxWidth - Dimensions.FrontTireWidth;
            Dimensions.RearAxleWidth = Dimensions.MaxWidth - Dimensions.RearTireWidth;
            Dimensions.AckermannWheelbase = Dimensions.WheelBase;
            Dimensions.RearAttachDistance = 0.73;
            SetRearAxles(RearAxleType.SingleWheel);
        }

        public void SetDimensionsForStandard2020()
        {
            Dimensions.FrontLength = 1.36;
            Dimensions.FrontTireLength = TireCalculatorHelper.DefaultTruckTireLength;
            Dimensions.FrontTireWidth = TireCalculatorHelper.DefaultTruckTireWidth;
            Dimensions.RearTireLength = Dimensions.FrontTireLength;
            Dimensions.RearTireWidth = Dimensions.FrontTireWidth;
            Dimensions.RearLength = 2.38;
            Dimensions.MaxWidth = 2.55;
            Dimensions.WheelBase = 3.9;
            Dimensions.MaxSteerAngleDeg = 35;
            Dimensions.FrontAxleWidth = Dimensions.MaxWidth - Dimensions.FrontTireWidth;
            Dimensions.RearAxleWidth = Dimensions.MaxWidth - Dimensions.RearTireWidth;
            Dimensions.AckermannWheelbase = Dimensions.WheelBase;
            Dimensions.RearAttachDistance = 0.73;
            // Called last so UpdateAckermann reads the final wheelbase and tire length. One
            // SingleWheel axle leaves the Ackermann wheelbase at 3.9.
            SetRearAxles(RearAxleType.SingleWheel);
        }
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null)
        {
            // drawers know their vehicle
            return new TruckDrawer(v, drawRearAttach);
        }
        /// <summary>
        /// The position holds the given dimensions and starts at the given point, facing the given
        /// direction.
        /// </summary>
        public override CurrentPosition CreatePosition(Dimensions dimensions, Vector2d initialDirection, Point2d initialPosition)
        {
            CurrentPosition v = new CurrentPosition(dimensions)
            {
                Direction = initialDirection,
                Position = initialPosition
            };

            return v;
        }

        /// <summary>
        /// The truck takes the dimensions stored in the position, which may differ from this
        /// builder's Dimensions.
        /// </summary>
        public override Vehicle CreateVehicle(VehicleModels.Geometry gm,  CurrentPosition position)
        {
            return new Vehicles.Truck(position, position.Dimensions, gm);
        }
        /// <summary>
        /// The copy is read back as GarbageTruckBuilder, so the runtime type and with it Equals
        /// still match.
        /// </summary>
        public override IBuilder DeepClone()
        {
            return Clone<GarbageTruckBuilder>();
        }
    }
}
