using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Inventory.Model.ColumnsGroups;

namespace Inventory.View.DataGridViewColumnReorderingControl
{
    internal interface IDataGridViewColumnReordering
    {
        event Action FormClosed;
        IList<string> ResultColumnNameCollection { get; }
        DialogResult OpenForm(ColumnGroupCollection columns, string headerText);
        DialogResult OpenForm(IEnumerable<string> allColumns, IList<string> displayedColumns, string headerText, IEnumerable<string> fixedColumns = null);
    }

    public interface IDataGridViewColumnReorderingView
    {
        event Action ButtonOk_Click;
        event Action ButtonMoveUp_Click;
        event Action ButtonMoveDown_Click;
        event Action ButtonToggle_Click;
        event Action ButtonResetOrder_Click;
        event Action ClosingStarted;
        event Action CreateNewGroup;
        event Action DeleteGroup;
        /// <summary> One row per column: index (shown order), name, shown (checkbox). </summary>
        DataGridView DataGridViewMain { get; }
        /// <summary> The column groups (named column orders). </summary>
        ComboBox Groups { get; }
        string FormText { set; }
    }

    /// <summary> Dialog to choose, order and group the columns of a grid. </summary>
    public class DataGridViewColumnReorderingView : Form, IDataGridViewColumnReorderingView
    {
        public event Action ButtonOk_Click;
        public event Action ButtonMoveUp_Click;
        public event Action ButtonMoveDown_Click;
        public event Action ButtonToggle_Click;
        public event Action ButtonResetOrder_Click;
        public event Action ClosingStarted;
        public event Action CreateNewGroup;
        public event Action DeleteGroup;

        /// <summary>
        /// Rows cannot be added or deleted by the user, so the grid keeps exactly one row per
        /// column, and single full-row selection gives Move Up and Move Down one row to act on.
        /// </summary>
        public DataGridView DataGridViewMain { get; } = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
        };
        /// <summary>
        /// DropDownList allows only an existing group to be chosen; new names come through
        /// CreateNewGroup.
        /// </summary>
        public ComboBox Groups { get; } = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        public string FormText { set => Text = value; }

        public DataGridViewColumnReorderingView()
        {
            Width = 450;
            Height = 600;
            // Only the Visible checkbox is editable; Index and Column are read-only.
            DataGridViewMain.Columns.Add(new DataGridViewTextBoxColumn { Name = "Index", HeaderText = "Nr.", ReadOnly = true, Width = 40 });
            DataGridViewMain.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column", HeaderText = "Spalte", ReadOnly = true, AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            DataGridViewMain.Columns.Add(new DataGridViewCheckBoxColumn { Name = "Visible", HeaderText = "Anzeigen", Width = 60 });

            var groups = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            groups.Controls.Add(Groups);
            groups.Controls.Add(Button("Neue Gruppe", () => CreateNewGroup?.Invoke()));
            groups.Controls.Add(Button("Gruppe löschen", () => DeleteGroup?.Invoke()));

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(Button("Hoch", () => ButtonMoveUp_Click?.Invoke()));
            buttons.Controls.Add(Button("Runter", () => ButtonMoveDown_Click?.Invoke()));
            buttons.Controls.Add(Button("Alle ein/aus", () => ButtonToggle_Click?.Invoke()));
            buttons.Controls.Add(Button("Reihenfolge zurücksetzen", () => ButtonResetOrder_Click?.Invoke()));
            var ok = Button("OK", () => ButtonOk_Click?.Invoke());
            // Button sets the form's DialogResult before raising Click, so the ButtonOk_Click
            // handlers still run before the dialog closes with OK.
            ok.DialogResult = DialogResult.OK;
            buttons.Controls.Add(ok);

            // The Fill grid is added first, so it is laid out last and takes the space left
            // between the top and bottom panels.
            Controls.Add(DataGridViewMain);
            Controls.Add(groups);
            Controls.Add(buttons);
            // This fires on every close, including the title bar and after OK (then after
            // ButtonOk_Click).
            FormClosing += (_, __) => ClosingStarted?.Invoke();
        }

        static Button Button(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (_, __) => click();
            return b;
        }
    }
}

namespace Inventory.View.DataGridViewColumnReorderingControl.GroupName
{
    /// <summary> Asks for the name of a new column group (not empty, not taken). </summary>
    public class Group_name : Form
    {
        readonly TextBox textName = new TextBox { Dock = DockStyle.Top };
        readonly HashSet<string> taken;

        public Group_name(IEnumerable<string> existingNames)
        {
            // The default comparer is ordinal and case-sensitive: with "Gruppe" taken, "gruppe"
            // and " Gruppe" are still accepted. Repeated existing names are harmless.
            taken = new HashSet<string>(existingNames);
            Text = "Gruppenname";
            Width = 300;
            Height = 120;
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom };
            ok.Click += (_, __) =>
            {
                // A blank or taken name leaves the dialog open without a message.
                if (string.IsNullOrWhiteSpace(textName.Text) || taken.Contains(textName.Text))
                    return;
                DialogResult = DialogResult.OK;
                Close();
            };
            Controls.Add(textName);
            Controls.Add(ok);
            // Enter goes through the same check as the OK click.
            AcceptButton = ok;
        }

        /// <summary>
        /// Not trimmed. Only meaningful when the dialog returned OK; after a cancel it holds
        /// whatever was typed.
        /// </summary>
        public string NameForGroup => textName.Text;
    }
}
