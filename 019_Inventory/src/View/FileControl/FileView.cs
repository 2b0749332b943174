using System;
using System.Windows.Forms;

namespace Inventory.View.FileControl
{
    public interface IFileView
    {
        event Action AddNewFilesEvent;
        event Action LoadSelectedFilesEvent;
        event Action LoadOwnersFileEvent;
        /// <summary> Recent files: column 0 the full file name, column 1 "Ja" when it is loaded. </summary>
        DataGridView DGVFiles { get; }
        bool AutosaveLoaded { get; set; }
    }

    /// <summary> The files tab: recent ISYBAU files, load new or selected files, load owners. </summary>
    public class FileView : UserControl, IFileView
    {
        public event Action AddNewFilesEvent;
        public event Action LoadSelectedFilesEvent;
        public event Action LoadOwnersFileEvent;

        public DataGridView DGVFiles { get; } = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            ReadOnly = true,
            RowHeadersVisible = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
        };
        /// <summary>
        /// A plain flag; the view itself never sets or reads it.
        /// </summary>
        public bool AutosaveLoaded { get; set; }

        /// <summary>
        /// The buttons are exposed as well as the events raised by their clicks.
        /// </summary>
        public Button ButtonAddFiles { get; } = new Button { Text = "Dateien laden...", AutoSize = true };
        public Button ButtonLoadSelected { get; } = new Button { Text = "Ausgewählte laden", AutoSize = true };
        public Button ButtonLoadOwners { get; } = new Button { Text = "Eigentümer laden", AutoSize = true };

        public FileView()
        {
            DGVFiles.Columns.Add("File", "Datei");
            DGVFiles.Columns.Add("Loaded", "Geladen");
            // Against the default weight of 100, "Loaded" gets about 15/115, roughly 13 %, of the
            // width.
            DGVFiles.Columns[1].FillWeight = 15;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { ButtonAddFiles, ButtonLoadSelected, ButtonLoadOwners });
            // The grid is added before the top panel so it fills only the space below the buttons.
            Controls.Add(DGVFiles);
            Controls.Add(buttons);
            ButtonAddFiles.Click += (_, __) => AddNewFilesEvent?.Invoke();
            ButtonLoadSelected.Click += (_, __) => LoadSelectedFilesEvent?.Invoke();
            ButtonLoadOwners.Click += (_, __) => LoadOwnersFileEvent?.Invoke();
        }
    }
}
