/*
 * Data holder for one message's text, type and display setting, each property virtual so
 * subclasses can override it.
 */
namespace Profiler.Messages
{
    public class Message
    {
        public virtual string Text
        {
            get;
            set;
        }

        public virtual MessageType MessageType
        {
            get;
            set;
        }

        public virtual MessageDisplay MessageDisplay
        {
            get;
            set;
        }        
    }
}
