using System;
using System.IO;
using System.Linq;
using MyLog;
using Xunit;

namespace Base.Tests
{
    /// <summary>
    /// MyLog sets itself up once per application domain from the configuration, so each case runs
    /// in a fresh domain whose installation folder holds that case's configuration. The log goes
    /// to the documents log folder, under a file name of its own.
    /// </summary>
    public class LogTests
    {
        static readonly string Bin = Path.GetDirectoryName(typeof(LogTests).Assembly.Location);

        static string LogWith(string level, string sizeMb, string html, string oldLog = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "base-tests-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The new domain loads its assemblies and the configuration from its ApplicationBase,
            // so both are copied there.
            foreach (var dll in new[] { "MyLog.dll", "GlobalConfig.dll", "Base.Tests.dll" })
                File.Copy(Path.Combine(Bin, dll), Path.Combine(dir, dll));
            var name = Path.GetFileName(dir);
            // The log name is the unique folder name, so each case writes a log file of its own.
            File.WriteAllText(Path.Combine(dir, "TALNORIO config.xml"),
                "<configuration><log><config><name>" + name + ".txt</name><size_mb>" + sizeMb +
                "</size_mb><prefix>T:</prefix><timestamp>yes</timestamp><log_level>" + level +
                "</log_level><html>" + html + "</html></config></log></configuration>");
            var logDir = GlobalConfig.DirectoryManager.Instance.DocumentsLogDir;
            if (oldLog != null)
            {
                Directory.CreateDirectory(logDir);
                // The old log takes the name the new log will get (name + "0.txt"), so the size
                // limit applies to it.
                File.WriteAllText(Path.Combine(logDir, name + "0.txt"), oldLog);
            }

            var domain = AppDomain.CreateDomain(name, null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                // DoCallBack runs the static method inside the new domain; the file name comes
                // back as a string through the domain's data.
                domain.DoCallBack(LogUser.Write);
                var file = (string)domain.GetData("file");
                // An empty name means no log file was opened, as with "off".
                if (file == "")
                    return null;
                Assert.Equal(logDir, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar);
                // The share flags let the file be read and deleted while the logger in the other
                // domain may still hold it open.
                using (var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                {
                    var text = reader.ReadToEnd();
                    File.Delete(file);
                    // The result starts with the part of the file name after the case name, such
                    // as "0.txt" or "0.txt.html".
                    return Path.GetFileName(file).Substring(name.Length) + "\n" + text;
                }
            }
            finally
            {
                // The domain is unloaded before its folder is deleted, so the copied assemblies
                // are released.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TextLogGetsEachLevelWithItsCaller()
        {
            var log = LogWith("all", "50", "false");

            Assert.StartsWith("0.txt\n", log);
            Assert.Contains("Started:", log);
            // Each line carries the prefix "T:", the level, and the caller's file, method and
            // line.
            Assert.Matches(@"T: +Information: \(File: LogTests.cs Method: Write line: \d+ \)info message", log);
            Assert.Matches(@"T: +Warning: \(File: LogTests.cs Method: Write line: \d+ \)warning message", log);
            Assert.Matches(@"T: +Error: \(File: LogTests.cs Method: Write line: \d+ \)error message", log);
        }

        [Fact]
        public void HtmlLogGetsOneRowPerEvent()
        {
            var log = LogWith("all", "50", "true");

            Assert.StartsWith("0.txt.html\n<html>", log);
            Assert.Matches(@"<tr class=""Warning""><td>\d+</td>[^/]*</td>\s*<td class=""colorme"" >\s*Warning: </td>", log);
            Assert.Contains("<td>LogTests.cs</td>", log);
            Assert.Contains("error message", log);
        }

        [Theory]
        [InlineData("Warning, ERROR", false, true)]
        [InlineData("error, off, all", false, false)] // "off" wins: no log file at all
        public void LogLevelListSelectsTheEventsWritten(string level, bool information, bool warning)
        {
            // A case with no log file is read as an empty log.
            var log = LogWith(level, "50", "false") ?? "";

            Assert.Equal(information, log.Contains("info message"));
            Assert.Equal(warning, log.Contains("warning message"));
            Assert.Equal(warning, log.Contains("error message"));
        }

        [Fact]
        public void LogAboveTheSizeLimitKeepsItsLastQuarter()
        {
            // The old log holds the lines "old 0" to "old 99".
            var old = string.Concat(Enumerable.Range(0, 100).Select(i => "old " + i + "\n"));

            // A size limit of 0 MB forces the old log to be cut.
            var log = LogWith("all", "0", "false", old);

            // The cut falls between "old 73" and "old 74", and the new events follow the kept
            // lines.
            Assert.DoesNotContain("old 73\n", log);
            Assert.Contains("\nold 74\n", log);
            Assert.Contains("old 99\n", log);
            Assert.Contains("error message", log);
        }
    }

    static class LogUser
    {
        /// <summary>
        /// What a plug-in does: initialise the log, then write to it.
        /// </summary>
        public static void Write()
        {
            // The log has to be set up before the first write.
            MyTraceSource.Initialize();
            MyTraceSource.Information("info message");
            MyTraceSource.Warning("warning message");
            MyTraceSource.Error("error message");
            // The file name is handed back to the test's domain; it is empty when no log is
            // written.
            AppDomain.CurrentDomain.SetData("file", MyTraceSource.CurrentSourceFileName);
        }
    }
}
