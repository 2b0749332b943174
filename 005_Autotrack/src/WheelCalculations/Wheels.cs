/*
 * Computes wheel angles and wheel positions from one turning pivot. The front axle lies at y = 0
 * and x is the lateral axis. GetPivot puts the pivot at x = wheelbase / tan(steer), y =
 * -wheelbase, and GetAngleDeg turns each wheel's offset from that pivot into an angle. GetWheels
 * spaces the axles with AxleOffset, places a wheel pair on each axle, and returns them in left and
 * right lists. GetWheelAngle applies the same math to the four corner wheels of a Dimensions
 * value.
 */
using Autotrack.Models;
using Autotrack.Models.VehicleBuilders;
using MyUtilities.Geometry;
using System;
using System.Collections.Generic;

namespace Autotrack.WheelCalculations
{
    /// <summary>
    /// Rotation is in degrees. The position uses the frame above, with the front axle at y = 0 and
    /// the rear axle at -wheelbase.
    /// </summary>
    public class SingleWheel
    {
        public double Length { get; set; }
        public double Width { get; set; }
        public Point2d Position { get; set; }
        public double RotationDeg { get; set; }
    }

    /// <summary>
    /// Right wheels have positive x and left wheels negative x. Each list holds the front wheels
    /// first, then each rear axle's wheel, with any twin wheel directly after it.
    /// </summary>
    public class VehicleWheels
    {
        public List<SingleWheel> LeftWheels { get; } = new List<SingleWheel>();
        public List<SingleWheel> RightWheels { get; } = new List<SingleWheel>();
    }

    public class WheelsCalculator
    {
        /// <summary>
        /// Spaces the axles the same way GetWheels does, then hands the offsets to the builder's
        /// maximum Ackermann wheelbase calculation.
        /// </summary>
        public static double FindMaxAckermann(int numberOfAxles, int fixedAxleCount, double wheelLength, double wheelbase)
        {
            double[] offsets = AxleOffset(numberOfAxles, wheelLength);
            return BuilderBase.CalculateMaxAckermannWheelbase(wheelbase, offsets, fixedAxleCount);
        }

        /// <summary>
        /// The +x wheels are reported as inner and the -x wheels as outer. That matches a pivot at
        /// positive x, which a positive steer angle gives.
        /// </summary>
        public void GetWheelAngle(Dimensions dim, out double innerWheelFront, out double outerWheelFront, out double innerWheelRear, out double outerWheelRear)
        {
            var pivot = GetPivot(dim.MaxSteerAngleDeg, dim.AckermannWheelbase);
            double fw = dim.FrontAxleWidth;
            double w = fw / 2d;
            double angleFront1 = GetAngleDeg(new Point2d(w, 0), pivot);
            double angleFront2 = GetAngleDeg(new Point2d(-w, 0), pivot);
            double rw = dim.RearAxleWidth;
            double rearw = rw / 2d;
            double angleRear1 = GetAngleDeg(new Point2d(rearw, -dim.WheelBase), pivot);
            double angleRear2 = GetAngleDeg(new Point2d(-rearw, -dim.WheelBase), pivot);
            innerWheelFront = angleFront1;
            outerWheelFront = angleFront2;
            innerWheelRear = angleRear1;
            outerWheelRear = angleRear2;
        }

        public VehicleWheels GetWheels(
            double maxSteerDeg,
            double frontAxleWidth,
            double rearAxleWidth,
            double width,
            double wheelbase,
            double ackermannWheelbase,
            double wheelLength,
            double wheelWidth,
            int frontCount,
            bool isFrontDrawn,
            params RearWheelType[] rearSteer)
        {
            VehicleWheels wheelds = new VehicleWheels();
            double maxSteer = maxSteerDeg;
            double[] frontAxleOffset = AxleOffset(frontCount, wheelLength);
            double[] rearAxleSteerOffset = AxleOffset(rearSteer.Length, wheelLength);
            // Example: steer 30° with an Ackermann wheelbase of 4 gives a pivot of about (6.93,
            // -4).
            Point2d pivot = GetPivot(maxSteer, ackermannWheelbase);
            Func<SingleWheel> generateWheel = () => new SingleWheel { Width = wheelWidth, Length = wheelLength };
            
            double halfFrontWidth = frontAxleWidth / 2;
            // When isFrontDrawn is false, no front wheels are added, although the front offsets
            // are still computed.
            if (isFrontDrawn)
            {
                for (int i = 0; i < frontCount; i++)
                {
                    double xpos = frontAxleOffset[i];
                    var ptFront = new Point2d(halfFrontWidth, xpos);
                    double angleFront = GetAngleDeg(ptFront, pivot);
                    SingleWheel wheel = generateWheel();
                    wheel.Position = ptFront;
                    wheel.RotationDeg = angleFront;
                    wheelds.RightWheels.Add(wheel);

                    wheel = generateWheel();
                    Point2d ptFrontL = new Point2d(-halfFrontWidth, xpos);
                    angleFront = GetAngleDeg(ptFrontL, pivot);
                    wheel.Position = ptFrontL;
                    wheel.RotationDeg = angleFront;
                    wheelds.LeftWheels.Add(wheel);
                }
            }

            double halfRearWidth = rearAxleWidth / 2;
            for (int i = 0; i < rearAxleSteerOffset.Length; i++)
            {
                // Rear axles are spread by their own offsets around y = -wheelbase.
                double yPos = -wheelbase + rearAxleSteerOffset[i];
                Point2d ptRear = new Point2d(halfRearWidth, yPos);
                double angleFront = GetAngleDeg(ptRear, pivot);
                SingleWheel wheel = generateWheel();
                wheel.Position = ptRear;
                // Only Steerable axles take the pivot angle; every other rear type stays at 0°.
                wheel.RotationDeg = rearSteer[i] == RearWheelType.Steerable ? angleFront : 0;
                wheelds.RightWheels.Add(wheel);
                wheel = generateWheel();
                Point2d ptRearL = new Point2d(-halfRearWidth, yPos);
                angleFront = GetAngleDeg(ptRearL, pivot);
                wheel.Position = ptRearL;
                wheel.RotationDeg = rearSteer[i] == RearWheelType.Steerable ? angleFront : 0;
                wheelds.LeftWheels.Add(wheel);
                // A Double axle adds a twin 1.5 wheel widths inward from each outer wheel. The
                // twin keeps the default rotation of 0.
                if (rearSteer[i] == RearWheelType.Double)
                {
                    wheel = generateWheel();
                    wheel.Position = ptRear.Add(new Vector2d(-wheelWidth * 1.5, 0));
                    wheelds.RightWheels.Add(wheel);
                    wheel = generateWheel();
                    wheel.Position = ptRearL.Add(new Vector2d(wheelWidth * 1.5, 0));
                    wheelds.LeftWheels.Add(wheel);
                }
            }

            return wheelds;
        }

        /// <summary>
        /// Angle = atan(dy / dx), with dy = pt.Y - pivot.Y and dx = pivot.X - pt.X. With the pivot
        /// at (6.93, -4), the wheel at (1, 0) gives atan(4 / 5.93) ≈ 34°, and the wheel at (-1, 0)
        /// gives atan(4 / 7.93) ≈ 26.8°. A wheel level with the pivot gets 0°.
        /// </summary>
        public static double GetAngleDeg(Point2d pt, Point2d pivot)
        {
            double n1 = pt.Y - pivot.Y;
            double n2 = pivot.X - pt.X;
            double w1Sinus = Math.Atan(n1 / n2);
            return w1Sinus * 180 / Math.PI;
        }

        /// <summary>
        /// A steer angle of 0 makes tan 0, so x becomes double infinity. GetAngleDeg then divides
        /// by infinity, and every wheel gets 0°.
        /// </summary>
        public static Point2d GetPivot(double steerDeg, double wheelbase)
        {
            var x = wheelbase / Math.Tan(steerDeg * Math.PI / 180);
            return new Point2d(x, -wheelbase);
        }

        public static double[] AxleOffset(int numberOfAxles, double wheelLength)
        {
            return ComplexBuilderFactory.AxleOffset(numberOfAxles, wheelLength);
        }
    }
}
