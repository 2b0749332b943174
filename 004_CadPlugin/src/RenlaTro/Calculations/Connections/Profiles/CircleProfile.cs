using System;
using MyUtilities.Geometry;
using MyUtilities.Helpers;

namespace CadPlugin.RenlaTro.Calculations.Connections.Profiles
{
    /// <summary>
    /// Calculates a point on circle area with input parameters ( 2D circle )
    /// </summary>

    public class CircleProfile
    {
        
        /// <summary>
        /// Computing a point in the circle, with paramters given from structure @CircleProfileParameters
        /// </summary>
        public static Point3d GetPoint(CircleProfileParameters parameters)
        {
            Point3d pointOnCircle;
            // Both axes are normalised and the sum renormalised, so the result is on the circle
            // even when the axes are not perpendicular. Example: AngleDeg 90 and Diameter 1 give
            // Center plus 0.5 along AxisVertical.
            double angleRadian = MyUtilities.Helpers.Calculations.DegreesToRadians(parameters.AngleDeg);
            double sin = Math.Sin(angleRadian);
            double cos = Math.Cos(angleRadian);

            var v1 = parameters.AxisHorizontal.GetUnitVector().Multiply(cos);
            var v2 = parameters.AxisVertical.GetUnitVector().Multiply(sin);
            var sumV1V2 = v1.Add(v2);
            var v = sumV1V2.GetUnitVector();

            var pointOnRadius = v.Multiply(parameters.Diameter/2);
            pointOnCircle = parameters.Center.Add(pointOnRadius);
            return pointOnCircle;
        }
    }
}
