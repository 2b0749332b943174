/*
 * Exception thrown when a requested distance lies beyond a section's plan length.
 */
using System;

namespace SlopeMarker.Marking.Models.PlSections.Core
{
    internal class PlSectionException : Exception
    {
        public PlSectionException(string message) : base(message)
        {
        }
    }
}
