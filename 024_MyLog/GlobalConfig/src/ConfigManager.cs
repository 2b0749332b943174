using System.IO;
using System.Xml;

namespace GlobalConfig
{
    /// <summary>
    /// The suite's configuration: the XML file "TALNORIO config.xml", taken from the user's documents
    /// folder of the program when there is one there, else from the installation folder. Each
    /// section is a child element of the root.
    /// </summary>
    public class ConfigManager
    {
        public const string ConfigFileName = "TALNORIO config.xml";

        public static ConfigManager Instance { get; } = new ConfigManager();

        public string LogConfigSection => "log";

        private readonly XmlDocument document = new XmlDocument();

        private ConfigManager()
        {
            var file = Path.Combine(DirectoryManager.Instance.DocumentsDir, ConfigFileName);
            if (!File.Exists(file))
                file = Path.Combine(DirectoryManager.Instance.InstallationDir, ConfigFileName);
            document.Load(file);
        }

        public XmlElement GetSection(string name)
        {
            return document.DocumentElement[name];
        }
    }
}
