/*
 * Runs a modal dialog in which the user picks pipes and shafts for an order, and may pick an
 * existing order from the master data. SelectObjectsForOrder resets two static result fields,
 * builds the controller that fills the view, and shows the dialog. The OK handler writes the
 * checked objects and the chosen order into those fields, which are then packed into the result.
 * If OK never ran, the objects stay null and the method returns null.
 */
using Inventory.CAD;
using Inventory.View.Orders.Models;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Inventory.View.Orders.ObjectsSelection
{
    class ObjectSelectionController
    {
        static IEnumerable<SingleObject> orderObjects;
        static Auftrag selectedExistingOrder;

        public static OrderSelectionResult SelectObjectsForOrder(Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv stamm, IEnumerable<SingleObject> selectedObjects)
        {
            // The fields are reset before each call so results from an earlier dialog cannot carry
            // over. A null orderObjects afterwards means the dialog closed without OK.
            selectedExistingOrder = null;
            orderObjects = null;

            var view = new ObjectSelectionView();
            var controller = new ObjectSelectionController(view, stamm, selectedObjects);
            view.ShowDialog();
            return orderObjects == null 
                ? null 
                : new OrderSelectionResult()
                    {
                        Objects = orderObjects,
                        SelectedOrder = selectedExistingOrder
                    };
        }

        /// <summary>
        /// Class used for inserting objects to checkedlistbox
        /// </summary>
        class CheckedListBoxItem
        {
            public string Name { get; private set; }
            public SingleObject Item { get; set; }
            public CheckedListBoxItem(SingleObject o)
            {
                this.Item = o;
                this.Name = o.Abwasser.Objektbezeichnung;
            }

            public override string ToString()
            {
                return Name;
            }
        }

        class InternalComboBoxItem
        {
            public string Name { get; private set; }
            public Auftrag Order { get; set; }

            public InternalComboBoxItem(Auftrag a)
            {
                this.Order = a;
                // When no title is set, the entry shows the order id instead, so unnamed orders
                // can still be told apart.
                this.Name = Order.AuftragsbezeichnungIsSet ? Order.Auftragsbezeichnung : $"<Not set. Id={Order.Auftragskennung}";
            }
        }

        private ObjectSelectionController(IObjectSelectionView view, Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv stamm, IEnumerable<SingleObject> selectedObject)
        {
            this.view = view;
            this.selectedObjects = selectedObject;
            this.stamm = stamm;

            InitializeData();
            view.ClickOk += View_ClickOk;
        }

        private void View_ClickOk()
        {
            // Objects are gathered only from lists whose include box is checked, then sorted by
            // Objektbezeichnung using culture-sensitive string comparison.
            bool includePipes = view.IncludePipes.Checked;
            bool includeShafts = view.IncludeShafts.Checked;
            var list = new List<SingleObject>();

            if (includePipes)
            {
                foreach (var item in view.Pipes.CheckedItems)
                {
                    list.Add(((CheckedListBoxItem)item).Item);
                }
            }
            if (includeShafts)
            {
                foreach (var item in view.Shafts.CheckedItems)
                {
                    list.Add(((CheckedListBoxItem)item).Item);
                }
            }

            list.Sort((x, y) => x.Abwasser.Objektbezeichnung.CompareTo(y.Abwasser.Objektbezeichnung));

            orderObjects = list;

            // An order is recorded only when ExistingOrder is checked. Otherwise SelectedOrder
            // stays null, which the result reads as creating a new order.
            if (view.ExistingOrder.Checked)
            {
                var res = ((InternalComboBoxItem)view.Orders.SelectedItem).Order;
                selectedExistingOrder = res;
            }
        }

        /// <summary>
        /// Splits the selection into pipes and shafts keyed by name, then adds counterparts from
        /// the master data. A pipe whose name matches a node (Objektart 2) adds that node to the
        /// shafts, and a shaft whose name matches a master-data pipe (Objektart 1) adds that pipe.
        /// The second loop also sees shafts added by the first, so pipe X with both entries is
        /// replaced by an object built from the master-data pipe. Duplicate names make ToDictionary
        /// throw.
        /// </summary>
        void InitializeData()
        {
            var pipes = new Dictionary<string, SingleObject>();
            var shafts = new Dictionary<string, SingleObject>();

            pipes = selectedObjects.Where(x => x.IsObjectPipe).ToDictionary(x => x.Abwasser.Objektbezeichnung);
            shafts = selectedObjects.Where(x => x.IsObjectShaft).ToDictionary(x => x.Abwasser.Objektbezeichnung);

            var refNodes = stamm.AbwassertechnischeAnlagen.Where(x => x.Objektart == 2).ToDictionary(x => x.Objektbezeichnung);
            var refPipes = stamm.AbwassertechnischeAnlagen.Where(x => x.Objektart == 1).ToDictionary(x => x.Objektbezeichnung);

            foreach (var p in pipes)
            {
                if (refNodes.ContainsKey(p.Key))
                {
                    SingleObject obj = new SingleObject();
                    obj.UpdateAbwasser(refNodes[p.Key], true);
                    shafts[p.Key] = obj;
                }
            }

            foreach (var p in shafts)
            {
                if (refPipes.ContainsKey(p.Key))
                {
                    SingleObject obj = new SingleObject();
                    obj.UpdateAbwasser(refPipes[p.Key], true);
                    pipes[p.Key] = obj;
                }
            }

            // Every listed item starts checked, so by default OK takes all shown pipes and shafts.
            view.Pipes.SuspendLayout();
            view.Pipes.Items.Clear();
            foreach (var item in pipes)
            {
                view.Pipes.Items.Add(new CheckedListBoxItem(item.Value), true);
            }
            view.Pipes.ResumeLayout();

            view.Shafts.SuspendLayout();
            view.Shafts.Items.Clear();
            foreach (var item in shafts)
            {
                view.Shafts.Items.Add(new CheckedListBoxItem(item.Value), true);
            }
            view.Shafts.ResumeLayout();

            // With no orders, the existing-order controls are disabled, so OK can only lead to a
            // new order. Otherwise the first order is preselected, so the SelectedItem cast in
            // View_ClickOk has an item.
            if (stamm.Auftrags.Count == 0)
            {
                view.ExistingOrder.Enabled = false;
                view.Orders.Enabled = false;
            }
            else
            {
                view.Orders.DisplayMember = nameof(InternalComboBoxItem.Name);
                view.Orders.DataSource = stamm.Auftrags.Select(x => new InternalComboBoxItem(x)).ToList();
                view.Orders.SelectedIndex = 0;
                view.ExistingOrder.CheckedChanged += (_, e) => view.Orders.Enabled = view.ExistingOrder.Checked;
            }

            // These handlers only toggle the lists' Enabled state. The include boxes decide in
            // View_ClickOk which lists are read.
            view.IncludePipes.CheckedChanged += (_, e) => view.Pipes.Enabled = view.IncludePipes.Checked;
            view.IncludeShafts.CheckedChanged += (_, e) => view.Shafts.Enabled = view.IncludeShafts.Checked;
        }

        IObjectSelectionView view;
        IEnumerable<SingleObject> selectedObjects;
        Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektiv stamm;
    }
}
