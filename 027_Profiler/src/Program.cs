/*
 * Main loads the 066 file named by the first argument and passes its axes to
 * TestStartProfilerExternally. That method loads an optional language file, prepares a project
 * file, copies every axis, station and level into the Provider's axes and shows MainForm modally.
 * After the window closes it writes the level lines chosen for CAD export back into the 066
 * stations. A finally block then disposes many static components, and the method returns true only
 * when export level lines were set and nothing threw.
 */
using System;
using System.Windows.Forms;
using Profiler.Messages;
using Profiler.Actions;
using Profiler.Drawing;
using Profiler.Forms;
using Profiler.IntersectionPoint;
using Profiler.Condition;
using Profiler.Select;
using Profiler.Settings;
using Format066Holder;

namespace Profiler
{
    /// <summary>
    /// Entry point to the program. Starts forms application and fills the collection of accessable options to each individual accessable form in application.
    /// </summary>
    public static class Program
    {
        #region ProFiler
        public static ProgramType SourceProgram
        {
            get;
            private set;
        }
        #endregion

        #region Version
        static string version = "2.1.3";
        public static string Version
        {
            get
            {
                return version;
            }
        }

        public static string ProgramVersion
        {
            get;
            private set;
        }
        #endregion

        #region TEST project

        public static bool TEST_PROJECT = false;

        #region MAIN
        /// <summary>
        /// Opens the 066 file named on the command line in the main window.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Needs at least one argument; with none, args[0] throws before any window opens. The
            // bool result is not used here.
            TestStartProfilerExternally(System.IO.Path.GetFileName(args[0]), File066.LoadFile(args[0]), ProgramType.AUTOCAD);
        }
        #endregion
        #region TEST project
        public static bool TestStartProfilerExternally(string fileName, AxesHolder axes, ProgramType type)
        {
            try
            {
                string applicationFolder = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Cuts the path after its last separator, keeping the separator, so
                // dir\Profiler.exe becomes dir\ and the language file is looked for next to the
                // executable.
                applicationFolder = applicationFolder.Substring(0, applicationFolder.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1);
                string languageFile = applicationFolder + @"language.xml";
                if (System.IO.File.Exists(languageFile))
                {
                    Profiler.Language.LanguageLoader.LoadLanguageFile(languageFile, Enums.Languages.German);
                }
                SourceProgram = type;
                // Set right before the check, so the project-file branch runs on each call.
                TEST_PROJECT = true;
                if (TEST_PROJECT)
                {
                    string folder = Profiler.Settings.AppSettings.DefaultProjectFolder;
                    string fileTESTFile = "test";
                    string extension = ".123prj";
                    if (!System.IO.Directory.Exists(folder))
                    {
                        System.IO.Directory.CreateDirectory(folder);
                    }

                    // The project name is the input file name without its extension: road.066
                    // becomes road, then road.123prj inside the default folder. A name with no dot
                    // makes Substring throw, which the catch reports.
                    fileTESTFile = folder + fileName.Substring(0, fileName.LastIndexOf('.'));
                    fileName = fileName = fileTESTFile + extension;
                    if (System.IO.File.Exists(fileName))
                    {
                        // Probes roadold0.123prj, roadold1.123prj and so on for the first free
                        // backup name; if old0 and old1 exist, ProjectName ends with old2.
                        int counter = 0;
                        while (true)
                        {
                            ProjectName = fileTESTFile + "old" + counter.ToString() + extension;
                            if (!System.IO.File.Exists(ProjectName))
                            {
                                break;
                            }
                            ++counter;
                        }
                        // Yes copies the existing project to the backup name and marks it for
                        // loading; No deletes it so a fresh project starts under the same name.
                        if (MessageBox.Show("Bestehendes Projekt laden?", "ProFiler-Projektverwaltung...", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            LoadExistingProject = true;
                            System.IO.File.Copy(fileName, ProjectName);
                        }
                        else
                        {
                            LoadExistingProject = false;
                            System.IO.File.Delete(fileName);
                        }
                    }
                    else
                    {
                        LoadExistingProject = false;
                    }
                    Construction.Project.Instance.StartCapturingSteps(fileName);
                }

                // Load all the data from other program
                foreach (Axis066 a in axes.GetAllAxes())
                {
                    // axis
                    Provider.Instance.CreateAxis(a.Id, a.Name);
                    // The axis is fetched back from Provider so stations are added to the instance
                    // Provider holds.
                    Axis axis = Provider.Instance.GetAxis(a.Id);
                    foreach (Station066 s in a.GetStations())
                    {
                        // The station number comes from CreateIdFromDistance on the 066 distance;
                        // the write-back loop derives it the same way, with an empty name and
                        // MIDDLE side, so GetStation finds this station again.
                        Construction.Station station = new Construction.Station(new ID(axis.MyId, Construction.Station.CreateIdFromDistance(s.Distance), "", Enums.DisplaySide.MIDDLE), axis, s.Name);
                        foreach (Level066 l in s.GetLevels())
                        {
                            station.AddNewLevelline(l.LevelNumber, l.Points, l.Name);
                        }
                        axis.AddNewStation(station);
                    }
                    axis.SortStations();
                }


                MainForm form = new MainForm();

                // ShowDialog blocks until the window closes, so the export list is read only after
                // the user is done.
                form.ShowDialog();
                // Null means no level lines were chosen for export; the method returns false and
                // the finally block still runs.
                if (MainForm.LevellinesForCADExport == null)
                {
                    return false;
                }

                foreach (Axis066 a in axes.GetAllAxes())
                {
                    Axis axis = Provider.Instance.GetAxis(a.Id);
                    foreach (Station066 s in a.GetStations())
                    {
                        Construction.Station station = axis.GetStation(new ID(axis.MyId, Construction.Station.CreateIdFromDistance(s.Distance), "", Enums.DisplaySide.MIDDLE));
                        foreach (int li in MainForm.LevellinesForCADExport)
                        {
                            if (station.DoesLevellineExists(li))
                            {
                                Construction.Levelline line = station.StationLevel.GetLevelline(li);
                                // A level with the same number is removed first, so the station
                                // holds one level per number after the export.
                                if (s.GetLevel(li) != null)
                                {
                                    s.RemoveLevel(li);
                                }
                                Level066 level = new Level066(line.Name, line.Level, line.GetPoints());
                                s.AddLevel(level);
                            }
                        }
                    }
                }
            } 
            catch (Exception ex)
            {
                // Any failure, including a station not found or a file error, is shown with its
                // inner exception's message and becomes false.
                System.Windows.Forms.MessageBox.Show(ex.Message + ">>>\n" + (ex.InnerException != null ? ex.InnerException.Message : ""));
                return false;
            }
            finally
            {
                // Runs on every exit, including the early return and the catch, stopping step
                // capture and calling Dispose on each static component in turn.
                Construction.Project.Instance.StopCapturingSteps();
                Provider.Dispose();
                AppSettings.Dispose();
                Select.Selection.Dispose();
                Select.SelectedObjects.Dispose();
                MessageHandler.Dispose();
                IntersectionPoints.Dispose();
                Drawer.Dispose();
                Conditions.Dispose();
                Construction.Level.Dispose();
            }

            return true;
        }

        /// <summary>
        /// True only when a project file already existed and the user chose to load it.
        /// </summary>
        public static bool LoadExistingProject
        {
            get;
            private set;
        }

        /// <summary>
        /// Backup path chosen when a project file already existed; this method sets it nowhere
        /// else.
        /// </summary>
        public static string ProjectName
        {
            get;
            private set;
        }

        public static bool DeleteOldPRJFile
        {
            get;
            private set;
        }
        #endregion

        #endregion
    }
}
