/*
 * Wraps a SourceGroup; slope marking is off unless a subclass overrides MarkSlope.
 */
using SlopeMarker.Samples;

namespace SlopeMarker.Models
{
    internal class Group
    {
        public virtual bool MarkSlope => false;
        public SourceGroup Source { get; }

        public Group(SourceGroup source)
        {
            this.Source = source;
        }
    }
}
