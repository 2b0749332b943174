namespace DTM
{
    /// <summary>
    /// One guide segment of a slope with changing angle: its start and end angle and into how many
    /// steps it is split.
    /// </summary>
    public class SlopeSegmentAngles<TStart, TEnd, TCount>
    {
        public TStart StartAngle { get; }
        public TEnd EndAngle { get; }
        public TCount SplitCount { get; }

        public SlopeSegmentAngles(TStart startAngle, TEnd endAngle, TCount splitCount)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
            SplitCount = splitCount;
        }
    }
}
