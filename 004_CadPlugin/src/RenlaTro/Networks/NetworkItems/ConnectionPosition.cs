/*
 * Value type for where a connection joins: a 2D distance and an angle stored in degrees. Radians
 * are computed afresh on each read.
 */
using MyUtilities.Helpers;


namespace CadPlugin.RenlaTro.Networks.NetworkItems
{
    public struct ConnectionPosition
    {
        public double Distance2d { get; set; }
        public double AngleDeg { get; set; }
        public double AngleRad => MyUtilities.Helpers.Calculations.DegreesToRadians(AngleDeg);

        public ConnectionPosition(double distance, double angleDeg)
        {
            Distance2d = distance;
            AngleDeg = angleDeg;
        }
    }
}
