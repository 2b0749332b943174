/*
 * Declares exception types for unsupported, cancelled and invalid-data operations; only the
 * unsupported one carries a message, kept in its own field rather than in Exception.Message.
 */
using System;

namespace CadPlugin.My
{
    internal class UnsuportedOperationException : Exception
    {
        internal string message;
        internal UnsuportedOperationException(string _message = "")
        {
            message = _message;
        }
    }

    internal class CanceledOperationException : Exception
    { public CanceledOperationException() { } }

    internal class InvalidDataException : Exception
    { public InvalidDataException() { } }
}
