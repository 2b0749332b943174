using System;
using System.IO;

namespace GlobalConfig
{
    /// <summary>
    /// The suite's folders: the user's documents folder of the program and its sub folders, and
    /// the installation folder (where the assemblies are). Each folder path ends with a separator,
    /// since callers append sub folders and file names to it.
    /// </summary>
    public class DirectoryManager
    {
        public static DirectoryManager Instance { get; } = new DirectoryManager();

        public string DocumentsDir { get; }
        public string DocumentsLogDir => DocumentsDir + "Log" + Path.DirectorySeparatorChar;
        public string DocumentsSewageDir => DocumentsDir + "Sewage" + Path.DirectorySeparatorChar;
        public string DocumentsProfilerDir => DocumentsDir + "Profiler" + Path.DirectorySeparatorChar;
        public string InstallationDir { get; }
        public string InstallationSewageImagesDir => InstallationDir + "SewageImages" + Path.DirectorySeparatorChar;

        private DirectoryManager()
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            DocumentsDir = Path.Combine(documents, "TALNORIO") + Path.DirectorySeparatorChar;
            InstallationDir = Path.GetDirectoryName(typeof(DirectoryManager).Assembly.Location) + Path.DirectorySeparatorChar;
        }
    }
}
