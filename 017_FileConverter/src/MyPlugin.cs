using System.Windows.Forms;
using FileConverter.Models.LandXML;
using FileConverter.Services.Converters;
using FileConverter.Services.DA40;
using FileConverter.Services.Formats;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;

[assembly: ExtensionApplication(typeof(FileConverter.MyPlugin))]
namespace FileConverter
{
    /// <summary>
    /// Registered through the assembly-level ExtensionApplication attribute, so ZWCAD instantiates
    /// this class when the plugin loads. Initialize and Terminate do nothing.
    /// </summary>
    public class MyPlugin : IExtensionApplication
    {
        void IExtensionApplication.Initialize()
        {
        }

        void IExtensionApplication.Terminate()
        {
        }
    }
}
