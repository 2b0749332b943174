namespace MyExceptions
{
    using System;

    /// <summary>
    /// An object of the same name or key exists already (moved here from 004's MyExceptions).
    /// </summary>
    public class DuplicateObjectException : Exception
    {
        public DuplicateObjectException(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
