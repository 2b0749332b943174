/*
 * Walks the stations of one axis in order and formats each station's geometry as the strings of
 * one PDF table row. A caller calls MoveToFirst, reads ProfileName, Distance, DistanceDifference
 * and the Get methods for the current station, then advances with MoveNext, which first remembers
 * the current distance so the next DistanceDifference can subtract it. Each Get method maps a
 * DataGroup to a line name and side, using the left and right line names given to the constructor
 * or the default lines named in BasicObjectsNames, and then reads the positions of that line's
 * start and end points. Numbers are printed with the invariant culture, so the decimal separator
 * is a dot.
 */
using Format066Holder;
using Profiler.Construction;
using Profiler.Enums;
using Profiler.Settings;
using System;
using System.Collections.Generic;

namespace Profiler.PDFSupport
{
    public class PDFDataExtractor
    {

        Axis axis;
        string leftLine;
        string rightLine;
        /// <summary>
        /// Null until MoveToFirst; current and every row getter go through it, so MoveToFirst must
        /// be called first.
        /// </summary>
        IEnumerator<Station> enumerator = null;
        /// <summary>
        /// Stays 0 until the first MoveNext, so on the first station DistanceDifference equals that
        /// station's own distance.
        /// </summary>
        double lastStationDistance;

        /// <summary>
        /// Tolerance for printing a ratio as a whole number in GetRatio: 2.05 prints as 2, but 2.96
        /// prints as 3.0 because only the distance above the truncated value is tested.
        /// </summary>
        const double boundary = 0.1;

        /// <summary>
        /// A null or empty line name makes the matching Boschung group return an empty string from
        /// every Get method.
        /// </summary>
        public PDFDataExtractor(Axis a, string leftLine, string rightLine)
        {
            this.axis = a;
            this.leftLine = leftLine;
            this.rightLine = rightLine;
        }

        Station current
        {
            get
            {
                return enumerator.Current;
            }
        }
      

      
        public bool MoveToFirst()
        {
            enumerator = axis.GetAllStations().GetEnumerator();
            return enumerator.MoveNext();
        }

        /// <summary>
        /// The current distance is saved before advancing, so after this call DistanceDifference
        /// gives the gap between the new station and the one just left.
        /// </summary>
        public bool MoveNext()
        {
            lastStationDistance = current.DistanceOfStation;
            return enumerator.MoveNext();
        }


        public bool IsFinished()
        {
            return enumerator.Current == null;
        }



        public string ProfileName
        {
            get
            {
                return current.Name;
            }
        }

        public string Distance
        {
            get
            {
                return DoubleToString(current.DistanceOfStation);
            }
        }

        /// <summary>
        /// Example: a previous station at 100.0 and a current one at 125.5 give 25.500.
        /// </summary>
        public string DistanceDifference
        {
            get
            {
                return DoubleToString(current.DistanceOfStation - lastStationDistance);
            }
        }

        /// <summary>
        /// Width is the absolute X difference of the line's two end points, e.g. X values -3.5 and
        /// -7.0 give 3.500. The line must exist at the current station under that name and side;
        /// the exporter only offers user lines found on every station.
        /// </summary>
        public string GetBreite(DataGroup group)
        {
            string line = "";
            DisplaySide side = DisplaySide.MIDDLE;

            switch (group)
            {
                case DataGroup.BoschungLinks:
                    if (string.IsNullOrEmpty(leftLine))
                        return "";
                    line = leftLine;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.FahrbahnLinks:
                    line = BasicObjectsNames.DefaultLAName;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.BoschungRechts:
                    if (string.IsNullOrEmpty(rightLine))
                        return "";
                    line = rightLine;
                    side = DisplaySide.RIGHT;
                    break;
                case DataGroup.FahrbahnRechts:
                    line = BasicObjectsNames.DefaultRAName;
                    side = DisplaySide.RIGHT;
                    break;
            }
            var li = current.GetLineForEdit(line, side);
            var p1 = current.GetPointPosition(li.StartPoint, side);
            var p2 = current.GetPointPosition(li.EndPoint, side);
            if (p1.X > p2.X)
            {
                var q = p1;
                p1 = p2;
                p2 = q;
            }
            return DoubleToString(Math.Abs(p1.X - p2.X));
        }
      
        /// <summary>
        /// For Boschung groups, and for Fahrbahn groups without a user line on that side, the
        /// offset is the end point's X; for a Fahrbahn group whose side has a user line, it is that
        /// user line's start point X. On the left side the value is negated, e.g. an X of -4.25
        /// prints as 4.250.
        /// </summary>
        public string GetAbstand(DataGroup group)
        {
            string line = "";
            DisplaySide side = DisplaySide.MIDDLE;

            switch (group)
            {
                case DataGroup.BoschungLinks:
                    if (string.IsNullOrEmpty(leftLine))
                        return "";
                    line = leftLine;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.FahrbahnLinks:
                    if (!string.IsNullOrEmpty(leftLine))
                        line = leftLine;
                    else
                        line = BasicObjectsNames.DefaultLAName;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.BoschungRechts:
                    if (string.IsNullOrEmpty(rightLine))
                        return "";
                    line = rightLine;
                    side = DisplaySide.RIGHT;
                    break;
                case DataGroup.FahrbahnRechts:
                    if (!string.IsNullOrEmpty(rightLine))
                        line = rightLine;
                    else
                        line = BasicObjectsNames.DefaultRAName;
                    side = DisplaySide.RIGHT;
                    break;
            }
            var li = current.GetLineForEdit(line, side);
            var p1 = current.GetPointPosition(li.StartPoint, side);
            var p2 = current.GetPointPosition(li.EndPoint, side);
            // Replacing p1 by p2 switches the reading from the start point to the end point.
            if (group == DataGroup.BoschungLinks || group == DataGroup.BoschungRechts
                || (group == DataGroup.FahrbahnLinks && string.IsNullOrEmpty(leftLine))
                || (group == DataGroup.FahrbahnRechts && string.IsNullOrEmpty(rightLine)))
                p1 = p2;
            var abst = p1.X;
            if (side == DisplaySide.LEFT)
                abst *= -1;
            return DoubleToString(abst);
        }

        /// <summary>
        /// Returns the Y of whichever end point has the larger X: ends (-7.0, 98.2) and (-3.5,
        /// 99.0) give 99.000.
        /// </summary>
        public string GetHohe(DataGroup group)
        {
            string line = "";
            DisplaySide side = DisplaySide.MIDDLE;

            switch (group)
            {
                case DataGroup.BoschungLinks:
                    if (string.IsNullOrEmpty(leftLine))
                        return "";
                    line = leftLine;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.FahrbahnLinks:
                    line = BasicObjectsNames.DefaultLAName;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.BoschungRechts:
                    if (string.IsNullOrEmpty(rightLine))
                        return "";
                    line = rightLine;
                    side = DisplaySide.RIGHT;
                    break;
                case DataGroup.FahrbahnRechts:
                    line = BasicObjectsNames.DefaultRAName;
                    side = DisplaySide.RIGHT;
                    break;
            }
            var li = current.GetLineForEdit(line, side);
            var p1 = current.GetPointPosition(li.StartPoint, side);
            var p2 = current.GetPointPosition(li.EndPoint, side);
            if (p1.X > p2.X)
            {
                var q = p1;
                p1 = p2;
                p2 = q;
            }
            return DoubleToString(p2.Y);
        }

        /// <summary>
        /// Fahrbahn groups are printed as a percentage, Boschung groups as a ratio such as 1:2.5.
        /// </summary>
        public string GetNeigung(DataGroup group)
        {
            string line = "";
            DisplaySide side = DisplaySide.MIDDLE;

            switch (group)
            {
                case DataGroup.BoschungLinks:
                    if (string.IsNullOrEmpty(leftLine))
                        return "";
                    line = leftLine;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.FahrbahnLinks:
                    line = BasicObjectsNames.DefaultLAName;
                    side = DisplaySide.LEFT;
                    break;
                case DataGroup.BoschungRechts:
                    if (string.IsNullOrEmpty(rightLine))
                        return "";
                    line = rightLine;
                    side = DisplaySide.RIGHT;
                    break;
                case DataGroup.FahrbahnRechts:
                    line = BasicObjectsNames.DefaultRAName;
                    side = DisplaySide.RIGHT;
                    break;
            }
            var li = current.GetLineForEdit(line, side);
            var p1 = current.GetPointPosition(li.StartPoint, side);
            var p2 = current.GetPointPosition(li.EndPoint, side);
            if (group == DataGroup.FahrbahnRechts || group == DataGroup.FahrbahnLinks)
            {
                return GetPercent(p1, p2);
            }
            return GetRatio(p1, p2);
        }

        /// <summary>
        /// The angle is the arctangent of dy/dx, so its sine and cosine times the segment length
        /// give back |dy| and |dx|, and the smaller of the two is scaled to 1. Example: dx 5, dy 2
        /// gives 1:2.5; dx 1, dy 1.5 gives 1.5:1, since 0.5 lies beyond the whole-number tolerance.
        /// </summary>
        string GetRatio(Point2D p1, Point2D p2)
        {
            double angle = AngleBetweenPoint(p1.X, p2.X, p1.Y, p2.Y);
            double x = p1.X - p2.X;
            double y = p1.Y - p2.Y;
            double lenght = Math.Sqrt(x * x + y * y);
            double yy = Math.Sin(angle) * lenght;
            double xx = Math.Cos(angle) * lenght;
            yy = Math.Abs(yy);
            xx = Math.Abs(xx);
            double ratio = 0;

            string text;
            int wholeNumber;

            if (yy <= xx)
            {
                ratio = 1 / yy;
                xx = xx * ratio;

                text = "";
                if (Math.Abs(xx - (int)xx) < boundary)
                {
                    wholeNumber = (int)xx;
                    text = wholeNumber.ToString();
                }
                else
                {
                    text = DoubleToString1Decimal(xx);
                }

                return "1:" + text;
            }
            else
            {
                ratio = 1 / xx;
                yy = yy * ratio;

                string text2 = "";
                if (Math.Abs(yy - (int)yy) < boundary)
                {
                    wholeNumber = (int)yy;
                    text2 = wholeNumber.ToString();
                }
                else
                {
                    text2 = DoubleToString1Decimal(yy);
                }

                return text2 + ":1";
            }
        }

        /// <summary>
        /// Prints |dy/dx| times 100 with one decimal, preceded by a sign; when one end lies at X 0,
        /// the sign is + if the other end is higher than it. Example: start (0, 100.00) and end
        /// (3.5, 99.93) give - 2.0.
        /// </summary>
        string GetPercent(Point2D p1, Point2D p2)
        {
            double angle = AngleBetweenPoint(p1.X, p2.X, p1.Y, p2.Y);
            string plus = "";
            double angl = angle * 180 / Math.PI;
            angl = Math.Tan(angle) * 100;
            if (Math.Abs(p1.X) > 0.0001)
            {
                if (p1.Y > p2.Y) plus = "+ ";
                else plus = "- ";
            }
            else
            {
                if (p2.Y > p1.Y)
                    plus = "+ ";
                else
                    plus = "- ";
            }
            angl = Math.Abs(angl);

            return plus += DoubleToString1Decimal(angl);
        }

        /// <summary>
        /// Note the argument order x1, x2, y1, y2. The result is atan(dy/dx) in radians, between
        /// -π/2 and π/2, so direction is lost; equal X values give π/2 instead of dividing by zero.
        /// </summary>
        static double AngleBetweenPoint(double x1, double x2, double y1, double y2)
        {
            x2 = x2 - x1;
            x1 = 0;
            y2 = y2 - y1;
            y1 = 0;
            if (x2 == 0)
                return Math.PI / 2;
            return Math.Atan(y2 / x2);
        }

        /// <summary>
        /// Height of the point named A in the middle part of the station.
        /// </summary>
        public string GetAchseHohe()
        {
            var position = current.GetPointPosition("A", DisplaySide.MIDDLE);
            return DoubleToString(position.Y);
        }

        /// <summary>
        /// Three decimals, e.g. 12.3456 becomes 12.346.
        /// </summary>
        static string DoubleToString(double val)
        {
            return val.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
        }

        static string DoubleToString1Decimal(double val)
        {
            return val.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        }

    }
}
