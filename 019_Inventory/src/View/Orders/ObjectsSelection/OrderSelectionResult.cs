/*
 * Carries the dialog's chosen objects and order; a null SelectedOrder means a new order should be
 * created.
 */
using Inventory.CAD;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using System.Collections.Generic;

namespace Inventory.View.Orders.ObjectsSelection
{
    class OrderSelectionResult
    {
        public IEnumerable<SingleObject> Objects { get; set; }
        public Auftrag SelectedOrder { get; set; }
        public bool CreateNewOrder => SelectedOrder == null;
    }
}
