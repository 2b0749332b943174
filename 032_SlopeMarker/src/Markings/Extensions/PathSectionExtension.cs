/*
 * Maps a chosen side of a path section to its polyline sections. The chosen side becomes the
 * source and the opposite side the other. Any value other than Left is treated as Right.
 */
using SlopeMarker.Markings.Models;
using SlopeMarker.Markings.Models.Core;

namespace SlopeMarker.Markings.Extensions
{
    static class PathSectionExtension
    {
        public static IPlSection GetSourcePlSection(this PathSection section, PathSectionSide fromSide)
        {
            return fromSide == PathSectionSide.Left ? section.Left : section.Right;
        }

        public static IPlSection GetOtherPlSection(this PathSection section, PathSectionSide fromSide)
        {
            return fromSide == PathSectionSide.Left ? section.Right : section.Left;
        }

        /// <summary>
        /// For example, Left gives (Left, Right) and Right gives (Right, Left).
        /// </summary>
        public static (IPlSection source, IPlSection other) GetPlSectionPair(this PathSection section, PathSectionSide fromSide)
        {
            var plFrom = section.GetSourcePlSection(fromSide);
            var plTo = section.GetOtherPlSection(fromSide);

            return (plFrom, plTo);
        }
    }
}
