/*
 * Describes how to place a point relative to a reference: either a slope given as a ratio, degrees
 * or percent plus a length, or a slope measured from two named points or a named line.
 * GetRelativeCoordinates turns this into an x,y offset and looks up any names through the Entry
 * for the given side. For the two measured kinds it writes the angle in degrees back into Value,
 * and when UseSlopeLenght is set it writes the measured length back into Lenght. Among the
 * constructors, only the string overloads produce the measured kinds.
 */
using Format066Holder;
using Profiler.Enums;
using System;

namespace Profiler.Construction
{
    public class PointParameter
    {
        /// <summary>
        /// Slope magnitude whose meaning depends on PointParameterType; its sign becomes the sign
        /// of the angle. For the two measured kinds it is overwritten with the measured angle in
        /// degrees.
        /// </summary>
        public double Value;
        public double Lenght;
        public bool UseSlopeLenght;
        public string FromPoint;
        public string ToPoint;
        public string Line;
        /// <summary>
        /// Extra distance added either along the slope before the polar conversion or to x
        /// afterwards, as chosen by UseDeltaHorizontally.
        /// </summary>
        public double Delta;
        public bool UseDeltaHorizontally;
        public PointParameterType PointParameterType;

        public virtual Point2D GetRelativeCoordinates(Entry entry, DisplaySide side)
        {

            double angle = 0;
            double lenght = Lenght;
            double inverseLenght = 0;
            // The angle is built from the magnitude and the sign is reapplied afterwards, so Value
            // -2 with N_ONE gives -atan(0.5), about -26.57 degrees.
            double sign = (Value>=0)?1:-1;
            double value = sign * Value;

            switch (this.PointParameterType)
            {
                // Ratio 1:n gives atan(1/n), so n = 2 gives about 26.57 degrees; n = 0 is taken as
                // a vertical 90 degrees instead of dividing by zero.
                case PointParameterType.N_ONE:
                    
                    if(value == 0)
                    {
                        angle = Angle.ToRadians(90);
                    }
                    else
                    {
                        angle = Math.Atan(1 / value);
                    }

                    angle *= sign;
                    break;
                // Ratio n:1 gives atan(n), so n = 2 gives about 63.43 degrees.
                case PointParameterType.ONE_N:
                    angle = Math.Atan(value);
                    angle *= sign;
                    break;
                case PointParameterType.DEGREE:
                    angle = Angle.ToRadians(value);
                    angle *= sign;
                    break;
                // Percent grade: 50 gives atan(0.5), about 26.57 degrees.
                case PointParameterType.PERCENT:
                    angle = Math.Atan(value / 100);
                    angle *= sign;
                    break;
                // Angle and length come from the two named points, and the sign of Value is not
                // applied, so the measured angle is used as returned.
                case PointParameterType.SLOPE_POINTS:
                    SlopePoints(ref angle, ref inverseLenght, entry, side);
                    if (UseSlopeLenght)
                    {
                        lenght = inverseLenght;
                    }
                    break;
                case PointParameterType.SLOPE_LINE:
                    SlopeLine(ref angle, ref inverseLenght, entry, side);
                    if (UseSlopeLenght)
                    {
                        lenght = inverseLenght;
                    }
                    break;
                // Any other kind leaves the angle at 0, so the point lies on the x axis at the
                // given length.
                default:
                    break;
            }
            // Along-slope delta: length 10 at 30 degrees with Delta 2 becomes length 12, giving
            // about (10.39, 6). With a horizontal delta, the same input gives about (10.66, 5).
            if (!UseDeltaHorizontally)
            {
                lenght += Delta;
            }

            // Stores the measured length, including any along-slope Delta, back into Lenght; the
            // next call measures it again from the geometry, so Delta does not accumulate.
            if (PointParameterType == PointParameterType.SLOPE_POINTS || PointParameterType == PointParameterType.SLOPE_LINE)
            {
                if (UseSlopeLenght)
                {
                    Lenght = lenght;
                }
            }
            // Value becomes the measured angle in degrees, so callers reading Value after this
            // call see the current slope rather than 0.
            if (PointParameterType == PointParameterType.SLOPE_LINE || PointParameterType == PointParameterType.SLOPE_POINTS)
            {
                Value = Angle.ToDegrees(angle);
            }




            double x = lenght * Math.Cos(angle);
            double y = lenght * Math.Sin(angle);

            if (UseDeltaHorizontally)
            {
                x += Delta;
            }
            return new Point2D(x, y);
        }

        /// <summary>
        /// Resolves both named points on the given side; neither lookup is null-checked, so both
        /// names must exist in the entry.
        /// </summary>
        private void SlopePoints(ref double value, ref double lenght, Entry entry, DisplaySide side)
        {
            Point2D p1 = entry.GetPoint(FromPoint, side).Position;
            Point2D p2 = entry.GetPoint(ToPoint, side).Position;
            
            SlopePoints(p1, p2, ref value, ref lenght);
        }

        /// <summary>
        /// SlopeToPoint fills the angle and length by reference; the angle is then used in radians
        /// by Cos and Sin.
        /// </summary>
        private void SlopePoints(Point2D p1, Point2D p2, ref double value, ref double lenght)
        {
            p1.SlopeToPoint(p2, ref value, ref lenght);
        }

        /// <summary>
        /// Works like the point overload but takes the start and end point names from the named
        /// line, so the slope follows that line's stored direction.
        /// </summary>
        private void SlopeLine(ref double value, ref double lenght, Entry entry, DisplaySide side)
        {
            Line line = entry.GetLine(this.Line, side);
            Point2D p1 = entry.GetPoint(line.StartPoint, side).Position;
            Point2D p2 = entry.GetPoint(line.EndPoint, side).Position;
           
            SlopePoints(p1, p2, ref value, ref lenght);
        }

        /// <summary>
        /// For ratio, degree and percent kinds only; the measured kinds throw here because they
        /// need point or line names.
        /// </summary>
        public PointParameter(PointParameterType type,double value, double lenght, double delta, bool useDeltaHorizontal)
        {
            if (type == PointParameterType.SLOPE_LINE || type == PointParameterType.SLOPE_POINTS)
            {
                throw new Exception();
            }
            this.PointParameterType = type;
            this.Value = value;
            this.Lenght = lenght;
            this.UseSlopeLenght = false;
            this.FromPoint = this.ToPoint = this.Line = null;
            this.Delta = delta;
            this.UseDeltaHorizontally = useDeltaHorizontal;

        }

        /// <summary>
        /// With useSlopeLenght set, the passed length is ignored, and Lenght stays 0 until the
        /// first GetRelativeCoordinates call measures it.
        /// </summary>
        public PointParameter(string startPoint, string endPoint,bool useSlopeLenght, double lenght, double delta, bool useDeltaHorizontal)
        {
            
               
            this.PointParameterType = PointParameterType.SLOPE_POINTS;
            this.Value = 0;
            this.Lenght = useSlopeLenght? 0: lenght;
            this.UseSlopeLenght = useSlopeLenght;
            this.FromPoint = startPoint;
            this.ToPoint = endPoint;
            this.Line = null;
            this.Delta = delta;
            this.UseDeltaHorizontally = useDeltaHorizontal;


        }

        public PointParameter(string line,bool useSlopeLenght, double lenght, double delta, bool useDeltaHorizontal)
        {
            this.PointParameterType = PointParameterType.SLOPE_LINE;
            this.Value = 0;
            this.Lenght = useSlopeLenght ? 0 : lenght;
            this.UseSlopeLenght = useSlopeLenght;
            this.FromPoint = null;
            this.ToPoint = null;
            this.Line = line;
            this.Delta = delta;
            this.UseDeltaHorizontally = useDeltaHorizontal;
        }
        
        /// <summary>
        /// Builds a DEGREE parameter from two absolute points. Vertical segments get 90 or -90
        /// degrees; Atan2 keeps the quadrant, so a segment pointing left keeps its own direction.
        /// </summary>
        public PointParameter(Point2D start, Point2D end)
        {
            this.PointParameterType = PointParameterType.DEGREE;
            double dx = end.X - start.X;
            double dy = end.Y - start.Y;
            // Lenght is the straight distance between the points, so (0,0) to (3,4) gives 5 with
            // an angle of about 53.13 degrees.
            this.Lenght = Math.Sqrt(dx * dx + dy * dy);
            if(dx == 0)
            {
                this.Value = (dy < 0) ? -90 : 90;
            }
            else
            {
                this.Value = Angle.ToDegrees(Math.Atan2(dy, dx));
            }
            this.UseSlopeLenght = false;
            this.UseDeltaHorizontally = false;
            this.FromPoint = this.ToPoint = this.Line = "";
            this.Delta = 0;

        }
    }
}
