/*
 * Configures a small truck builder with dimension sets for two standard versions, creates a truck
 * vehicle and draws it with VanDrawer. The constructor applies the 2020 set. Unlike the garbage
 * truck, neither set touches the rear axles, so the single SingleWheel axle from BuilderBase stays
 * and the Ackermann wheelbase is set directly to the wheelbase. The rear attach distance is tied
 * to the rear length with a negative sign.
 */
using System;
using Autotrack.Helpers;
using Autotrack.Models.Drawing.VehicleDrawers;
using Autotrack.Models.Drawing.VehicleDrawers.Trailers;
using Autotrack.Models.Drawing.VehicleDrawers.Trucks;
using Autotrack.Models.Standards;
using Autotrack.Models.VehicleBuilders.Builders;
using Autotrack.Models.VehicleModels;
using MyUtilities.Geometry;

namespace Autotrack.Models.VehicleBuilders.Builders.TruckBuilders
{
    [Serializable]
    public class VanBuilder : TruckBuilderBase
    {
        public VanBuilder()
        {
            Name = "Van";
            SetDimensionsForStandard2020();
        }
        /// <summary>
        /// Differs from the 2020 set in front length, rear length and wheelbase (0.96, 1.98, 3.95
        /// against 1.01, 1.5, 4.33).
        /// </summary>
        public void SetDimensionsForStandard2001()
        {
            Dimensions.FrontLength = 0.96;
            Dimensions.FrontTireLength = TireCalculatorHelper.DefaultCarTireLength;
            Dimensions.FrontTireWidth = TireCalculatorHelper.DefaultCarTireWidth;
            Dimensions.RearTireLength = Dimensions.FrontTireLength;
            Dimensions.RearTireWidth = Dimensions.FrontTireWidth;
            Dimensions.RearLength = 1.98;
            Dimensions.MaxWidth = 2;
            Dimensions.WheelBase = 3.95;
            Dimensions.MaxSteerAngleDeg = 35;
            Dimensions.FrontAxleWidth = Dimensions.MaxWidth - Dimensions.FrontTireWidth;
            Dimensions.RearAxleWidth = Dimensions.MaxWidth - Dimensions.RearTireWidth;
            Dimensions.AckermannWheelbase = Dimensions.WheelBase;
            // Follows the rear length: -1.98 here and -1.5 in the 2020 set, against a positive
            // 0.73 for the garbage truck.
            Dimensions.RearAttachDistance = -Dimensions.RearLength;
        }
        public void SetDimensionsForStandard2020()
        {
            Dimensions.FrontLength = 1.01;
            Dimensions.FrontTireLength = TireCalculatorHelper.DefaultCarTireLength;
            Dimensions.FrontTireWidth = TireCalculatorHelper.DefaultCarTireWidth;
            Dimensions.RearTireLength = Dimensions.FrontTireLength;
            Dimensions.RearTireWidth = Dimensions.FrontTireWidth;
            Dimensions.RearLength = 1.5;
            Dimensions.MaxWidth = 2;
            Dimensions.WheelBase = 4.33;
            Dimensions.MaxSteerAngleDeg = 35;
            Dimensions.FrontAxleWidth = Dimensions.MaxWidth - Dimensions.FrontTireWidth;
            Dimensions.RearAxleWidth = Dimensions.MaxWidth - Dimensions.RearTireWidth;
            Dimensions.AckermannWheelbase = Dimensions.WheelBase;
            Dimensions.RearAttachDistance = -Dimensions.RearLength;
        }

        /// <summary>
        /// Only the drawer differs from the garbage truck; the vehicle object is the same Truck
        /// type.
        /// </summary>
        public override VehicleDrawer CreateDrawer(Vehicle v, bool drawRearAttach = false, Vehicle frontVehicle = null)
        {
            // drawers know their vehicle
            return new VanDrawer(v, drawRearAttach);
        }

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
        /// Builds a Truck from the dimensions carried by the position, as the garbage truck does.
        /// </summary>
        public override Vehicle CreateVehicle(VehicleModels.Geometry gm, CurrentPosition position)
        {
            return new Vehicles.Truck(position, position.Dimensions, gm);
        }
        public override IBuilder DeepClone()
        {
            return Clone<VanBuilder>();
        }
    }
}
