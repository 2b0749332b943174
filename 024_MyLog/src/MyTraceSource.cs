/*
 * Holds the process-wide TraceSource and builds it once, on a background task that the static
 * constructor starts, so the first use of any member begins setup. The Current property blocks on
 * that task, so every logging wrapper here waits until the factory has created the source and its
 * file listener. Once the source exists, the task hooks logging of unhandled exceptions and a
 * process-exit handler that writes a closing Stop event and closes the source. IsEventTypeTraced
 * is the filter that both listeners use to drop activity events.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace MyLog
{
    public static class MyTraceSource
    {
        /// <summary>
        /// Event id paired with TraceEventType.Stop on process exit; the HTML listener treats that
        /// pair as the signal to close its table and document.
        /// </summary>
        public static int TraceClosingEventId = -16;

        static Task initializerTask;

        static TraceSource current;
        public static TraceSource Current
        {
            get
            {
                // The static constructor runs Initialize before any member is reached, so this
                // throw fires only if that never set the task. Wait blocks callers until the
                // factory finishes, and an exception thrown inside the task comes back here
                // wrapped in an AggregateException.
                if (initializerTask == null)
                    throw new NullReferenceException("MyTraceSource is not initialized!");
                initializerTask.Wait();
                return current;
            }
        }

        public static string CurrentSourceFileName { get; private set; }
        static bool initialized = false;
        static object syncObj = new object();
        public static bool Initialized { get { return initialized; } }
        static MyTraceSource()
        {
            Initialize();
        }

        public static void Initialize()
        {
            // The lock and the flag make repeated calls return at once, so the source and the
            // event handlers are set up only once per process.
            lock (syncObj)
            {
                if (initialized)
                    return;
                initialized = true;
                initializerTask = Task.Run(() =>
                {
                    var sw = new Stopwatch();
                    sw.Start();
                    var fileName = "";
                    // The factory fills fileName through ref with the chosen log path, or leaves
                    // it empty when no file listener was made.
                    current = MyTraceSourceFactory.Create(ref fileName);
                    CurrentSourceFileName = fileName;
                    // Handlers are registered inside the task, after the source exists, so neither
                    // one can see a null current.
                    AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                    AppDomain.CurrentDomain.ProcessExit += (_, __) =>
                    {
                        current.TraceInformation("Finished!" + "\r\n" + "***********************\r\n");
                        // The Stop event reaches the listeners only if the switch level lets Stop
                        // through, as SourceLevels.All does; Close then flushes and releases the
                        // log file.
                        current.TraceEvent(TraceEventType.Stop, TraceClosingEventId);
                        current.Close();
                    };
                    sw.Stop();
                    var loadTimeString = "\r\n\r\nStarted: " + DateTime.Now.ToString();
                    current.Information(loadTimeString);
                });
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exceptionText = e.ExceptionObject.ToString();
            // Splits the stack trace so that each ' at ' frame starts a new line in the log.
            exceptionText = exceptionText.Replace(" at ", "\r\n at ");
            current.Critical("Unhandled exception: " + exceptionText);
        }

        /// <summary>
        /// The caller attributes capture the file, line and member of whoever calls this wrapper,
        /// and the same holds for the four wrappers below. Passing these values on explicitly stops
        /// the extension method from recording this class as the caller.
        /// </summary>
        public static void Verbose(
                string message,
                [CallerFilePath] string path = "",
                [CallerLineNumber] int lineNumber = 0,
                [CallerMemberName] string method = ""
        )
        {
            Current.Verbose(message, path, lineNumber, method);
        }

        public static void Information(
                string message,
                [CallerFilePath] string path = "",
                [CallerLineNumber] int lineNumber = 0,
                [CallerMemberName] string method = ""
        )
        {
            Current.Information(message, path, lineNumber, method);
        }

        public static void Warning(
                string message,
                [CallerFilePath] string path = "",
                [CallerLineNumber] int lineNumber = 0,
                [CallerMemberName] string method = ""
        )
        {
            Current.Warning(message, path, lineNumber, method);
        }

        public static void Error(
                string message,
                [CallerFilePath] string path = "",
                [CallerLineNumber] int lineNumber = 0,
                [CallerMemberName] string method = ""
        )
        {
            Current.Error(message, path, lineNumber, method);
        }

        public static void Critical(
                string message,
                [CallerFilePath] string path = "",
                [CallerLineNumber] int lineNumber = 0,
                [CallerMemberName] string method = ""
        )
        {
            Current.Critical(message, path, lineNumber, method);
        }

        /// <summary>
        /// True only for the five severity types; Start, Stop, Suspend, Resume and Transfer return
        /// false, so the listeners write no output for them.
        /// </summary>
        public static bool IsEventTypeTraced(TraceEventType type)
        {
            bool traced = false;

            switch (type)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                case TraceEventType.Warning:
                case TraceEventType.Information:
                case TraceEventType.Verbose:
                    traced = true;
                    break;
            }

            return traced;
        }
    }
}
