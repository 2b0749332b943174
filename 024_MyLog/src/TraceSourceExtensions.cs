/*
 * Adds logging methods named by severity to TraceSource, each attaching the caller's file, line
 * and member to the event. Each method packs these into a TraceSourceData and calls the params
 * overload of TraceEvent, with the message as the format, the data as the sole argument and event
 * id 0. The listeners in this library read that first argument back to fill their file, method and
 * line fields.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace MyLog
{
    /// <summary>
    /// Carries caller details from the extension methods to the listeners through the event's
    /// argument array.
    /// </summary>
    class TraceSourceData
    {
        public int LineNumber { get; set; }
        public string FilePath { get; set; }
        public string MethodName { get; set; }
    }

    public static class TraceSourceExtensions
    {
        /// <summary>
        /// When called through MyTraceSource, the caller values arrive already filled in. When
        /// called directly on a TraceSource, the compiler supplies the caller of this method.
        /// Whether the event reaches any listener depends on the source's switch.
        /// </summary>
        public static void Verbose(
            this TraceSource source,
            string message,
            [CallerFilePath] string path = "",
            [CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string method = ""
        )
        {
            var data = new TraceSourceData()
            {
                LineNumber = lineNumber,
                FilePath = path,
                MethodName = method
            };
            // Passing the data as an argument, not inside the message, lets the listeners keep
            // caller details apart from the text; they write the message without formatting it.
            source.TraceEvent(
                TraceEventType.Verbose,
                0,
                message,
                data
            );
        }

        public static void Information(
            this TraceSource source,
            string message,
            [CallerFilePath] string path = "",
            [CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string method = ""
        )
        {
            var data = new TraceSourceData()
            {
                LineNumber = lineNumber,
                FilePath = path,
                MethodName = method
            };
            source.TraceEvent(
                TraceEventType.Information,
                0,
                message,
                data
            );
        }

        public static void Warning(
            this TraceSource source,
            string message,
            [CallerFilePath] string path = "",
            [CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string method = ""
        )
        {
            var data = new TraceSourceData()
            {
                LineNumber = lineNumber,
                FilePath = path,
                MethodName = method
            };
            source.TraceEvent(
                TraceEventType.Warning,
                0,
                message,
                data
            );
        }

        public static void Error(
            this TraceSource source,
            string message,
            [CallerFilePath] string path = "",
            [CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string method = ""
        )
        {
            var data = new TraceSourceData()
            {
                LineNumber = lineNumber,
                FilePath = path,
                MethodName = method
            };
            source.TraceEvent(
                TraceEventType.Error,
                0,
                message,
                data
            );
        }

        public static void Critical(
            this TraceSource source,
            string message,
            [CallerFilePath] string path = "",
            [CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string method = ""
        )
        {
            var data = new TraceSourceData()
            {
                LineNumber = lineNumber,
                FilePath = path,
                MethodName = method
            };
            source.TraceEvent(
                TraceEventType.Critical,
                0,
                message,
                data
            );
        }
    }
}
