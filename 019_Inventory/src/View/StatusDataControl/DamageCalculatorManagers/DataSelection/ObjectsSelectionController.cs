/*
 * Wraps a selection dialog. ShowForm fills it with the names of the given inspected objects, the
 * identifier of the current condition collective and those of every collective under the same
 * parent. It then shows the dialog modally and reports whether it closed with OK. While the dialog
 * is open, its events update Selected and SelectedObjects, which callers read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Isybau2015.Identifikations.Datenkollektives;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using Isybau2015.Identifikations.Datenkollektives.Zustandsdatenkollektivs;

namespace Inventory.View.StatusDataControl.DamageCalculatorManagers.DataSelection
{
    public class ObjectsSelectionController
    {
        public enum Selection
        {
            Cancel,
            SelectedObjects,
            CurrentZus,
            AllZus            
        }

        /// <summary>
        /// Flags values, so Kante and Knoten can be combined; ShowForm starts with both.
        /// </summary>
        [Flags]
        public enum SelectionObjects
        {
            None = 0,
            Kante = 1,
            Knoten = 2
        }

        ObjectsSelection form;

        Selection currentSelection = Selection.SelectedObjects;
        public Selection Selected { get { return currentSelection; } }
        public SelectionObjects SelectedObjects { get; private set; }

        public ObjectsSelectionController()
        {
            form = new ObjectsSelection();
            form.UserSelected += Form_UserSelected;
            form.UserSelectedObjects += Form_UserSelectedObjects;
        }

        private void Form_UserSelectedObjects(SelectionObjects obj)
        {
            SelectedObjects = obj;
        }

        private void Form_UserSelected(Selection obj)
        {
            currentSelection = obj;
        }

        public bool ShowForm(IEnumerable<InspizierteAbwassertechnischeAnlagen> selectedObjects, Zustandsdatenkollektiv zus)
        {
            // Reset on each showing so that a dialog closed without a selection event reads as
            // Cancel, and the object kinds default to both.
            currentSelection = Selection.Cancel;
            SelectedObjects = SelectionObjects.Kante | SelectionObjects.Knoten;
            form.Objects = selectedObjects.Select(e => e.Objektbezeichnung).ToArray();
            form.CurrentZus = zus.Kennung;
            // Includes the current collective's own identifier, since it lists every condition
            // collective held by its parent.
            form.AllZus = zus.Parent.Zustandsdatenkollektiv.Select(z => z.Kennung).ToArray();

            var res = form.ShowDialog();
            return res == DialogResult.OK;
        }
    }
}
