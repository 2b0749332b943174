/*
 * Sewage element errors: PipeException and ShaftException both derive from SewageElementException,
 * so one catch of the base type handles either; message and cause are optional.
 */
using System;

namespace KSopt.Exceptions
{
    public class SewageElementException : KsoptBaseException
    {
        public SewageElementException(string msg = null, Exception inner = null) : base(msg, inner) { }
    }

    public class PipeException : SewageElementException
    {
        public PipeException(string msg = null, Exception inner = null) : base(msg, inner) { }
    }

    public class ShaftException : SewageElementException
    {
        public ShaftException(string msg = null, Exception inner = null) : base(msg, inner) { }
    }
}
