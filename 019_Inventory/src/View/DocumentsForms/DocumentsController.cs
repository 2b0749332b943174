/*
 * Shows a modal dialog that lists the documents attached to one object in a grid and lets the user
 * add, remove and open them. ShowDialog builds the view and the controller. The constructor wires
 * the view's events and the context menu, then fills the grid from abwasser.Dokuments. Add and
 * remove go through DocumentsManager and then rebuild the grid from the model. StartForm blocks
 * while the dialog is open and afterwards disposes the form and the menu. Grid columns are file
 * name, date, relative directory and a shared flag.
 */
using Inventory.Model.Documents;
using Inventory.View.DocumentsForms.AddDocuments;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.DocumentsForms
{
    public class DocumentsController
    {
        /// <summary>
        /// Created in InitializeContextMenu and disposed in StartForm once the dialog closes.
        /// </summary>
        ContextMenuStrip contextMenu;

        /// <summary>
        /// Entry point for callers; it returns only after the dialog has been closed and disposed.
        /// </summary>
        public static void ShowDialog(AbwassertechnischeAnlagen ab)
        {
            var view = new DocumentsView();
            var documentsController = new DocumentsController(view, ab);
            documentsController.StartForm();
        }

        IDocumentsView view;
        AbwassertechnischeAnlagen abwasser;

        private DocumentsController(IDocumentsView view, AbwassertechnischeAnlagen ab)
        {
            this.view = view;
            this.abwasser = ab;

            // This subscribes the menu's CellMouseDown handler before the selection handler below.
            // The menu items read CurrentCell only when clicked, and by then the selection handler
            // has already moved it to the right-clicked cell.
            this.InitializeContextMenu();

            view.ObjectData = "Objekt name: " + ab.Objektbezeichnung + " \t ObjektTyp: " + ab.GetSubtypeString();

            view.RemoveDocuments += View_RemoveDocuments;
            view.AddDocuments += View_AddDocuments;
            view.DGVMain.CellMouseDown += DGVMain_SelectClickedCell;
            view.ChangeDocumentsDirectory += () =>
            {
                var fbd = new FolderBrowserDialog
                {
                    SelectedPath = view.DocumentsPath
                };

                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    // Changing the base changes every absolute path built later in getAbsolutePath
                    // and in the shared-directory check.
                    DirectoryStructure.DocumentsDirectoryBase = fbd.SelectedPath;
                    view.DocumentsPath = fbd.SelectedPath;
                }
            };

            // Only the displayed path comes from the settings; DocumentsDirectoryBase is not
            // assigned here.
            view.DocumentsPath = Properties.Settings.Default.LastDocumentsDirectory;
            PopulateDocuments();
        }

        void DGVMain_SelectClickedCell(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            // Header clicks report -1 for the row or column, and the indexer below would reject
            // them.
            if (e.RowIndex == -1 || e.ColumnIndex == -1)
                return;

            view.DGVMain.CurrentCell = view.DGVMain[e.ColumnIndex, e.RowIndex];
        }

        void View_RemoveDocuments()
        {
            // hashset of rows
            var deleteRows = new HashSet<DataGridViewRow>();
            // A row with several selected cells must be removed only once, so rows are collected
            // into a set first.
            foreach (DataGridViewCell cell in view.DGVMain.SelectedCells)
                if (!deleteRows.Contains(view.DGVMain.Rows[cell.RowIndex]))
                    deleteRows.Add(view.DGVMain.Rows[cell.RowIndex]);

            foreach (var r in deleteRows)
            {
                var rpath = r.Cells[2].Value as string;
                // Joins column 2 and column 0, so directory "A" and name "x.pdf" give "A\x.pdf" on
                // Windows.
                var relativeVisiblePath = rpath + Path.DirectorySeparatorChar + r.Cells[0].Value?.ToString();
                DocumentsManager.RemoveDocument(
                    abwasser,
                    relativeVisiblePath
                );
                view.DGVMain.Rows.Remove(r);
            }
            // The grid is rebuilt from the model, so it shows exactly what DocumentsManager left
            // in abwasser.Dokuments.
            PopulateDocuments();
        }

        void View_AddDocuments()
        {
            var files = AddDocumentsController.GetFiles();
            // A null result leaves both the model and the grid unchanged.
            if (files != null)
            {
                DocumentsManager.AddDocuments(abwasser, files);
                PopulateDocuments();
            }
        }

        void StartForm()
        {
            try
            {
                ((Form)view).ShowDialog();
            }
            finally
            {
                // Running in finally disposes the form even if ShowDialog throws. Setting the
                // fields to null prevents a second dispose.
                if (view != null)
                {
                    ((Form)view).Dispose();
                    view = null;
                }

                if (contextMenu != null)
                {
                    contextMenu.Dispose();
                    contextMenu = null;
                }
            }
        }

        void InitializeContextMenu()
        {
            contextMenu = new ContextMenuStrip();
            var openFileLabel = "Open file";
            var openDirectoryLabel = "Open directory";

            Func<string> getAbsolutePath = () =>
            {
                if (view.DGVMain.CurrentCell == null)
                    return null;
                var row = view.DGVMain.CurrentCell.RowIndex;
                if (row == -1)
                    return null;

                var visibleBasePath = view.DGVMain[0, row].Value as string;
                var relativeDirectoryPath = view.DGVMain[2, row].Value as string;
                // Plain concatenation with no separator between the base and the directory, so
                // base "C:\Docs\", directory "A" and name "x.pdf" give "C:\Docs\A\x.pdf".
                string path = DirectoryStructure.DocumentsDirectoryBase + relativeDirectoryPath + Path.DirectorySeparatorChar + visibleBasePath;

                return path;
            };

            var open = new ToolStripMenuItem(openFileLabel);
            var openDir = new ToolStripMenuItem(openDirectoryLabel);

            open.Click += (_, __) =>
            {
                var filePath = getAbsolutePath();
                if (filePath == null)
                    return;
                try
                {
                    // Opens the file with the application registered for its type. A missing file
                    // or a missing association raises one of the two exceptions below, and both
                    // show the same message.
                    System.Diagnostics.Process.Start(filePath);
                }
                catch (FileNotFoundException)
                {
                    MessageBox.Show("File not found! " + filePath);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    MessageBox.Show("File not found! " + filePath);
                }
            };

            openDir.Click += (_, __) =>
            {
                var filePath = getAbsolutePath();
                var directory = Path.GetDirectoryName(filePath);
                System.Diagnostics.Process.Start("explorer.exe", directory);
            };


            contextMenu.Items.Add(open);
            contextMenu.Items.Add(openDir);

            view.DGVMain.CellMouseDown += DGVMain_CellMouseDown;
        }

        void DGVMain_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Shown at the screen cursor position on every right click inside the grid.
                contextMenu.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        void PopulateDocuments()
        {
            // Clearing first keeps rows from being duplicated on each rebuild.
            view.DGVMain.Rows.Clear();
            // add all files
            foreach (var d in abwasser.Dokuments)
            {
                // Column 0 shows only the file name. The directory part goes into column 2 so the
                // pair can be joined again later.
                var dateiname = Path.GetFileName(d.Dateiname);

                var abs = d.Dateiname;
                // directoryPath: 2019-10-16_16-06-55_Lageplan_Anlageneilschnitt_58240\
                var directoryPath = Path.GetDirectoryName(abs);

                // 2019-10-16 16-06-55
                var date = DirectoryStructure.GetDateFromFolderName(directoryPath);

                view.DGVMain.Rows.Add(
                    dateiname,
                    date,
                    directoryPath,
                    DirectoryStructure.IsSharedDirectory(DirectoryStructure.DocumentsDirectoryBase + abs) ? "Ja" : ""
                );
            }
        }
    }
}
