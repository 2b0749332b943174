/*
 * KSopt error named for path point counts; message and cause optional.
 */
using System;

namespace KSopt.Exceptions
{
    class PathPointsCountException : KsoptBaseException
    {
        public PathPointsCountException(string msg = null, Exception inner = null) : base(msg, inner) { }
    }
}
