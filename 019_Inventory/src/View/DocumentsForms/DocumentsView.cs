using System;
using System.Windows.Forms;

namespace Inventory.View.DocumentsForms
{
    public interface IDocumentsView
    {
        event Action AddDocuments;
        event Action RemoveDocuments;
        event Action ChangeDocumentsDirectory;
        /// <summary> The object's name and type. </summary>
        string ObjectData { set; }
        /// <summary> Base folder of the documents. </summary>
        string DocumentsPath { get; set; }
        /// <summary> The object's documents: file name, date, folder (relative to the base), shared. </summary>
        DataGridView DGVMain { get; }
    }

    /// <summary> The documents of one object. </summary>
    public class DocumentsView : Form, IDocumentsView
    {
        readonly Label labelObject = new Label { Dock = DockStyle.Top, AutoSize = true };
        /// <summary>
        /// The path is read-only here and changes only through ChangeDocumentsDirectory.
        /// </summary>
        readonly TextBox textPath = new TextBox { ReadOnly = true, Width = 400 };

        public event Action AddDocuments;
        public event Action RemoveDocuments;
        public event Action ChangeDocumentsDirectory;

        public string ObjectData { set => labelObject.Text = value; }
        public string DocumentsPath { get => textPath.Text; set => textPath.Text = value; }
        /// <summary>
        /// Read-only without row adding; rows are filled from outside the view.
        /// </summary>
        public DataGridView DGVMain { get; } = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            ReadOnly = true,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
        };

        public DocumentsView()
        {
            Text = "Dokumente";
            Width = 700;
            Height = 450;
            DGVMain.Columns.Add("File", "Datei");
            DGVMain.Columns.Add("Date", "Datum");
            DGVMain.Columns.Add("Directory", "Ordner");
            DGVMain.Columns.Add("Shared", "Gemeinsam");
            var folder = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            folder.Controls.Add(new Label { Text = "Dokumentenordner", AutoSize = true });
            folder.Controls.Add(textPath);
            folder.Controls.Add(Button("Ändern...", () => ChangeDocumentsDirectory?.Invoke()));
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.Add(Button("Hinzufügen...", () => AddDocuments?.Invoke()));
            buttons.Controls.Add(Button("Entfernen", () => RemoveDocuments?.Invoke()));
            // Docked controls are laid out from the last added: buttons go to the bottom,
            // labelObject takes the very top, folder comes below it, and the grid fills the rest.
            Controls.Add(DGVMain);
            Controls.Add(folder);
            Controls.Add(labelObject);
            Controls.Add(buttons);
        }

        static Button Button(string text, Action click)
        {
            var b = new Button { Text = text, AutoSize = true };
            b.Click += (_, __) => click();
            return b;
        }
    }
}
