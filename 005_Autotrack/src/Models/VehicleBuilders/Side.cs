/*
 * Picks the left or right side, as used for front and rear wheel positions.
 */
namespace Autotrack.Models.VehicleBuilders
{
    public enum Side
    {
        Left,
        Right
    }
}
