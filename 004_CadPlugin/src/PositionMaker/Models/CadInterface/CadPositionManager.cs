/*
 * Lets the user add up quantities from drawing objects through a modal main form. Start wires the
 * controller's SelectObjects event to a handler that keeps the active document, then blocks in
 * ShowDialog until the form closes. On each request the handler picks a counting, length or area
 * group, prompts for a selection filtered by that group, and sums the chosen objects inside a
 * database transaction. The results go back to the caller by being written into the same
 * event-args object the controller raised.
 */
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using CadPlugin.PositionMaker.Models.CadInterface.SelectionGroups;
using CadPlugin.PositionMaker.Views.MainView;
using Autodesk.AutoCAD.DatabaseServices;
using CadPlugin.PositionMaker.Models.CadInterface.AttributesReader;
using Inventory.Positions;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;


namespace CadPlugin.PositionMaker.Models.CadInterface
{
    class CadPositionManager
    {
        public static void Start(Document doc)
        {
            var mainView = new MainForm();
            var ctrl = new MainController(mainView);
            // The lambda captures doc, so every selection request raised while the form is open
            // works on the document passed to Start.
            ctrl.SelectObjects += e => Ctrl_SelectObjects(e, doc);
            mainView.ShowDialog();
        }

        private static void Ctrl_SelectObjects(SelectObjectsEventArgs obj, Document doc)
        {
            var database = doc.Database;
            var editor = doc.Editor;
            ISelectionGroup grp = null;
            string msg = "";
            switch (obj.Group)
            {
                case CadObjectGroup.Count:
                    grp = new CountingGroup();
                    break;
                case CadObjectGroup.Length:
                    grp = new LengthGroup();
                    break;
                case CadObjectGroup.Area:
                    grp = new AreaGroup();
                    break;
            }

            // A group value outside the three cases leaves grp null, so no prompt is shown and the
            // event args keep their values.
            if (grp == null)
                return;
            editor.WriteMessage(msg + "\n");

            var hatRes = editor.GetSelection(grp.GetFilter());

            // A cancelled or failed selection also leaves TotalSum and TotalObjectsSelected
            // unchanged.
            if (hatRes.Status == PromptStatus.OK)
            {
                using (var trans = database.TransactionManager.StartTransaction())
                {
                    var td = new TransactionData(doc, trans);
                    var ids = hatRes.Value.GetObjectIds();
                    // The group object reads the selected ids through the transaction wrapper; the
                    // transaction is disposed when the using block ends.
                    var csum = grp.PerformCalculation(td, ids);

                    obj.TotalObjectsSelected = ids.Length;
                    obj.TotalSum = csum;

                }
            }
        }
    }
}
