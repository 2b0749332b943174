using System;

namespace Manager.Model
{
    public static class DateTimeInterval
    {
        /// <summary>
        /// Calendar days from one date to another (time of day ignored), so that an expiry later
        /// today gives 0 days.
        /// </summary>
        public static TimeSpan GetDifference(DateTime from, DateTime to)
        {
            return to.Date - from.Date;
        }
    }
}
