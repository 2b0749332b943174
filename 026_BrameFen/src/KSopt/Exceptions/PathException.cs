/*
 * Path error with a required message plus a separately settable UserMsg text.
 */
using System;

namespace KSopt.Exceptions
{
    class PathException : KsoptBaseException
    {
        public string UserMsg { get; set; }

        public PathException(string msg, Exception inner = null) : base(msg, inner)
        {

        }
    }
}
