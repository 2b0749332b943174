/*
 * General sewage network error; message only, no inner exception.
 */
namespace KSopt.Exceptions
{
    class SewageNetworkException : SewageNetworkBaseException
    {
        public SewageNetworkException(string msg) : base(msg) { }
    }
}
