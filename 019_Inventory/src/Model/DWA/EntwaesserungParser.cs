/*
 * Maps DWA drainage text to KS, KR or KM by substring, testing Schmutz, Regen and Misch in that
 * order, and returns null otherwise.
 */
namespace Inventory.Model.DWA
{
    internal class EntwaesserungParser
    {
        public static string ParseFromDwa(string s)
        {
            if (s.Contains("Schmutz"))
                return "KS";
            if (s.Contains("Regen"))
                return "KR";
            if (s.Contains("Misch"))
                return "KM";
            return null;
        }
    }
}
