/*
 * Network element error; takes only a message, no inner exception.
 */
namespace KSopt.Exceptions
{
    class SewageNetworkElementException : SewageNetworkBaseException
    {
        public SewageNetworkElementException(string msg) : base(msg) { }
    }
}
