/*
 * Writes trace events as rows of a self-contained HTML page. The constructor writes the head, with
 * row colours for each type and one checkbox per event type that shows or hides that type's rows,
 * and then opens the table. Each traced event becomes one row of id, elapsed time, type, caller
 * file, method, line and message, and Critical and Error rows are flushed at once. Counts per type
 * are kept as events arrive. The closing Stop event from MyTraceSource triggers CloseTags, which
 * ends the table and the document.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;

namespace MyLog
{
    class MyTraceSourceHtmlListener : TextWriterTraceListener
    {
        public string Prefix { get; set; }

        readonly Stopwatch sw = new Stopwatch();
        /// <summary>
        /// Header order; WritePrefix and the message cell must write their cells in this same
        /// order.
        /// </summary>
        private string[] columns = new string[] { "Id", "Time", "Type", "File", "Method", "Line", "Message"};
        private int eventCounter = 0;
        /// <summary>
        /// Refilled in the constructor with a zero entry for every TraceEventType, so the
        /// increments in TraceEvent never meet a missing key.
        /// </summary>
        private Dictionary<TraceEventType, int> eventTypeCount = new Dictionary<TraceEventType, int>();

        public MyTraceSourceHtmlListener(FileStream fs)
            : base(fs)
        {
            var data = Enum.GetValues(typeof(TraceEventType)).Cast<TraceEventType>();
            eventTypeCount = data.ToDictionary(x => x, y => 0);
            string eventColors = "";
            foreach(var type in data)
            {
                // Yields rules such as '.Warning > .colorme { background-color: #f7fb62 }', which
                // colour only the type cell of rows whose class is that type name.
                eventColors += "." + type.ToString() + " > .colorme { background-color: " + GetEventColor(type) + " }\r\n";
            }

            sw.Start();
            WriteLine("<html>");
            WriteLine(@"<head>
						<style>
							.mytable {border-collapse: collapse;}
							.mytable th, .mytable td { border:1px solid #ddd; padding: 6px; }
							.mytable tr:hover {border: 2px solid black}
							.mytable tr:nth-child(even){background-color: #f2f2f2;}" + eventColors + @"</style>
                        <script>
                            function updateDisplay(cb){
                                var vs = cb.checked? 'table-row':'none';
                                var divs = document.getElementsByClassName(cb.name);
                                for(var i = 0; i < divs.length; i++)
                                    divs[i].style.display = vs; 
                            }
                        </script>
					</head>");
            WriteLine("	<body>");
            Write("     <div style='display:flex; flex-direction:column' >");
            string controls = "";
            foreach(var type in data)
            {
                var trace_enabled = "";
                // Types rejected by IsEventTypeTraced get a hidden label, since their rows are
                // never written.
                if (!MyTraceSource.IsEventTypeTraced(type))
                    trace_enabled = " hidden ";
                // The checkbox name equals the type name, which is also each row's class, so
                // updateDisplay can find the rows to toggle by that name.
                controls += "<label id='label" + type.ToString() + "' " + trace_enabled + "><input type='checkbox' name='" + type.ToString() + "' onchange='updateDisplay(this);' checked/> " + type.ToString() + " </label>\r\n";
            }
            Write(controls);
            WriteLine("     </div>");

            WriteLine("<h3>TALNORIO log file</h3>" + DateTime.Now.ToString("dd.MM.yy HH:mm:ss") + "<br>");
            WriteLine("		<table class=\"mytable\">");
            var columnsString = string.Join("", columns.Select(x => "<th>" + x + "</th>").ToArray());
            WriteLine("			<tr> " + columnsString + " <tr>");
        }

        private void CloseTags()
        {
            WriteLine("	</table>");
            string notifications = "";
            // The script shows each label's count, for example ' = 3', or hides the label when
            // that type never occurred.
            foreach (var item in eventTypeCount)
            {
                string notification = ".innerHTML += ' = " + item.Value.ToString() + "'\r\n";
                if (item.Value == 0)
                    notification = ".display = 'none'; \r\n";
                notifications += "document.getElementById('label" + item.Key.ToString() + "')" + notification;
            }

            var lastTag = "<script>" +
                notifications +
                "</script>";

            WriteLine(lastTag);

            WriteLine(@"	</body>
</html>");
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id)
        {
            // Counted before the filter, so activity events such as Stop are tallied even though
            // they produce no row.
            eventTypeCount[eventType]++;
            if (!MyTraceSource.IsEventTypeTraced(eventType))
            {
                // The Stop event carrying MyTraceSource.TraceClosingEventId ends the document;
                // other untraced events are dropped.
                if(eventType == TraceEventType.Stop && id == MyTraceSource.TraceClosingEventId)
                {
                    CloseTags();
                }
                return;
            }
            // Without a message the row has six cells, one fewer than the header.
            WritePrefix(eventType);
            Write("</tr>\r\n");
            FlushIfNeeded(eventType);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            eventTypeCount[eventType]++;
            if (!MyTraceSource.IsEventTypeTraced(eventType))
            {
                if (eventType == TraceEventType.Stop && id == MyTraceSource.TraceClosingEventId)
                {
                    CloseTags();
                }
                return;
            }
            WritePrefix(eventType);
            Write("<td>" + message + "</td>");
            Write("</tr>\r\n");
            FlushIfNeeded(eventType);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            eventTypeCount[eventType]++;
            if (!MyTraceSource.IsEventTypeTraced(eventType))
            {
                if (eventType == TraceEventType.Stop && id == MyTraceSource.TraceClosingEventId)
                {
                    CloseTags();
                }
                return;
            }
            // The extension methods pass TraceSourceData as the first argument. Any other argument
            // leaves data null, and the caller columns stay blank.
            var data = args == null || args.Length == 0 ? null :
                args[0] as TraceSourceData;
            WritePrefix(eventType, data);
            Write(@"			<td>");
            // format is written as it stands; the arguments are not formatted into it.
            Write(format);
            Write(@"			</td>
		</tr>
");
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

        private string GetEventColor(TraceEventType type)
        {
            var htmlColor = "#fff";
            switch (type)
            {
                case TraceEventType.Critical:
                    htmlColor = "#ff5b5b";
                    break;
                case TraceEventType.Error:
                    htmlColor = "#ffc6c6";
                    break;
                case TraceEventType.Warning:
                    htmlColor = "#f7fb62";
                    break;
                case TraceEventType.Information:
                case TraceEventType.Verbose:
                    break;
            }
            return htmlColor;
        }

        /// <summary>
        /// Writes the start of a row: the running event number from 0, and the elapsed time when
        /// the DateTime option is on. Then come the padded type name in the coloured cell and the
        /// file name, method and line, or three empty cells when there is no caller data.
        /// </summary>
        private void WritePrefix(TraceEventType type, TraceSourceData data = null)
        {
            Write(@"			<tr class=""" + type.ToString() + @""">");
            WriteLine(string.Format("<td>{0}</td>", eventCounter++));
            Write(@"					<td>");
            if (OptionEnabled(TraceOptions.DateTime))
                Write(sw.Elapsed + " ");
            WriteLine("</td>");
            WriteLine(@"					<td class=""colorme"" >");
            Write(type.ToString().PadLeft(11) + ": ");
            Write("</td>\r\n");
            if (data != null)
            {
                Write(@"					<td>" + Path.GetFileName(data.FilePath) + "</td>\r\n");
                Write(@"					<td>" + data.MethodName + "</td>\r\n");
                Write(string.Format(@"					<td>{0}</td>
", data.LineNumber));
            }
            else
            {
                Write("			<td></td><td></td><td></td>\r\n");
            }
        }

        private bool OptionEnabled(TraceOptions opts)
        {
            // True when any flag in opts is also set in TraceOutputOptions.
            return (opts & TraceOutputOptions) != TraceOptions.None;
        }
    }
}
