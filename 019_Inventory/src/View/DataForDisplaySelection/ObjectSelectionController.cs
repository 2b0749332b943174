/*
 * Opens the ObjectsSelection form as a modal dialog, set up either for plain object selection or
 * for geometry assignment, and reports whether the user confirmed with OK.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace Inventory.View.DataForDisplaySelection {
    class ObjectSelectionController {
        public static bool StartRegularForm(SelectionData data, IList<string> selectedObjects) {
            IObjectSelection objSelection = new ObjectsSelection();
            objSelection.Initialize(data, selectedObjects);
            // ShowDialog blocks until the form closes, so the choices written into selectedObjects
            // are final when this returns.
            DialogResult dialogResult = ((Form)objSelection).ShowDialog();

            return dialogResult == DialogResult.OK;
        }

        public static bool StartGeometryAssignmentForm(SelectionData data, IList<string> selectedObjects) {
            IObjectSelection objSelection = new ObjectsSelection();
            objSelection.InitializeGeometryAssignment(data, selectedObjects);
            DialogResult dialogResult = ((Form)objSelection).ShowDialog();

            return dialogResult == DialogResult.OK;
        }
    }
}
