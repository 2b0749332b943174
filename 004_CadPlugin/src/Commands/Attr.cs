/*
 * Builds a Manager over the given document and shows MainFormView for it as a modal dialog,
 * returning once the dialog closes.
 */
using CadPlugin.BlockAttributeEdit.Data;
using CadPlugin.BlockAttributeEdit.View.MainForm;

namespace CadPlugin.Commands
{
    using Autodesk.AutoCAD.ApplicationServices;

    class Attr
    {
        public static void Start(Document doc)
        {
            var data = new BlockAttributeEdit.Data.Manager(doc);   // 023 has a namespace Manager
            var mainForm = new MainFormView(data);
            mainForm.ShowDialog();        
        }
    }
}
