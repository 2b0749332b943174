/*
 * Named subtype of this namespace's abstract Exception; it only forwards an optional message and
 * inner exception.
 */
namespace MyExceptions
{
    using System;

    public class NotSupportedException : Exception
    {
        public NotSupportedException(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
