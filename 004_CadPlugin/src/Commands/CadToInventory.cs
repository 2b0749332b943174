/*
 * Opens the inventory toolbar as a modeless window unless it is already open, and hooks its events
 * so that the inventory command runs with the toolbar's data.
 */
using Autodesk.AutoCAD.ApplicationServices;


namespace CadPlugin.Commands
{
    class CadToInventory
    {
        public static void Invoke(Document doc)
        {
            CadPlugin.Inventories.CadToInventories.MainToolbars.MainToolbar form = CadPlugin.Inventories.CadToInventories.MainToolbars.MainToolbar.GetForm();

            if (form.FormAlreadyOpened)
                return;

            Application.ShowModelessDialog(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle, form);

            //When data is ready, start the inventory after the toolbar is closed
            form.DataReady += d =>
            {
                form.FormClosed += (_, __) =>
                {
                    InventoryCommands.StartCommand(doc, d);
                };
            };
        }


    }
}
