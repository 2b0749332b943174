/*
 * Exception type carrying no message or data of its own.
 */
using System;

namespace Profiler
{
    public class SideNotSupportedException : Exception
    {
        public SideNotSupportedException()
        {
        }
    }
}
