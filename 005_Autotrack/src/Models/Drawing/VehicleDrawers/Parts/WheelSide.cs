/*
 * Tells a front wheel apart from a rear wheel, using two values.
 */
namespace Autotrack.Models.Drawing.VehicleDrawers.Parts
{
    public enum WheelSide
    {
        Front,
        Rear
    }
}
