/*
 * Wraps one side of a calculated section, reading its length and start and end stations live from
 * the underlying source.
 */
using SlopeMarker.Markings.Models.Core;

namespace SlopeMarker.ViewModels
{
    internal class SectionItem
    {
        public double Length => Source.TotalDistance;
        public double StartStation => Source.StartDistance;
        public double EndStation => Source.EndDistance;
        public IPlSection Source { get; set; }
        public SectionItem(IPlSection source) 
        {
            Source = source;
        }
    }
}
