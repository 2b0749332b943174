/*
 * Named subtype of this namespace's abstract Exception that only forwards an optional message and
 * inner exception.
 */
namespace MyExceptions
{
    using System;

    public class NullReferenceException : Exception
    {
        public NullReferenceException( string msg = null, System.Exception inner = null )
            : base( msg, inner )
        {
        }
    }
}
