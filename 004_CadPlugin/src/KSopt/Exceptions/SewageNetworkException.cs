/*
 * Sewage-network exception that takes only a message, with no inner exception.
 */
namespace KSopt.Exceptions
{
	class SewageNetworkException : SewageNetworkBaseException
	{
		public SewageNetworkException( string msg ) : base( msg ) { }
	}
}
