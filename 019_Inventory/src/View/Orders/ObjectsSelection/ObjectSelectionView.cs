using System;
using System.Drawing;
using System.Windows.Forms;

namespace Inventory.View.Orders.ObjectsSelection
{
    /// <summary> The controls ObjectSelectionController fills and reads. </summary>
    interface IObjectSelectionView
    {
        CheckBox IncludePipes { get; }
        CheckBox IncludeShafts { get; }
        CheckedListBox Pipes { get; }
        CheckedListBox Shafts { get; }
        RadioButton ExistingOrder { get; }
        ComboBox Orders { get; }
        event Action ClickOk;
        DialogResult ShowDialog();
    }

    /// <summary>
    /// Chooses the objects of an order (the pipes and shafts, each kind on or off) and whether they
    /// go into a new order or an existing one.
    /// </summary>
    class ObjectSelectionView : Form, IObjectSelectionView
    {
        public CheckBox IncludePipes { get; } = new CheckBox { Text = "Haltungen", Checked = true, AutoSize = true };
        public CheckBox IncludeShafts { get; } = new CheckBox { Text = "Schächte", Checked = true, AutoSize = true };
        public CheckedListBox Pipes { get; } = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        public CheckedListBox Shafts { get; } = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        /// <summary>
        /// NewOrder and ExistingOrder share one panel, so they form one radio group. The interface
        /// exposes only ExistingOrder, which is enough to tell the choice.
        /// </summary>
        public RadioButton NewOrder { get; } = new RadioButton { Text = "Neuer Auftrag", Checked = true, AutoSize = true };
        public RadioButton ExistingOrder { get; } = new RadioButton { Text = "Bestehender Auftrag", AutoSize = true };
        /// <summary>
        /// Disabled at start to match NewOrder being checked.
        /// </summary>
        public ComboBox Orders { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, Enabled = false };

        public event Action ClickOk;

        public ObjectSelectionView()
        {
            Text = "Objekte für den Auftrag";
            Size = new Size(460, 420);
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", AutoSize = true };
            var cancel = new Button { Text = "Abbrechen", AutoSize = true, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own, so ClickOk runs while the form and its controls
            // are still open. Setting DialogResult afterwards then closes the modal dialog.
            ok.Click += (_, __) =>
            {
                ClickOk?.Invoke();
                DialogResult = DialogResult.OK;
            };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 4 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // Only row 1, with the two lists, stretches; the other rows take their content's
            // height.
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            table.Controls.Add(IncludePipes, 0, 0);
            table.Controls.Add(IncludeShafts, 1, 0);
            table.Controls.Add(Pipes, 0, 1);
            table.Controls.Add(Shafts, 1, 1);
            var order = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
            order.Controls.Add(NewOrder);
            order.Controls.Add(ExistingOrder);
            order.Controls.Add(Orders);
            table.Controls.Add(order, 0, 2);
            table.SetColumnSpan(order, 2);
            // Flowing right to left, cancel (added first) sits rightmost with OK to its left.
            var buttons = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            table.Controls.Add(buttons, 0, 3);
            table.SetColumnSpan(buttons, 2);
            Controls.Add(table);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
