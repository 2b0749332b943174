/*
 * Two shared side entries, labelled Links and Rechts, and a list of both. The view models hand out
 * these same instances, so bound selections refer to one object per side.
 */
using SlopeMarker.Markings.Models;
using System.Collections.Generic;

namespace SlopeMarker.ViewModels
{
    internal class SourceSideElements
    {
        public static SideViewModel Left { get; } = new SideViewModel("Links", PathSectionSide.Left);
        public static SideViewModel Right { get; } = new SideViewModel("Rechts", PathSectionSide.Right);
        public static List<SideViewModel> Sides { get; } = new List<SideViewModel>() { Left, Right };
    }
}
