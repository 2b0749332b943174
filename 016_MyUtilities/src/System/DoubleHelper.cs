namespace System
{
    using System.Globalization;

    public static class DoubleHelper
    {
        #region Methods

        public static double DegreesToRadians(this double deg)
        {
            return MyUtilities.Helpers.Calculations.DegreesToRadians(deg);
        }

        /// <summary>
        /// The comparison is strict: a difference exactly equal to precision counts as unequal, and
        /// so does any NaN. Callers that give no precision (004's) compare within 0.0001.
        /// </summary>
        public static bool AreEqual(this double d1, double d2, double precision = 0.0001)
        {
            return Math.Abs(d1 - d2) < precision;
        }

        /// <summary>
        /// Rounds to a fixed number of decimals with '.' as separator, e.g. 3.14159 with 2 gives
        /// "3.14". Negative decimals throw. With thousandSeparator (004's callers) 1234.5 gives
        /// "1,234.50".
        /// </summary>
        public static string ToStringInvariant(this double d, int decimals = 2, bool thousandSeparator = false)
        {
            string pattern = new string('0', decimals);
            return d.ToString((thousandSeparator ? "0," : "") + "0." + pattern, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats with the given .NET format string and '.' as separator, e.g. "0.000" or "F2".
        /// </summary>
        public static string ToStringInvariant(this double d, string format)
        {
            return d.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// double.TryParse with invariant culture
        /// </summary>
        public static bool TryParseDoubleInvariant(string s, out double d)
        {
            // d stays 0 whenever false is returned.
            d = 0.0;
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            double val;
            // Float allows a sign, an exponent and surrounding whitespace but no thousands
            // separator, so "1,5" fails.
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
            {
                d = val;
                return true;
            }
            return false;
        }

        /// <summary>
        /// double.Parse with invariant culture: sign, decimal point and thousands separators, no
        /// exponent, so "1,234.5" gives 1234.5 and "1e3" throws.
        /// </summary>
        public static double ParseInvariantDouble(string s)
        {
            var style = NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands;
            return double.Parse(s, style, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 004's: double.TryParse with invariant culture and the styles of ParseInvariantDouble.
        /// </summary>
        public static bool TryParseInvariant(this string s, out double d)
        {
            var style = NumberStyles.AllowLeadingWhite |
                        NumberStyles.AllowTrailingWhite |
                        NumberStyles.AllowLeadingSign |
                        NumberStyles.AllowDecimalPoint |
                        NumberStyles.AllowThousands;
            return double.TryParse(s, style, CultureInfo.InvariantCulture, out d);
        }

        /// <summary>
        /// 004's: whether TryParseInvariant would succeed.
        /// </summary>
        public static bool IsValidString(string s)
        {
            double r;
            return TryParseInvariant(s, out r);
        }

        /// <summary>
        /// double.TryParse with invariant culture
        /// </summary>
        public static bool CheckParseToDoubleInvariant(string s)
        {
            double val;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out val);
        }

        #endregion Methods
    }
}
