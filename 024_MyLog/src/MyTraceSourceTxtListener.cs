/*
 * Writes each traced event as one text line: optional elapsed time, the configured prefix, the
 * type name padded to 11 characters, caller details when given, and then the message. Activity
 * events are dropped. Critical and Error lines are flushed at once, while the others stay buffered
 * until a later flush or close.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MyLog
{
    class MyTraceSourceTxtListener : TextWriterTraceListener
    {
        public string Prefix { get; set; }

        readonly Stopwatch sw = new Stopwatch();

        public MyTraceSourceTxtListener(FileStream fs)
            : base(fs)
        {
            sw.Start();
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
        {
            if (!MyTraceSource.IsEventTypeTraced(eventType))
                return;
            WritePrefix(eventType);
            WriteLine("");
            FlushIfNeeded(eventType);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (!MyTraceSource.IsEventTypeTraced(eventType))
                return;
            WritePrefix(eventType);
            WriteLine(message);
            FlushIfNeeded(eventType);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (!MyTraceSource.IsEventTypeTraced(eventType))
                return;
            // Only TraceSourceData in the first argument adds the caller part; format is written
            // as it stands, not formatted with the arguments.
            var data = args == null || args.Length == 0 ? null :
                args[0] as TraceSourceData;
            WritePrefix(eventType, data);
            WriteLine(format);
            FlushIfNeeded(eventType);
        }

        private void FlushIfNeeded(TraceEventType type)
        {
            switch (type)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    Flush();
                    break;
            }
        }

        private void WritePrefix(TraceEventType type, TraceSourceData data = null)
        {
            // Example line: '00:00:01.2345678 TRACE:      Warning: (File: Worker.cs Method: Run
            // line: 12 )disk low'. 'Information' is 11 characters long, so every type name lines
            // up.
            if (OptionEnabled(TraceOptions.DateTime))
                Write(sw.Elapsed + " ");
            if (!string.IsNullOrEmpty(Prefix))
                Write(Prefix + " ");
            Write(type.ToString().PadLeft(11) + ": ");
            if (data != null)
            {
                var str = string.Format("(File: {0} Method: {1} line: {2} )", Path.GetFileName(data.FilePath), data.MethodName, data.LineNumber);
                Write(str);
            }
        }

        private bool OptionEnabled(TraceOptions opts)
        {
            return (opts & TraceOutputOptions) != TraceOptions.None;
        }

    }
}
