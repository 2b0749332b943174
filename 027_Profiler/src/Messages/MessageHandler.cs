using System.Collections.Generic;

namespace Profiler.Messages
{
    public class MessageHandler
    {
        private static List<string> messageHistory; 
        public static void Dispose()
        {
            // Unlike the static constructor, this does not add the "EMPTY" entry, so after Dispose
            // the history starts empty.
            messageHistory = new List<string>();
        }

        public static List<string> GetMessageHistory()
        {
            return messageHistory;
        }

        static MessageHandler()
        {
            messageHistory = new List<string>();
            // Set one empty message to not get message out of range.
            messageHistory.Add("EMPTY");
        }
    }
}
