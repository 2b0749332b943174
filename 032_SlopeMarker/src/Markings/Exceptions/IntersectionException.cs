/*
 * Exception type carrying only a message, for intersection failures.
 */
using System;

namespace SlopeMarker.Markings.Exceptions
{
    class IntersectionException : Exception
    {
        public IntersectionException(string message) : base(message)
        {
        }
    }
}
