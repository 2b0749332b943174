using System;

namespace Manager.Model
{
    /// <summary>
    /// Online activation did not succeed; Message tells why. UserCanceled is set when the user
    /// broke the activation off, in which case the stored login is kept.
    /// </summary>
    public class OnlineActivationException : Exception
    {
        public bool UserCanceled { get; private set; }

        public OnlineActivationException(string message, bool userCanceled = false, Exception inner = null)
            : base(message, inner)
        {
            UserCanceled = userCanceled;
        }
    }
}
