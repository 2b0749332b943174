/*
 * Lets the user pick ISYBAU XML files, either through a file dialog or from the remembered
 * recent-file list, and loads them into the shared IsybauStructureManager. The constructor
 * subscribes the two view events and fills the view once. Both handlers end in loadFile, which
 * warns about files already loaded, parses every file, asks for confirmation per file using its
 * data groups, hands the results to the manager, records the names as recently used and then
 * rebuilds the view through initialize.
 */
using Isybau2015;
using Isybau2015.IsybauStructure;
using Inventory.Properties;
using MyLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.View.FileLoadManager
{
    public class FileLoadController
    {
        readonly IFileLoadView _view;
        List<string> _filesNames = new List<string>();
        readonly IsybauStructureManager _manager;

        /// <summary>
        /// Private, so only code in this class, here ShowFileManager, creates instances.
        /// </summary>
        private FileLoadController(IFileLoadView view, IsybauStructureManager m)
        {
            _manager = m;
            _view = view;
            _view.LoadNewFile += _view_AddFile;
            _view.LoadSelectedFile += _view_LoadSelectedFile;
            initialize();
        }
        [Obsolete("No more File load dialog is used! It is now in tab.")]
        public static void ShowFileManager(IsybauStructureManager m)
        {
            // The view is cast to Form for ShowDialog, so it must be a Form; the controller stays
            // reachable through the view's event subscriptions while the modal dialog runs.
            IFileLoadView view = new FileLoadView();
            FileLoadController ctrl = new FileLoadController(view, m);
            (view as Form).ShowDialog();
        }
        private void initialize()
        {
            _view.ListBoxFiles.SuspendLayout();
            _view.DGVFileData.SuspendLayout();
            _view.ListBoxFiles.Items.Clear();
            _view.DGVFileData.Rows.Clear();
            var allItems = Settings.Default.LastLoadedFiles;
            // With no saved history, the list box still gets one empty entry rather than staying
            // empty.
            if (allItems == null)
                allItems = new List<string>() { "" };
            _view.ListBoxFiles.Items.AddRange(allItems.ToArray());
            foreach (var file in _manager.Files)
            {
                _view.DGVFileData.Rows.Add(new object[] { file.FileName, file.FullFileName });
                _filesNames.Add(file.FullFileName);
            }
            _view.ListBoxFiles.ResumeLayout();
            _view.DGVFileData.ResumeLayout();
            _view.ListBoxFiles.Refresh();
            _view.DGVFileData.Refresh();
        }
        private void _view_AddFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            var dir = Settings.Default.Last_FileManager_LoadFolder;
            // Falls back to the process's current directory when no folder was remembered.
            if (string.IsNullOrEmpty(dir))
                dir = Directory.GetCurrentDirectory();
            openFileDialog.InitialDirectory = dir;
            openFileDialog.CheckFileExists = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = @"XML files *.xml|*.xml| All files *.*|*.*";
            var res = openFileDialog.ShowDialog();
            if (res != DialogResult.OK)
                return;
            // FileName is the first selected file, so with several selections the folder of that
            // first file is the one remembered and saved.
            Settings.Default.Last_FileManager_LoadFolder = Path.GetDirectoryName(openFileDialog.FileName);
            Settings.Default.Save();
            loadFile(openFileDialog.FileNames);
        }

        private void _view_LoadSelectedFile()
        {
            var filenames = new List<string>();
            for (int i = 0; i < _view.ListBoxFiles.SelectedItems.Count; i++)
            {
                filenames.Add((string) _view.ListBoxFiles.SelectedItems[i]);
            }
            loadFile(filenames.ToArray()); 
        }
        private void loadFile(string[] fileNames)
        {
            var beforeLoad  = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Check load:
            var conflictFiles = new List<string>();
            // Already loaded files only trigger a warning; they stay in fileNames and still go
            // through parsing and loading below.
            foreach (var fileName in fileNames)
                if (_manager.IsFileLoaded(fileName))
                    conflictFiles.Add(fileName);
            if (conflictFiles.Count > 0)
            {
                MessageBox.Show(@"Files have already been loaded:" + "\n"+ string.Concat(conflictFiles.Select(x => x + "\n").ToArray()) +"\n","Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
            // Prepare all data:
            var loadedFiles = new Tuple<Identifikation, string, List<IsybauFileDataGroups>>[fileNames.Length];
            // i counts successful parses: a file that throws leaves i unchanged, so the next good
            // file reuses its slot and the unused tail of loadedFiles stays null. Example: three
            // files where the second fails give slots [first, third, null].
            int i = 0;
            foreach (var fileName in fileNames)
            {
                try
                {
                    loadedFiles[i] =
                        new Tuple<Identifikation, string, List<IsybauFileDataGroups>>(IsybauLoader.LoadFromXMLFile(fileName), fileName,new List<IsybauFileDataGroups>());
                    i++;
                }
                catch (Exception)
                {
                    MessageBox.Show(@"Error occured while loading XML file: " + fileName);
                }
            }
            // create groups:
            foreach (var identTuple in loadedFiles)
            {
                if (identTuple == null || identTuple.Item1 == null)
                    continue;
                var groups = IsybauStructureManager.GetAllGroupsData(identTuple.Item1);
                identTuple.Item3.Add(groups);
                // Is Applicable?
                var res = FileLoadConfirm.LoadFile(identTuple.Item2, groups);
                if (!res)
                    return;
            }
            Cursor.Current = Cursors.WaitCursor;
            // Load result:
            foreach (var idf in loadedFiles)
            {
                if (idf == null) continue;
                try {
                    // Item3 holds exactly the one groups entry added above. A failure on one file
                    // is shown, logged with its stack trace, and the loop goes on with the rest.
                    _manager.LoadFile(idf.Item2, idf.Item1, idf.Item3[0]);
                    MyTraceSource.Information("File " + Path.GetFileName(idf.Item2) + " loaded!");
                }
                catch (Exception exept) {
                    MessageBox.Show(@"Error when loading isybau file: " + idf.Item2);
                    MyTraceSource.Error("File " +Path.GetFileName(idf.Item2) + " not loaded! Error: "+exept.Message + " Stack trace: "+exept.StackTrace );
                }
            }
            // All requested names go into the history, including those that failed to parse or
            // load.
            updateLastUsedFiles(fileNames.ToList());
            Cursor.Current = beforeLoad;
            initialize();
        }
        /// <summary>
        /// Moves the given paths to the front of the saved list in their given order, dropping
        /// earlier copies. Reversing first makes the last insert the first given path. Example:
        /// history [C, A] and input [A, B] are processed as B then A, giving [B, C, A] and then [A,
        /// B, C]. The reversal changes the passed list, which here is a fresh copy from ToList.
        /// </summary>
        private void updateLastUsedFiles(List<string> itemsToAdd)
        {
            var items = Settings.Default.LastLoadedFiles;
            if(items==null)
                items = new List<string>();
            itemsToAdd.Reverse();
            foreach (var item in itemsToAdd)
            {
                var p = items.IndexOf(item);
                if (p > -1)
                    items.RemoveAt(p);
                items.Insert(0, item);
            }
            Settings.Default.LastLoadedFiles = items;
        }
    }
}
