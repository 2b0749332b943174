using System.Windows.Forms;
using FileConverter.Models.LandXML;
using FileConverter.Services.Converters;
using FileConverter.Services.DA40;
using FileConverter.Services.Formats;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(FileConverter.MyPlugin))]
// 022's axis import and export ("Axis acad") go through the DA40 and LandXML classes here.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Axis acad")]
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
