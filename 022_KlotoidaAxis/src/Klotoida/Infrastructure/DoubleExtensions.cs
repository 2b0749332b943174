/*
 * Parses a string as a double with the invariant culture's number format.
 */
using System.Globalization;

namespace Klotoida.Infrastructure
{
    internal static class DoubleExtensions
    {
        public static double ParseDoubleInvariant(this string s)
            => double.Parse(s, CultureInfo.InvariantCulture);
    }
}
