/*
 * Sewage-network exception that takes only a message and passes it to its base.
 */
namespace KSopt.Exceptions
{
	class SewageNetworkElementException : SewageNetworkBaseException
	{
		public SewageNetworkElementException( string msg ) : base( msg ) { }
	}
}
