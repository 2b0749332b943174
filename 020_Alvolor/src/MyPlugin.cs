using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

namespace Alvolor
{
    /// <summary>
    /// Плагин Zwcad - с его помощью надстройка загружается в Zwd
    /// </summary>
    public class MyPlugin : IExtensionApplication
    {
        /// <summary>
        /// Nothing is set up at load time; each command fills in the Helper fields itself.
        /// </summary>
        void IExtensionApplication.Initialize()
        {
        }

        void IExtensionApplication.Terminate()
        {

        }
    }
}
