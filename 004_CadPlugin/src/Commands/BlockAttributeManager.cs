/*
 * Command entry that passes the document straight to BlockAttributesManagerController.Start and
 * does nothing else.
 */
using CadPlugin.BlockAttributeManagers;
using CadPlugin.Common;

namespace CadPlugin.Commands
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;

    using MyUtilities.Extensions;

    class BlockAttributeManager
    {
        public static void Invoke(Document doc)
        {
            BlockAttributesManagerController.Start(doc);
        }

    }
}
