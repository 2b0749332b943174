/*
 * Shows the single linetype dialog modally for the given data and reports whether the user
 * confirmed it.
 */
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


namespace CadPlugin.LinetypeToolbars
{
    public class SingleLinetypeViewController
    {
        internal static bool Show(SingleLinetypeData data)
        {
            bool result = false;

            SingleLinetypeView view = new SingleLinetypeView(data);
            // Cancel or closing the window leaves the result false.
            if (view.ShowDialog() == DialogResult.OK)
            {
                result = true;
            }

            return result;
        }
    }
}
