/*
 * Common base for the sewage-network exceptions, with an optional inner exception.
 */
using System;

namespace KSopt.Exceptions
{
	class SewageNetworkBaseException : MyExceptions.Exception
	{
		public SewageNetworkBaseException( string msg, Exception inner = null ) : base( msg, inner ) { }
	}
}
