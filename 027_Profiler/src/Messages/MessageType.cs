/*
 * Severity of a message: error, info or warning.
 */
namespace Profiler.Messages
{
    public enum MessageType
    {
        ERROR,
        INFO,
        WARNING
    }
}
