/*
 * Exception carrying a message; PlSection throws it for out-of-range distances.
 */
using System;

namespace SlopeMarker.Markings.Exceptions
{
    class PlSectionException : Exception
    {
        public PlSectionException(string message) : base(message)
        {
        }
    }
}
