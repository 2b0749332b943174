/*
 * Named subtype of this namespace's abstract Exception; it only forwards an optional message and
 * inner exception.
 */
namespace MyExceptions
{
    using System;

    public class FileFormatException : Exception
    {
        public FileFormatException(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
