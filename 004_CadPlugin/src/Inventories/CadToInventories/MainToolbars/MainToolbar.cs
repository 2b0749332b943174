using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CadPlugin.Inventories.CadToInventories.Data;
using Inventory.CAD.CadToInventories.Datas;

namespace CadPlugin.Inventories.CadToInventories.MainToolbars
{
    /// <summary>
    /// Builds a new inventory from the drawing (CadToInventory): "Schacht" and "Haltung" add an
    /// object by picking its block/circle or line/polyline, "Name aus Text" names the current one
    /// by a picked text, "Entfernen" drops it; the chosen row is highlighted in the drawing.
    /// "Inventar erstellen" (all names set and unique) hands the objects over (DataReady) and
    /// closes. One toolbar at a time.
    /// </summary>
    class MainToolbar : Form
    {
        private static MainToolbar form;

        /// <summary> The open toolbar, or a new one. </summary>
        public static MainToolbar GetForm()
        {
            if (form == null || form.IsDisposed)
                form = new MainToolbar();
            return form;
        }

        /// <summary> Shown already (a second call finds it open). </summary>
        public bool FormAlreadyOpened => Visible;

        public event Action<DataManager> DataReady;

        private readonly CadManager cadManager = new CadManager();
        private readonly List<IAdapter> adapters = new List<IAdapter>();
        private readonly DataGridView grid = new DataGridView
        {
            Name = "Objekte", Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
        };
        private readonly DuplicateManager duplicates;

        private MainToolbar()
        {
            Text = "Inventar aus Zeichnung";
            Width = 420;
            Height = 320;
            grid.Columns.Add("Name", "Name");
            grid.Columns.Add("Typ", "Typ");
            grid.Columns["Typ"].ReadOnly = true;
            duplicates = new DuplicateManager(grid, "Name");

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.Add(Button("Schacht", () => Add(new ShaftAdapter(), "Schacht", a => cadManager.AssignShaftEntity((ShaftAdapter)a))));
            buttons.Controls.Add(Button("Haltung", () => Add(new PipeAdapter(), "Haltung", a => cadManager.AssignPipeEntity((PipeAdapter)a))));
            buttons.Controls.Add(Button("Name aus Text", NameFromText));
            buttons.Controls.Add(Button("Entfernen", Remove));
            buttons.Controls.Add(Button("Inventar erstellen", Create));
            buttons.Controls.Add(Button("Schließen", Close));
            Controls.Add(grid);
            Controls.Add(buttons);

            grid.SelectionChanged += (_, __) =>
            {
                if (Current >= 0) cadManager.SetObjectSelected(adapters[Current], true);
            };
            FormClosed += (_, __) => cadManager.UnselectCurrentObject();
        }

        private static Button Button(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (_, __) => click();
            return b;
        }

        private int Current => grid.CurrentRow?.Index ?? -1;

        /// <summary> A row for the object once its entity is picked (the user names it then). </summary>
        private void Add(IAdapter adapter, string type, Func<IAdapter, bool> pick)
        {
            if (!pick(adapter))
                return;
            adapters.Add(adapter);
            int row = grid.Rows.Add("", type);
            grid.CurrentCell = grid[0, row];
        }

        private void NameFromText()
        {
            if (Current < 0) return;
            var text = cadManager.GetTextString();
            if (text != null)
                grid[0, Current].Value = text.Trim();
        }

        private void Remove()
        {
            if (Current < 0) return;
            cadManager.UnselectCurrentObject();
            int row = Current;
            adapters.RemoveAt(row);
            grid.Rows.RemoveAt(row);
        }

        private void Create()
        {
            if (!duplicates.IsValid)
            {
                MessageBox.Show("Jedes Objekt braucht einen eigenen Namen.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var data = new DataManager();
            for (int i = 0; i < adapters.Count; i++)
            {
                string name = ((string)grid[0, i].Value).Trim();
                if (adapters[i] is ShaftAdapter shaft)
                {
                    shaft.Abwasser.Objektbezeichnung = name;
                    data.Shafts.Add(new Inventory.CAD.GeometryAssignment.Data.Shaft(shaft.Abwasser));
                }
                if (adapters[i] is PipeAdapter pipe)
                {
                    pipe.Abwasser.Objektbezeichnung = name;
                    data.Pipes.Add(new Inventory.CAD.GeometryAssignment.Data.Pipe(pipe.Abwasser));
                }
            }
            DataReady?.Invoke(data);
            Close();
        }
    }
}
