using System;
using System.IO;
using Microsoft.Win32;

namespace _TALNORIO_Setup
{
    /// <summary>
    /// The installer's driver as the products and profiles use it: the kinds of CAD host, the log
    /// the steps write to, and whether the LT Extender (which lets AutoCAD LT load the plug-in) is
    /// there.
    /// </summary>
    public class C123Install
    {
        public enum EAcadType { eAcadFull, eAcadLT, eBricscad }

        public InstallOutput Output { get; } = new InstallOutput(Console.Out);

        /// <summary> The LT Extender registers itself under HKLM\SOFTWARE\LTExtender. </summary>
        public bool IsLTExtenderInstalled()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LTExtender"))
                return key != null;
        }
    }

    /// <summary> The installer's log: each message a line; detail messages only when Detailed. </summary>
    public class InstallOutput
    {
        readonly TextWriter writer;

        public InstallOutput(TextWriter writer) { this.writer = writer; }

        public bool Detailed { get; set; }

        public void Write(string text, bool detail = false)
        {
            if (!detail || Detailed)
                writer.WriteLine(text);
        }
    }
}
