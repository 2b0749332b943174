using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CadPlugin.PositionMaker.Models.CadInterface;
using Inventory.Positions;

namespace CadPlugin.PositionMaker.Views.MainView
{
    /// <summary>
    /// The positions window: a position list, the measuring buttons (by unit, count, length,
    /// area) for the chosen position, and the file buttons. Its controller does the work.
    /// </summary>
    class MainForm : Form
    {
        /// <summary>
        /// With no handler attached, the buttons that raise these events do nothing.
        /// </summary>
        public event Action<string> LoadRequested;
        public event Action<string, CadObjectGroup?> MeasureRequested;
        public event Action ReadFromDrawingRequested;
        public event Action<string> ImportPricesRequested;
        public event Action<string> SaveRequested;

        private readonly ComboBox positionBox = new ComboBox { Name = "positionBox", DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
        private readonly ListBox list = new ListBox { Name = "positionsList", Width = 560, Height = 220 };
        private readonly Label message = new Label { AutoSize = true };

        public MainForm()
        {
            Text = "Positionen";
            Width = 600;
            Height = 420;
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.LeftToRight };
            panel.Controls.Add(Button("D8X laden", () => AskFile(new OpenFileDialog { Filter = "D8X (*.d8*)|*.d8*|Alle|*.*" }, LoadRequested)));
            panel.Controls.Add(new Label { Text = "Position", AutoSize = true });
            panel.Controls.Add(positionBox);
            // A null group leaves the choice of measuring to the handler; the other buttons fix
            // the group.
            panel.Controls.Add(Button("Messen", () => Measure(null)));
            panel.Controls.Add(Button("Anzahl", () => Measure(CadObjectGroup.Count)));
            panel.Controls.Add(Button("Länge", () => Measure(CadObjectGroup.Length)));
            panel.Controls.Add(Button("Fläche", () => Measure(CadObjectGroup.Area)));
            panel.Controls.Add(Button("Aus Zeichnung", () => ReadFromDrawingRequested?.Invoke()));
            panel.Controls.Add(Button("Preise laden", () => AskFile(new OpenFileDialog { Filter = "CSV (*.csv)|*.csv|Alle|*.*" }, ImportPricesRequested)));
            panel.Controls.Add(Button("Speichern", () => AskFile(new SaveFileDialog { Filter = "XML (*.xml)|*.xml" }, SaveRequested)));
            panel.Controls.Add(list);
            panel.Controls.Add(message);
            // Cancel is mapped to this button, so Esc closes the window.
            var close = Button("Schließen", Close);
            panel.Controls.Add(close);
            CancelButton = close;
            Controls.Add(panel);
        }

        /// <summary>Lists the positions (id, title, quantity, unit, price) and a message.</summary>
        public void ShowPositions(IEnumerable<SegmentData> positions, string text)
        {
            // The chosen position is kept across a refresh while its id is still listed; otherwise
            // no position is chosen.
            var selected = positionBox.SelectedItem as string;
            positionBox.Items.Clear();
            list.Items.Clear();
            foreach (var p in positions)
            {
                positionBox.Items.Add(p.GetPositionId());
                // The quantity has up to three decimals: 12.5 shows as "12.5" and 3.14159 as
                // "3.142".
                list.Items.Add($"{p.GetPositionId()}  {p.Title}  {p.Quantity:0.###} {p.UnitOfMeasurement}  {PositionsManager.FormatPrice(p.TotalPrice)}");
            }
            if (selected != null && positionBox.Items.Contains(selected))
                positionBox.SelectedItem = selected;
            message.Text = text;
        }

        private void Measure(CadObjectGroup? group)
        {
            // With no position chosen, measuring does nothing.
            if (positionBox.SelectedItem is string id)
                MeasureRequested?.Invoke(id, group);
        }

        private static void AskFile(FileDialog dialog, Action<string> then)
        {
            // The dialog is disposed afterwards, and the handler is called only on OK.
            using (dialog)
                if (dialog.ShowDialog() == DialogResult.OK)
                    then?.Invoke(dialog.FileName);
        }

        private static Button Button(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (s, e) => click();
            return b;
        }
    }
}
