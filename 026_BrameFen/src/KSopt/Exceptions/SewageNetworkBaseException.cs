/*
 * Network error base beside KsoptBaseException, not under it; message required.
 */
using System;

namespace KSopt.Exceptions
{
    class SewageNetworkBaseException : MyExceptions.Exception
    {
        public SewageNetworkBaseException(string msg, Exception inner = null) : base(msg, inner) { }
    }
}
