namespace DTM
{
    /// <summary>
    /// One guide segment of a slope with changing angle: its start and end angle and into how many
    /// steps it is split (OpenLineSlope spells it u&lt;double, double, int&gt;).
    /// </summary>
    public class u<TStart, TEnd, TCount>
    {
        public TStart StartAngle { get; }
        public TEnd EndAngle { get; }
        public TCount SplitCount { get; }

        public u(TStart startAngle, TEnd endAngle, TCount splitCount)
        {
            StartAngle = startAngle;
            EndAngle = endAngle;
            SplitCount = splitCount;
        }
    }
}
