using CadPlugin.HatchToolbars.Persistence;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CadPlugin.HatchToolbars
{
    /// <summary>
    /// The area toolbar: one button per saved area stamp (SingleHatchData) and the table buttons;
    /// each raises its event, which Commands.HatchToolbar routes to HatchCommands. It records in
    /// the settings whether it is open, so the next start can reopen it.
    /// </summary>
    class Toolbar : Form
    {
        public event Action<SingleHatchData> HatchSelected;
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
            Text = "Flächen";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(180, 420);
            BackColor = ToolbarColorSettings.Instance.BackgroundColor;

            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            List<SingleHatchData> data = DataPersistence.GetHatchData();
            if (data == null || data.Count == 0)
            {
                // First start: one default stamp, kept for the next sessions.
                data = new List<SingleHatchData> { new SingleHatchData() };
                DataPersistence.SaveHatchData(data);
            }
            foreach (var d in data)
            {
                var item = d;
                panel.Controls.Add(NewButton(item.Name, () => HatchSelected?.Invoke(item), item.HatchType.PatternColor.ToColor()));
            }
            panel.Controls.Add(NewButton("Tabelle erstellen", () => CreateTable?.Invoke()));
            panel.Controls.Add(NewButton("Tabelle löschen", () => DeleteTable?.Invoke()));
            panel.Controls.Add(NewButton("Fläche hinzufügen", () => AppendAreaToTable?.Invoke()));
            panel.Controls.Add(NewButton("Fläche entfernen", () => RemoveAreaFromtTable?.Invoke()));
            panel.Controls.Add(NewButton("Fläche zeigen", () => AreaToSelection?.Invoke()));
            panel.Controls.Add(NewButton("Alle Flächen zeigen", () => AllAreasToSelection?.Invoke()));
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
            var b = new Button { Text = text, Width = 160, ForeColor = color ?? ToolbarColorSettings.Instance.TextColor };
            b.Click += (_, __) => click();
            return b;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            quitting = false;
            Properties.HatchToolbar.Default.ToolbarOpened = true;
            Properties.HatchToolbar.Default.Save();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Closed by the user: not reopened on the next start.
            if (!quitting)
            {
                Properties.HatchToolbar.Default.ToolbarOpened = false;
                Properties.HatchToolbar.Default.Save();
            }
            base.OnFormClosing(e);
        }
    }
}
