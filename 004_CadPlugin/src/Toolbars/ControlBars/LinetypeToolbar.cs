using CadPlugin.LinetypeToolbars;
using CadPlugin.LinetypeToolbars.Persistence;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CadPlugin.Toolbars.ControlBars.LinetypeToolbar
{
    /// <summary>
    /// The length toolbar: one button per saved length stamp (SingleLinetypeData), a button adding
    /// a stamp, and the table buttons; each raises its event, which Commands.LinetypeToolbar routes
    /// to LinetypeCommands. It records in
    /// the settings whether it is open, so the next start can reopen it.
    /// </summary>
    class Toolbar : Form
    {
        public event Action<SingleLinetypeData> LinetypeSelected;
        public event Action CreateTable;
        public event Action DeleteTable;
        public event Action AppendAreaToTable;
        public event Action RemoveAreaFromtTable;
        public event Action AreaToSelection;
        public event Action AllAreasToSelection;
        public event Action AreaTablesToSelection;
        public event Action SaveTableToCSV;
        public event Action TableSettings;

        public Toolbar()
        {
            Text = "Längen";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(180, 420);
            BackColor = CadPlugin.LinetypeToolbars.ToolbarColorSettings.Instance.BackgroundColor;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            List<SingleLinetypeData> data = DataPersistence.GetLinetypeData();
            if (data == null || data.Count == 0)
            {
                // First start: one default stamp, kept for the next sessions.
                data = new List<SingleLinetypeData> { new SingleLinetypeData() };
                DataPersistence.SaveLinetypeData(data);
            }
            foreach (var d in data)
            {
                var item = d;
                panel.Controls.Add(NewButton(item.Name, () => LinetypeSelected?.Invoke(item), item.LinetypeType.PatternColor.ToColor()));
            }
            // A new stamp, set in its dialog, is kept and gets its button.
            panel.Controls.Add(NewButton("Neuer Stempel", () =>
            {
                var item = new SingleLinetypeData();
                if (!SingleLinetypeViewController.Show(item))
                    return;
                data.Add(item);
                DataPersistence.SaveLinetypeData(data);
                var button = NewButton(item.Name, () => LinetypeSelected?.Invoke(item), item.LinetypeType.PatternColor.ToColor());
                panel.Controls.Add(button);
                panel.Controls.SetChildIndex(button, data.Count - 1);
            }));
            panel.Controls.Add(NewButton("Tabelle erstellen", () => CreateTable?.Invoke()));
            panel.Controls.Add(NewButton("Tabelle löschen", () => DeleteTable?.Invoke()));
            panel.Controls.Add(NewButton("Länge hinzufügen", () => AppendAreaToTable?.Invoke()));
            panel.Controls.Add(NewButton("Länge entfernen", () => RemoveAreaFromtTable?.Invoke()));
            panel.Controls.Add(NewButton("Länge zeigen", () => AreaToSelection?.Invoke()));
            panel.Controls.Add(NewButton("Alle Längen zeigen", () => AllAreasToSelection?.Invoke()));
            panel.Controls.Add(NewButton("Tabellen zeigen", () => AreaTablesToSelection?.Invoke()));
            panel.Controls.Add(NewButton("CSV speichern", () => SaveTableToCSV?.Invoke()));
            panel.Controls.Add(NewButton("Einstellungen", () => TableSettings?.Invoke()));
            Controls.Add(panel);
        }

        /// <summary>
        /// Set at quit, before the toolbar is closed (subscribed before any other handler): a
        /// toolbar closed then stays recorded as open for the next start.
        /// </summary>
        static bool quitting;

        static Toolbar()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.BeginQuit += (_, __) => quitting = true;
        }

        Button NewButton(string text, Action click, Color? color = null)
        {
            var b = new Button { Text = text, Width = 160, ForeColor = color ?? CadPlugin.LinetypeToolbars.ToolbarColorSettings.Instance.TextColor };
            b.Click += (_, __) => click();
            return b;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            quitting = false;
            Properties.LinetypeToolbar.Default.ToolbarOpened = true;
            Properties.LinetypeToolbar.Default.Save();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closed by the user: not reopened on the next start.
            if (!quitting)
            {
                Properties.LinetypeToolbar.Default.ToolbarOpened = false;
                Properties.LinetypeToolbar.Default.Save();
            }
            base.OnFormClosing(e);
        }
    }
}
