/*
 * Holds one slope in three linked forms (degrees, radians and percent) and builds it from an
 * angle, from a percent value, or from two points, where a drop from start to end counts as
 * positive. Each factory fills every property so the three forms stay consistent.
 */
using System;
using MyUtilities.Helpers;
using MyUtilities.Geometry;

namespace CadPlugin.SewageHelpers
{
    public struct PipeSlope
    {
        /// <summary>
        /// Angle in degrees
        /// </summary>
        public double AngleDeg { get; private set; }

        /// <summary>
        /// Angle in radians
        /// </summary>
        public double AngleRad { get; private set; }

        /// <summary>
        /// Slope as a percentage
        /// i.e. for a 1:10 slope, a value of 10
        /// </summary>
        public double SlopePercent { get; private set; }

        /// <summary>
        /// Slope expressed as a percentage divided by 100
        /// i.e. for a 1:10 slope, a value of 0.1
        /// </summary>
        public double SlopeRatio => SlopePercent / 100.0;

        public static PipeSlope CreateFromAngle(double angleDeg)
        {
            var ret = new PipeSlope();
            ret.AngleRad = Calculations.DegreesToRadians(angleDeg);
            ret.AngleDeg = angleDeg;
            // Near ±90° the tangent is skipped and the extreme double is used instead; the
            // multiply by 100 below then overflows it to positive or negative infinity.
            if (90.0.AreEqual(angleDeg, 0.0001))
                ret.SlopePercent = double.MaxValue;
            else if ((-90.0).AreEqual(angleDeg, 0.0001))
                ret.SlopePercent = double.MinValue;
            else ret.SlopePercent = Math.Tan(ret.AngleRad);
            ret.SlopePercent *= 100.0;
            return ret;
        }
        public static PipeSlope CreateFromSlope(double slopePercent)
        {
            var ret = new PipeSlope();
            ret.SlopePercent = slopePercent;
            var slope = slopePercent / 100.0;
            // Example: 10 percent gives 0.1, and atan gives about 0.0997 rad, about 5.71°.
            var angleRad = Math.Atan(slope);
            ret.AngleRad = angleRad;
            ret.AngleDeg = Calculations.RadiansToDegrees(angleRad);
            return ret;
        }

        public static PipeSlope CreateFromPoints(Point2d start, Point2d end)
        {
            var dir = start.GetVectorTo(end);
            // Start (0,0) and end (10,-1) give dir (10,-1), slope 0.1 and 10 percent; the absolute
            // X makes left or right irrelevant, and a dir.X of zero gives an infinite slope.
            double slope = -(dir.Y) / Math.Abs(dir.X);
            return CreateFromSlope(slope * 100.0);
        }

        public static PipeSlope CreateFromPoints(Point3d start, Point3d end)
        {
            Vector2d direction = start.GetAs2d().GetVectorTo(end.GetAs2d());
            var heightDiff = start.Z - end.Z;
            // Height drop over horizontal length: Z going from 5 to 4 over 20 gives 0.05, which is
            // 5 percent.
            double slopeRatio = heightDiff / direction.Length;
            return CreateFromSlope(slopeRatio * 100.0);
        }
    }
}
