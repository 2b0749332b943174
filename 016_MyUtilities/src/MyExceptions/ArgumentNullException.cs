/*
 * Named subtype of this namespace's abstract Exception that only forwards an optional message and
 * inner exception.
 */
namespace MyExceptions
{
    using System;

    public class ArgumentNullException : Exception
    {
        public ArgumentNullException( string msg = null, System.Exception inner = null )
            : base( msg, inner )
        {
        }
    }
}
