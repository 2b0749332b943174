/*
 * Manages the Inventory autosave file under the DocumentsSewageDir of DirectoryManager. The static
 * constructor resolves the main directory and creates the Inventary and Autosave folders on first
 * use. Exit discards any previous autosave, then writes the Identifikation held by the Isybau
 * manager to that same path, plus order data when it has changed. Initialize offers the user to
 * reload that file into the Isybau manager and afterwards removes it. Load and save failures are
 * logged as warnings rather than rethrown.
 */
using Isybau2015;
using Isybau2015.Orders;
using GlobalConfig;
using MyLog;
using MyUtilities;
using ZustandsDataLoad;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Inventory.Model
{
    class ProjectManager
    {
        public static string DirectoryInventary => DirectoryMain + @"Inventary\";
        public static string DirectoryInventaryAutosave => DirectoryInventary + @"Autosave\";
        public static string FileInventaryAutosave => DirectoryInventaryAutosave + AutosaveFileName;
        public static string FileInventaryColumnGroups => DirectoryInventary + @"column groups.xml";
        public static string DirectoryMain { get; private set; }
        /// <summary>
        /// Only the file name; the full path is composed through FileInventaryAutosave, so
        /// Initialize and Exit use one location.
        /// </summary>
        static string AutosaveFileName { get; set; } = "autosave.isybau.xml";

        /// <summary>
        /// Runs once before the first static member is used, so both folders exist before any
        /// autosave path is read or written.
        /// </summary>
        static ProjectManager()
        {
            DirectoryMain = DirectoryManager.Instance.DocumentsSewageDir;

            if (!Directory.Exists(DirectoryInventary))
                Directory.CreateDirectory(DirectoryInventary);
            if (!Directory.Exists(DirectoryInventaryAutosave))
                Directory.CreateDirectory(DirectoryInventaryAutosave);
        }

        public static bool AutosaveExists()
        {
            var file = FileInventaryAutosave;
            return File.Exists(file);
        }

        public static void Initialize()
        {
            // Re-reads the main directory, so later paths follow the DirectoryManager value
            // current at this call, not only the one read by the static constructor.
            DirectoryMain = DirectoryManager.Instance.DocumentsSewageDir;

            try
            {
                var file = FileInventaryAutosave;
                if (File.Exists(file))
                {
                    Identifikation id = null;
                    try
                    {
                        // Loading happens only when the user answers Yes; a null result from the
                        // loader leaves the Isybau manager untouched.
                        if (MessageBox.Show("Load Isybau from last Inventory session?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            id = IsybauLoader.LoadFromXMLFile(file);
                            if (id != null)
                                Manager.Instance.IsybauManager.LoadFile(file, id, new Isybau2015.IsybauStructure.IsybauFileDataGroups() { LoadStammData = true, LoadZusData = true });
                        }
                    }
                    catch (Exception)
                    {
                        // A failed load is only logged here; the finally block still runs and
                        // removes the file.
                        MyTraceSource.Warning("Error by loading autosave isybau.");
                    }
                    finally
                    {
                        // Runs whether the user declined, the load failed or it succeeded, so a
                        // declined or broken autosave is removed as well as a loaded one.
                        if (File.Exists(file))
                        {
                            // Renames the file with a random suffix from 0 to 99 first, which
                            // frees the autosave path at once, then deletes the renamed copy on a
                            // thread-pool task without waiting for it.
                            var tempRand = new Random(DateTime.Now.Millisecond);
                            var newFile = $"{file}.{tempRand.Next(100)}";
                            File.Move(file, newFile);
                            Task.Run(() => File.Delete(newFile));
                        }
                    }
                }
                MyTraceSource.Information("Autoload finished.");
            }
            catch (KeyNotFoundException)
            {
                MyTraceSource.Warning("Error with directory for inventary autosave.");
            }
            catch (Exception ex)
            {
                MyTraceSource.Warning("Error while loading autosave file. " + ex);
            }
        }

        public static void Exit()
        {
            var file = FileInventaryAutosave;
            // Clears the previous autosave the same way as Initialize before a new one is written,
            // so a session without an Identifikation leaves no autosave behind.
            if (File.Exists(file))
            {
                var tempRand = new Random(DateTime.Now.Millisecond);
                var newFile = $"{file}.{tempRand.Next(100)}";
                File.Move(file, newFile);
                Task.Run(() => File.Delete(newFile));
            }

            var id = Manager.Instance.IsybauManager.Identifikation;
            if (id != null)
            {
                file = FileInventaryAutosave;
                try
                {
                    // Writes the Identifikation first; order data is added through FileManager
                    // against the same path only when OrderDataChanged is set.
                    IsybauSave.SaveToXMLFile(file, id, true, true);
                    if (Manager.Instance.IsybauManager.OrderDataChanged)
                    {
                        FileManager.Save(Manager.Instance.IsybauManager, file);
                    }
                    MyTraceSource.Information("Autosave finished.");
                }
                catch (KeyNotFoundException)
                {
                    MyTraceSource.Warning("Error with directory for inventary autosave.");
                }
                catch (Exception ex)
                {
                    MyTraceSource.Warning("Error while saving autosave file. " + ex);
                }
            }
        }
    }
}
