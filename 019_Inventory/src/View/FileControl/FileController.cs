/*
 * Runs the file panel of an inventory UI. It fills a grid with recently used Isybau XML paths from
 * user settings and reacts to view events that pick files from that grid or from an open-file
 * dialog. Loading happens in two phases: LoadFile parses each file, asks the user which data
 * groups to take, and stores accepted files in loadFilesData. LoadFilesConcurrently then hands
 * that list to the manager's IsybauManager, reorders the recent-files setting and redraws the
 * grid. FilesLoaded is raised after each load path, and CheckAutosave can restore an autosaved
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Isybau2015;
using Inventory.Model;
using Inventory.Properties;
using MyLog;
using Isybau2015.IsybauStructure;
using Isybau2015.Ownerships;
using Inventory.View.FileLoadManager;

namespace Inventory.View.FileControl
{
    class FileController
    {
        #region fields

        readonly IFileView view;
        readonly Manager _manager;

        #endregion fields

        #region events

        public event Action FilesLoaded;

        #endregion events

        #region constructor

        /// <summary>
        /// Subscribes to the view's three events, then fills the grid from settings.
        /// </summary>
        internal FileController(Manager m, IFileView view)
        {
            this.view = view;
            this._manager = m;

            view.AddNewFilesEvent += View_AddNewFilesEvent;
            view.LoadSelectedFilesEvent += View_LoadSelectedFilesEvent;
            view.LoadOwnersFileEvent += View_LoadOwnersFileEvent;

            Initialize();
        }

        #endregion constructor
        #region methods

        /// <summary>
        /// adding file to recent list
        /// </summary>
        /// <param name="fullFileName">full isybau filename</param>
        public void AddFileToRecent(string fullFileName)
        {
            var recentFiles = Settings.Default.LastLoadedFiles ?? new List<string>();
            // A path already in the list returns early, so it keeps its position instead of moving
            // to the top.
            if (recentFiles.Contains(fullFileName))
                return;

            // When the setting exists, this edits that stored list directly. UpdateLastUsedFiles
            // then receives a copy whose order it keeps: [C,A,B] reversed is [B,A,C], and moving
            // each entry to the front gives [C,A,B] again.
            recentFiles.Insert(0, fullFileName);

            UpdateLastUsedFiles(recentFiles.ToList());
            UpdateLoadedFiles();
        }

        /// <summary>
        /// loading ownership file which should be placed near by the inventory application ownership file
        /// </summary>
        private void View_LoadOwnersFileEvent()
        {
            OwnershipManager.LoadNew(_manager.IsybauManager);
        }

        /// <summary>
        /// Getting list of recent files to show them in the list
        /// </summary>
        private void Initialize()
        {
            view.DGVFiles.SuspendLayout();

            var fileList = Settings.Default.LastLoadedFiles ?? new List<string>();

            //getting last XX file paths
            fileList = fileList.Take(15).ToList() ?? new List<string>();

            foreach (string filePath in fileList)
                view.DGVFiles.Rows.Add(filePath);

            view.DGVFiles.ResumeLayout(true);
        }

        /// <summary>
        /// Marker written into the grid's second column for files the manager reports as loaded.
        /// </summary>
        public static readonly string Yes = "Ja";

        public static readonly string Nein = "Nein";

        /// <summary>
        /// Static, so every controller shares these locks: one around the confirmation dialog, one
        /// around adding to loadFilesData.
        /// </summary>
        static readonly object lockObjectUserPermission = new object();
        static readonly object lockObjectManager = new object();

        /// <summary>
        /// Checks whether autosave file from program shutdown exist.
        /// If yes whether user wants to load it.
        /// If answered true load it.
        /// </summary>
        public void CheckAutosave()
        {
            if (!ProjectManager.AutosaveExists())
                return;

            var file = ProjectManager.FileInventaryAutosave;
            Identifikation id = null;
            try
            {
                // Only a Yes answer restores the autosave. Declining leaves AutosaveLoaded
                // untouched and raises no event.
                if (MessageBox.Show(@"Load Isybau from last Inventory session?", @"", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    id = IsybauLoader.LoadFromXMLFile(file);

                    // A null parse result skips the manager call, but AutosaveLoaded is still set
                    // and FilesLoaded still raised.
                    if (id != null)
                        Manager.Instance.IsybauManager
                            .LoadFile(file, id, new IsybauFileDataGroups {LoadStammData = true, LoadZusData = true});

                    view.AutosaveLoaded = true;
                    FilesLoaded?.Invoke();
                }
            }
            catch (Exception)
            {
                // Any failure, including one from the manager, is only logged, and the "finished"
                // message below is written either way.
                MyTraceSource.Warning($"Error by loading autosave isybau.");
            }
            MyTraceSource.Information($"Autoload finished.");
        }

        /// <summary>
        /// loading selected files from table
        /// </summary>
        void View_LoadSelectedFilesEvent()
        {
            var filesToLoad = new List<string>();
            foreach (DataGridViewCell cell in view.DGVFiles.SelectedCells)
            {
                // Only cells in column 0 hold paths, so a row selected across several columns
                // yields its path once.
                if (cell.ColumnIndex != 0)
                    continue;
                filesToLoad.Add((string)cell.Value);
            }
            LoadFilesConcurrently(filesToLoad);
            // Raised even when no file was selected or loaded.
            FilesLoaded?.Invoke();
        }

        /// <summary>
        /// Open file explorer to load new files.
        /// </summary>
        void View_AddNewFilesEvent()
        {
            var folder = Settings.Default.Last_FileManager_LoadFolder;
            // The current row's directory overrides the stored folder. If that setting is empty
            // and no row gives a folder, the working directory is used.
            if (view.DGVFiles.CurrentRow != null)
            {
                var path = view.DGVFiles.CurrentRow.Cells[0].Value as string;
                if (!string.IsNullOrEmpty(path))
                {
                    var dir = Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(dir))
                        folder = dir;
                }
            }

            var ofd = new OpenFileDialog();

            if (string.IsNullOrEmpty(folder))
                folder = Directory.GetCurrentDirectory();

            ofd.InitialDirectory = folder;

            ofd.CheckFileExists = true;
            ofd.Multiselect = true;
            ofd.Filter = @"XML files *.xml|*.xml| All files *.*|*.*";

            // Cancelling returns before any load, so FilesLoaded is not raised.
            if (ofd.ShowDialog() != DialogResult.OK)
                return;

            var files = ofd.FileNames.ToList();

            LoadFilesConcurrently(files);
            FilesLoaded?.Invoke();
        }

        void LoadFilesConcurrently(List<string> files)
        {
            var originalCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            var loadedFiles = new List<string>();

            // Files the manager already holds are reported once, in the log and a dialog, and then
            // removed from the request.
            foreach (var filePath in files)
                if (_manager.IsybauManager.IsFileLoaded(filePath))
                    loadedFiles.Add(filePath);

            if (loadedFiles.Count > 0)
            {
                MyTraceSource.Current.Information($"Skipping already loaded <{loadedFiles.Count}> files.");
                MyTraceSource.Current.Verbose($"Already loaded files: {string.Concat(loadedFiles.Select(x => $"<{x}>\r\n").ToArray())}");

                MessageBox.Show($"Skipping already loaded files:\n{string.Concat(loadedFiles.Select(x => x + "\n").ToArray())}\n", @"Warning",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);

                files = files.Where(x => !loadedFiles.Contains(x)).ToList();
            }

            MyTraceSource.Current.Information($"Start loading <{files.Count}> files.");

            // Cleared so entries from an earlier call are not loaded a second time.
            loadFilesData.Clear();

            for (int index = 0; index < files.Count; index++)
            {
                var file = files[index];

                // Adds an entry only when parsing succeeds and the user accepts the data groups.
                LoadFile(file);
            }

            Cursor.Current = Cursors.WaitCursor;

            foreach (var data in loadFilesData)
            {
                try
                {
                    // A failure here is shown and logged for that file only, and the loop moves on
                    // to the next entry.
                    _manager.IsybauManager.LoadFile(data.FileName, data.Identifikation, data.DataGroups);
                    MyTraceSource.Information("File " + Path.GetFileName(data.FileName) + " loaded!");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error when loading isybau file: " + data.FileName);

                    MyTraceSource.Error("File " + Path.GetFileName(data.FileName) + " not loaded!"
                        + " Error: " + ex.Message
                        + " Stack trace: " + ex.StackTrace);
                }
            }

            // Receives every requested file that was not already loaded, including ones that
            // failed to parse or were declined.
            UpdateLastUsedFiles(files);
            UpdateLoadedFiles();

            MyTraceSource.Current.Information($"Finished loading <{files.Count}> files.");

            // Restores the cursor captured at the start.
            Cursor.Current = originalCursor;
        }

        void LoadFile(string fileName)
        {
            Identifikation info;

            try
            {
                // On a parse error the user sees a message, the inner exception is logged when
                // present, and the file is left out of loadFilesData.
                info = IsybauLoader.LoadFromXMLFile(fileName);
                MyTraceSource.Current.Information($"File: {fileName} loaded.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Error occured while loading XML file: " + fileName);
                MyTraceSource.Error($"Isybau file {fileName}  problem!");
                MyTraceSource.Error($"Error message: {ex.Message}");
                if (ex.InnerException != null)
                    MyTraceSource.Error($"Inner error: {ex.InnerException.Message}");
                return;
            }

            var loadedDateGroups = IsybauStructureManager.GetAllGroupsData(info);

            lock (lockObjectUserPermission)
            {
                // The dialog receives the file's group data. Declining drops the file.
                if(!FileLoadConfirm.LoadFile(fileName, loadedDateGroups))
                    return;
            }

            lock (lockObjectManager)
            {
                loadFilesData.Add(new SingleFileData(fileName, info, loadedDateGroups));
            }
        }

        void UpdateLoadedFiles()
        {
            // Redraws the grid from the whole setting. Both callers run UpdateLastUsedFiles first,
            // and it always assigns a list to the setting.
            view.DGVFiles.Rows.Clear();

            foreach (var filePath in Settings.Default.LastLoadedFiles)
                view.DGVFiles.Rows.Add(filePath, _manager.IsybauManager.IsFileLoaded(filePath) ? "  " + Yes : "");
        }

        /// <summary>
        /// Moves each given path to the front of the stored list without duplicating it, keeping
        /// the given order. For example, old [A,Y] plus [X,Y] becomes [X,Y,A]. The list has no
        /// length cap here.
        /// </summary>
        void UpdateLastUsedFiles(List<string> itemsToAdd)
        {
            var oldFiles = Settings.Default.LastLoadedFiles;
            if (oldFiles == null)
                oldFiles = new List<string>();

            // Reverses the caller's list in place. Inserting each reversed entry at index 0 leaves
            // the first requested file at the top.
            itemsToAdd.Reverse();
            foreach (string filePath in itemsToAdd)
            {
                var index = oldFiles.IndexOf(filePath);
                if (index > -1)
                    oldFiles.RemoveAt(index);

                oldFiles.Insert(0, filePath);
            }

            Settings.Default.LastLoadedFiles = oldFiles;
        }

        #endregion methods


        /// <summary>
        /// Filled by LoadFile and read by LoadFilesConcurrently. It only holds the files accepted
        /// during the current load.
        /// </summary>
        private readonly List<SingleFileData> loadFilesData = new List<SingleFileData>();


        /// <summary>
        /// Holds one file's path, its parsed Identifikation and its confirmed data groups, for
        /// passing to IsybauManager.LoadFile.
        /// </summary>
        private class SingleFileData
        {
            public string FileName;
            public Identifikation Identifikation;
            public IsybauFileDataGroups DataGroups;

            public SingleFileData(string fileName, Identifikation id, IsybauFileDataGroups groups)
            {
                this.FileName = fileName;
                this.Identifikation = id;
                this.DataGroups = groups;
            }
        }
    }
}
