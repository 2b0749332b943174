/*
 * KSopt exception type for path point-count errors; message and inner exception are optional.
 */
#region USING
using System;
#endregion

namespace KSopt.Exceptions
{
	class PathPointsCountException : KsoptBaseException
	{
		public PathPointsCountException( string msg = null, Exception inner = null ) : base( msg, inner ) { }
	}
}
