using System.IO;
using System.Windows.Forms;

namespace _TALNORIO_Setup
{
    /// <summary>
    /// Paths of the installation: the setup runs from the installation folder (as its menu groups
    /// say, "StartupPath\Support\TALNORIO"), which holds the ARX/BRX modules, the Support folder
    /// with talnorio.cui and the icons.
    /// </summary>
    public static class Constants
    {
        public static readonly string sInstall_ReplaceSupportPath = Application.StartupPath;
        public static readonly string sInstall_ARXFilePath = Application.StartupPath;
        public static readonly string sInstall_IconLocation = Path.Combine(Application.StartupPath, "TALNORIO.ico");
        public static readonly string sInstall_ReggaeIconLocation = Path.Combine(Application.StartupPath, "Reggae.ico");
    }
}
