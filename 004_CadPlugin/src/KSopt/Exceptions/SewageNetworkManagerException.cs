/*
 * Sewage-network exception that takes only a message and passes it to its base.
 */
namespace KSopt.Exceptions
{
	class SewageNetworkManagerException : SewageNetworkBaseException
	{
		public SewageNetworkManagerException( string msg ) : base( msg ) { }
	}
}
