/*
 * Abstract base for the KSopt exceptions, passing message and inner exception up.
 */
#region USING
using System;
#endregion

namespace KSopt.Exceptions
{
	abstract class KsoptBaseException : MyExceptions.Exception
	{
		public KsoptBaseException( string msg = null, Exception inner = null ) : base( msg, inner ) { }
	}
}
