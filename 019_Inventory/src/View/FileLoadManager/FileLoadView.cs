using System;
using System.Windows.Forms;

namespace Inventory.View.FileLoadManager
{
    public interface IFileLoadView
    {
        event Action LoadNewFile;
        event Action LoadSelectedFile;
        ListBox ListBoxFiles { get; }
        /// <summary> Loaded files: name and full name. </summary>
        DataGridView DGVFileData { get; }
    }

    /// <summary> The older file dialog: recent files to choose from and the loaded files. </summary>
    public class FileLoadView : Form, IFileLoadView
    {
        public event Action LoadNewFile;
        public event Action LoadSelectedFile;
        /// <summary>
        /// Several files can be selected with Shift or Ctrl, so LoadSelectedFile may have to load
        /// more than one.
        /// </summary>
        public ListBox ListBoxFiles { get; } = new ListBox { Dock = DockStyle.Fill, SelectionMode = SelectionMode.MultiExtended };
        /// <summary>
        /// A fixed 150 px strip at the bottom; read-only, so the loaded files are only shown.
        /// </summary>
        public DataGridView DGVFileData { get; } = new DataGridView { Dock = DockStyle.Bottom, Height = 150, AllowUserToAddRows = false, ReadOnly = true };

        public FileLoadView()
        {
            Text = "Dateien";
            Width = 700;
            Height = 450;
            DGVFileData.Columns.Add("Name", "Datei");
            DGVFileData.Columns.Add("FullName", "Pfad");
            var load = new Button { Text = "Datei laden...", AutoSize = true };
            var loadSelected = new Button { Text = "Ausgewählte laden", AutoSize = true };
            load.Click += (_, __) => LoadNewFile?.Invoke();
            loadSelected.Click += (_, __) => LoadSelectedFile?.Invoke();
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            buttons.Controls.AddRange(new Control[] { load, loadSelected });
            // Added first, the list fills the space between the top buttons and the bottom grid.
            Controls.Add(ListBoxFiles);
            Controls.Add(DGVFileData);
            Controls.Add(buttons);
        }
    }
}
