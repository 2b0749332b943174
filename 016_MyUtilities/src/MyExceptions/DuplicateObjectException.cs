namespace MyExceptions
{
    using System;

    /// <summary>
    /// An object of the same name or key exists already. This is the copy that is built; 004's
    /// MyExceptions copy stays out when 004 is built.
    /// </summary>
    public class DuplicateObjectException : Exception
    {
        public DuplicateObjectException(string msg = null, System.Exception inner = null)
            : base(msg, inner)
        {
        }
    }
}
