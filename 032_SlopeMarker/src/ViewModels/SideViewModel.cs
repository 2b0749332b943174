/*
 * Pairs a display description with a PathSectionSide value, and both can be changed after
 * construction.
 */
using SlopeMarker.Markings.Models;

namespace SlopeMarker.ViewModels
{
    internal class SideViewModel
    {
        public SideViewModel(string description, PathSectionSide side)
        {
            Description = description;
            Side = side;
        }

        public string Description { get; set; }
        public PathSectionSide Side { get; set; }
    }
}
