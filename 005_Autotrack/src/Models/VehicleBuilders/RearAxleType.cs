/*
 * Lists three rear axle kinds: single wheel, single steerable wheel and double wheel.
 */
namespace Autotrack.Models.VehicleBuilders
{
    public enum RearAxleType
    {
        SingleWheel,
        SingleWheelSteerable,
        DoubleWheel,
    }
}
