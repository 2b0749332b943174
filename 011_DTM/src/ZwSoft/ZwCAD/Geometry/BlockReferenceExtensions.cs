/*
 * Reports whether a block reference's name does not begin with an asterisk.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace DTM
{
    internal static class BlockReferenceExtensions
    {
        public static bool IsValidName(this BlockReference br) {
            // For example, "*U2" yields false and "Door" yields true.
            var bl = br.Name.StartsWith("*");
            return !bl;
        }
    }
}
