using System;
using System.Linq;
using System.Windows.Forms;
using Inventory.Model.Documents;

namespace Inventory.View.DocumentsForms.AddDocuments
{
    /// <summary>
    /// Asks for the documents to add to an object: the files, a project (procedure) folder, a date
    /// folder, or the shared folder.
    /// </summary>
    class AddDocumentsController
    {
        /// <summary> The chosen files; null when the user cancels or chooses none. </summary>
        public static FileData[] GetFiles()
        {
            using (var view = new AddDocumentsView())
            {
                // The result is null rather than an empty array, also when the user confirms an
                // empty list.
                if (view.ShowDialog() != DialogResult.OK || view.Files.Items.Count == 0)
                    return null;
                // One FileData per list entry, duplicates included. All entries share the same
                // project, shared flag and date.
                return view.Files.Items.Cast<string>().Select(f =>
                {
                    var data = new FileData
                    {
                        ProjectName = string.IsNullOrWhiteSpace(view.ProjectName.Text) ? null : view.ProjectName.Text,
                        SharedFile = view.Shared.Checked,
                        Date = view.UseDate.Checked ? view.Date.Value.Date : (DateTime?)null,
                    };
                    data.SetSourceFile(f);
                    return data;
                }).ToArray();
            }
        }
    }

    class AddDocumentsView : Form
    {
        public ListBox Files { get; } = new ListBox { Dock = DockStyle.Fill };
        public TextBox ProjectName { get; } = new TextBox { Width = 200 };
        public CheckBox UseDate { get; } = new CheckBox { Text = "Datum", AutoSize = true };
        public DateTimePicker Date { get; } = new DateTimePicker { Width = 200 };
        public CheckBox Shared { get; } = new CheckBox { Text = "Gemeinsamer Ordner", AutoSize = true };

        public AddDocumentsView()
        {
            Text = "Dokumente hinzufügen";
            Width = 500;
            Height = 400;
            var add = new Button { Text = "Dateien...", AutoSize = true };
            add.Click += (_, __) =>
            {
                // Each pick appends to the list; earlier picks stay.
                using (var dialog = new OpenFileDialog { Multiselect = true, CheckFileExists = true })
                    if (dialog.ShowDialog() == DialogResult.OK)
                        Files.Items.AddRange(dialog.FileNames);
            };
            // OK closes even with no files; GetFiles then returns null.
            var ok = new Button { Text = "OK", AutoSize = true, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Abbrechen", AutoSize = true, DialogResult = DialogResult.Cancel };
            var options = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            options.Controls.AddRange(new Control[] { add, new Label { Text = "Projekt", AutoSize = true }, ProjectName, UseDate, Date, Shared });
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { ok, cancel });
            Controls.Add(Files);
            Controls.Add(options);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
