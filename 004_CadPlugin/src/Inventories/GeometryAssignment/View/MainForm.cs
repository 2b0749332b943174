using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CadPlugin.Inventories.GeometryAssignment.Data;
using Inventory.CAD.GeometryAssignment.Data;

namespace CadPlugin.Inventories.GeometryAssignment.View
{
    /// <summary>
    /// Assigns drawing geometry to the inventory's objects (the inventory's "Geometrie zuweisen"):
    /// the chosen shaft or pipe is shown in the drawing (its entity, its points with the water
    /// direction, or its name label, zoomed to), "Zuweisen" picks its block/circle or line/polyline,
    /// "Richtung umkehren" turns a pipe's entity round, "Text wählen" chooses the object named by a
    /// picked text. The form hides while the user picks in the drawing.
    /// </summary>
    class MainForm : Form
    {
        private readonly CadManager cadManager;
        private readonly ZoomValue zoom = new ZoomValue(15);
        private CadSelectionManager selectionManager;
        private readonly List<IAdapter> adapters = new List<IAdapter>();

        private readonly ComboBox objects = new ComboBox { Name = "Objekt", DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly Label state = new Label { AutoSize = true };
        private readonly TextBox zoomBox = new TextBox { Name = "Zoom", Width = 60 };
        private readonly Button assign = new Button { Text = "Zuweisen", AutoSize = true };
        private readonly Button reverse = new Button { Text = "Richtung umkehren", AutoSize = true };
        private readonly Button text = new Button { Text = "Text wählen", AutoSize = true };
        private readonly Button close = new Button { Text = "Schließen", AutoSize = true, DialogResult = DialogResult.OK };

        public MainForm(CadManager cadManager)
        {
            this.cadManager = cadManager;
            Text = "Geometrie zuweisen";
            Width = 360;
            Height = 260;
            zoomBox.Text = zoom.Value.ToString();

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(new Label { Text = "Objekt", AutoSize = true });
            panel.Controls.Add(objects);
            panel.Controls.Add(state);
            panel.Controls.Add(new Label { Text = "Zoom", AutoSize = true });
            panel.Controls.Add(zoomBox);
            panel.Controls.AddRange(new Control[] { assign, reverse, text, close });
            Controls.Add(panel);
            CancelButton = close;

            objects.SelectedIndexChanged += (_, __) => ShowSelected();
            zoomBox.TextChanged += (_, __) => { if (int.TryParse(zoomBox.Text, out int z)) zoom.Value = z; };
            assign.Click += (_, __) => Pick(() =>
            {
                if (Selected is ShaftAdapter shaft) cadManager.AssignShaftEntity(shaft);
                if (Selected is PipeAdapter pipe) cadManager.AssignPipeEntity(pipe);
            });
            reverse.Click += (_, __) =>
            {
                if (Selected is PipeAdapter pipe && pipe.IsCadObjectAssigned) cadManager.ReversePipePoints(pipe);
            };
            text.Click += (_, __) => Pick(() =>
            {
                string name = cadManager.GetTextString()?.Trim();
                int i = adapters.FindIndex(a => a.Name == name);
                if (i >= 0) objects.SelectedIndex = i;
            });
            // An entity changed in the drawing changes its object's state only (showing it again
            // would touch the entity once more).
            cadManager.PipeUpdated += _ => ShowState();
            cadManager.ShaftUpdated += _ => ShowState();
            FormClosed += (_, __) => selectionManager?.Dispose();
        }

        private IAdapter Selected => objects.SelectedIndex < 0 ? null : adapters[objects.SelectedIndex];

        /// <summary> The objects the inventory hands over: shafts first, then pipes. </summary>
        public void Initialize(DataManagerEventArgs args)
        {
            adapters.AddRange(args.Shafts.Select(s => new ShaftAdapter(s)));
            adapters.AddRange(args.Pipes.Select(p => new PipeAdapter(p)));
            selectionManager = new CadSelectionManager(cadManager.document, args, new ZoomManager(cadManager.document, zoom));
            objects.Items.AddRange(adapters.Select(a => (object)a.Name).ToArray());
            if (adapters.Count > 0) objects.SelectedIndex = 0;
        }

        /// <summary> The form steps aside while the user picks in the drawing and comes back after. </summary>
        private void Pick(Action pick)
        {
            selectionManager.CancelSelection();
            using (cadManager.document.Editor.StartUserInteraction(this))
                pick();
            ShowSelected();
        }

        private void ShowSelected()
        {
            if (Selected == null) return;
            ShowState();
            selectionManager.SelectionChanged(Selected);
        }

        private void ShowState()
        {
            var a = Selected;
            if (a == null) return;
            reverse.Enabled = a is PipeAdapter;
            state.Text = a.IsCadObjectAssigned ? "Zeichnungsobjekt zugewiesen"
                : a.IsGeometryAssigned ? "Geometrie vorhanden" : "Keine Geometrie";
        }
    }
}
