using System;
using System.IO;

namespace Isybau2015 {
    /// <summary>
    /// An Isybau base exception
    /// </summary>
    public class IsybauException : Exception {
        /// <summary>
        /// Inner defaults to null, so callers without an underlying cause pass only the message.
        /// </summary>
        public IsybauException(String message, System.Exception inner = null) : base(message, inner) {
        }
    }

    /// <summary>
    /// An Isybau Exception showing the File is not following the rules
    /// </summary>
    public class IsybauFileFormatException : IsybauException {
        public IsybauFileFormatException(String message, System.Exception inner = null) : base(message, inner) {
        }
    }


    /// <summary>
    /// An Isybau Exception showing the IDs are already there
    /// </summary>
    public class IsybauDuplicatedObjectException : IsybauException {
        public IsybauDuplicatedObjectException(String message, System.Exception inner = null) : base(message, inner) {
        }
    }

    /// <summary>
    /// Derives from Exception, not IsybauException, so catching IsybauException misses it.
    /// </summary>
    public class DwaFormatException : Exception {
        public DwaFormatException(String message, System.Exception inner = null) : base(message, inner) { }
    }

    /// <summary>
    /// Also derives directly from Exception and needs its own catch.
    /// </summary>
    public class IsybauInvalidDamageClassException : Exception {
        public IsybauInvalidDamageClassException(String message, System.Exception inner = null) : base(message, inner) { }
    }
}
