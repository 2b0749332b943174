/*
 * Exception types for the plugin, all derived from BaseException, which passes an optional message
 * and an optional inner exception on to System.Exception. Each subclass only forwards its message,
 * and only VehicleFileException also accepts an inner exception.
 */
using System;
namespace Autotrack.Exceptions
{
    public class FileFormatException : BaseException
    {
        public FileFormatException(string msg = null) : base(msg)
        {
        }
    }

    public class VehicleFileException : BaseException
    {
        /// <summary>
        /// Settable after construction; no constructor fills it, so it stays null unless the
        /// thrower assigns it.
        /// </summary>
        public string FileName { get; set; }
        public VehicleFileException(string msg = null, Exception inner = null)
            : base(msg, inner)
        {
        }
    }

    public class BuilderException : BaseException
    {
        public BuilderException(string msg = null) : base(msg)
        {
        }
    }

    public class BaseException : Exception
    {
        public BaseException(string msg = null) : this(msg, null)
        {
        }

        public BaseException(string msg = null, Exception inner = null) : base(msg, inner)
        {
        }
    }

    public class OuterPathCalculationException : BaseException
    {
        public OuterPathCalculationException(string msg = null) : base(msg)
        {
        }
    }

    public class PathCompletedException : BaseException
    {
        public PathCompletedException(string msg = null) : base(msg)
        {
        }
    }
}
