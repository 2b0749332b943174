/*
 * Network manager error; message only, forwarded to SewageNetworkBaseException.
 */
namespace KSopt.Exceptions
{
    class SewageNetworkManagerException : SewageNetworkBaseException
    {
        public SewageNetworkManagerException(string msg) : base(msg) { }

    }
}
