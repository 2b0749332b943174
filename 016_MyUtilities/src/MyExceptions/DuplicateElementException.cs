/*
 * Named subtype of this namespace's abstract Exception; it adds nothing beyond forwarding the
 * optional message and inner exception.
 */
namespace MyExceptions
{
    using System;

    public class DuplicateElementException : Exception
    {
        public DuplicateElementException(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
