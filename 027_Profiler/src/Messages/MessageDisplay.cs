/*
 * Where a message appears: the message bar, a dialog or both.
 */
namespace Profiler.Messages
{
    public enum MessageDisplay
    {
        MESSAGE_BAR,
        DIALOG,
        BAR_AND_DIALOG
    }
}
