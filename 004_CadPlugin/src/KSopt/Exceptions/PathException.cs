/*
 * Path error that also carries a separate UserMsg apart from the exception message.
 */
#region USING
using System;
#endregion

namespace KSopt.Exceptions
{
	class PathException : KsoptBaseException
	{
		public string UserMsg { get; set; }

		public PathException( string msg, Exception inner = null ) : base( msg, inner ) { }
	}
}
