// Stand-in for Windows Explorer (explorer.exe), which is not here: programs such as 012
// OpenExplorer start it with a path to open. It prints the request it received, one line per
// path, and whether that path exists; it opens nothing.
using System;
using System.IO;

namespace Explorer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var path = string.Join(" ", args);
            if (path.StartsWith("/select,"))   // opens the folder with the file selected (004's CSV export)
                path = path.Substring("/select,".Length).Trim();
            var exists = File.Exists(path) || Directory.Exists(path);
            Console.WriteLine("explorer: open " + path + (exists ? "" : " (not found)"));
            return exists ? 0 : 1;
        }
    }
}
