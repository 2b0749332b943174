/*
 * Abstract base for KSopt errors; message and inner exception default to null.
 */
using System;

namespace KSopt.Exceptions
{
    public abstract class KsoptBaseException : MyExceptions.Exception
    {
        public KsoptBaseException(string msg = null, Exception inner = null) : base(msg, inner) { }
    }
}
