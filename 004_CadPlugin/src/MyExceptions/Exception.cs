/*
 * Small exception types built only from a message. Inside these namespaces, the name Exception
 * resolves to MyExceptions.Exception, because enclosing namespaces are searched before the file's
 * using System.
 */
using System;

namespace MyExceptions
{
	class IsybauException : Exception
	{
		public IsybauException( string msg = "" ) : base( msg, null ) { }
	}

	class UserCanceledException : Exception
	{
		public UserCanceledException( string msg ) : base( msg, null ) { }
	}

}

namespace MyExceptions.Exceptions
{


	class TypeConversionException:Exception
	{
		public TypeConversionException( string msg ) : base( msg ) { }
	}
}
