using System;
using System.IO;

namespace Isybau.Tests
{
    /// <summary> The test network and small ISYBAU files written by the tests into a temp folder. </summary>
    static class IsybauFiles
    {
        /// <summary>
        /// Netz.xml, written by hand in the published layout (ISO-8859-1): shafts S1 and S2, the
        /// pipe H1 between them with its geometry, and one inspection of H1 with two findings.
        /// </summary>
        public static readonly string Network = Path.Combine(Path.GetDirectoryName(typeof(IsybauFiles).Assembly.Location), "IsybauTests", "Netz.xml");

        public const string Namespace = "http://www.ofd-hannover.la/Identifikation";

        /// <summary> A copy of Netz.xml the test may change. </summary>
        public static string CopyOfNetwork()
        {
            var file = Write("");
            File.Copy(Network, file, true);
            return file;
        }

        public static string Write(string text, string name = null)
        {
            var dir = Path.Combine(Path.GetTempPath(), "IsybauTests");
            Directory.CreateDirectory(dir);
            var file = Path.Combine(dir, name ?? Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, text);
            return file;
        }
    }
}
