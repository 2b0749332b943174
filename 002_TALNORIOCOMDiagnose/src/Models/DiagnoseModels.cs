using System.IO;

namespace _TALNORIO_COM_Diagnose.Models
{
    /// <summary> A module of an installed version (a plug-in or COM library in its folder). </summary>
    public interface IModule
    {
        string Name { get; }
        string FilePath { get; }
    }

    public class FileModule : IModule
    {
        public FileModule(string filePath) { FilePath = filePath; }
        public string Name => Path.GetFileName(FilePath);
        public string FilePath { get; }
        public override string ToString() => Name;
    }

    /// <summary> An installed version: its id and its folder ("TALNORIO 21.03", "TALNORIO Dev"). </summary>
    public class VersionInfo
    {
        public VersionId Id { get; set; }
        public string Folder { get; set; }
        public override string ToString() => Id.GetFolderName();
    }

    /// <summary> A demand-load entry of a CAD host: its registry key and the file it loads. </summary>
    public class AutoloadItem
    {
        public string Key { get; set; }
        public string Loader { get; set; }
        public override string ToString() => Key + ": " + Loader;
    }
}
