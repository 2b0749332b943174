/*
 * Abstract base of this namespace's exceptions, passing an optional message and inner exception to
 * System.Exception.
 */
namespace MyExceptions
{
    using System;

    public abstract class Exception : System.Exception
    {
        protected Exception(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
