using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using _TALNORIO_COM_Diagnose.Models;
using _TALNORIO_COM_Diagnose.Views;
using Microsoft.Win32;

namespace _TALNORIO_COM_Diagnose
{
    /// <summary>
    /// Starts the check: the installed versions are the "TALNORIO …" folders beside the current
    /// installation (HKCU Software\talnorio LocationDir); the window's events switch that location,
    /// run the version's register batch, ClearDemandLoading or SetupV7, and refresh the modules and
    /// demand-load entries shown.
    /// </summary>
    public class App : Application
    {
        const string TalnorioKey = @"Software\talnorio";
        readonly MainViewModel model = new MainViewModel();

        [STAThread]
        public static void Main() => new App().Start();

        void Start()
        {
            model.IsAdmin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            string location = Registry.CurrentUser.OpenSubKey(TalnorioKey)?.GetValue("LocationDir") as string;
            if (!string.IsNullOrEmpty(location))
            {
                model.Versions = FindVersions(Path.GetDirectoryName(location.TrimEnd('\\', '/'))).ToList();
                model.Current = model.Versions.FirstOrDefault(v => SameFolder(v.Folder, location));
            }
            model.SelectedVersion = model.Current;
            Refresh();

            var window = new MainWindow();
            window.Initialize(model);
            window.SwitchToVersion += SwitchToVersion;
            window.RunRegisterBat += () => RunInVersion("Register.bat");
            window.RefreshDiagnostics += Refresh;
            window.RunClearDemandLoad += () => { RunInVersion("ClearDemandLoading.exe"); Refresh(); };
            window.RunSetupV7 += () => { RunInVersion("SetupV7.exe"); Refresh(); };
            Run(window);
        }

        static IEnumerable<VersionInfo> FindVersions(string root)
        {
            foreach (var folder in Directory.Exists(root) ? Directory.GetDirectories(root, "TALNORIO *") : new string[0])
            {
                string name = Path.GetFileName(folder).Substring("TALNORIO ".Length);
                var parts = name.Split('.');
                if (name == "Dev")
                    yield return new VersionInfo { Id = new VersionId(0, 0, true), Folder = folder };
                else if (parts.Length == 2 && int.TryParse(parts[0], out int major) && int.TryParse(parts[1], out int minor))
                    yield return new VersionInfo { Id = new VersionId(major, minor), Folder = folder };
            }
        }

        static bool SameFolder(string a, string b) =>
            string.Equals(Path.GetFullPath(a).TrimEnd('\\', '/'), Path.GetFullPath(b).TrimEnd('\\', '/'), StringComparison.OrdinalIgnoreCase);

        /// <summary> The selected version becomes the installation the CAD plug-ins load from. </summary>
        void SwitchToVersion()
        {
            if (model.SelectedVersion == null)
                return;
            using (var key = Registry.CurrentUser.CreateSubKey(TalnorioKey))
                key.SetValue("LocationDir", model.SelectedVersion.Folder + "\\");
            model.Current = model.SelectedVersion;
        }

        /// <summary> Runs a program of the selected version's folder and waits for it. </summary>
        void RunInVersion(string file)
        {
            string path = model.SelectedVersion == null ? null : Path.Combine(model.SelectedVersion.Folder, file);
            if (path == null || !File.Exists(path))
            {
                MessageBox.Show(file + " nicht gefunden.", "TALNORIO COM Check");
                return;
            }
            var start = new ProcessStartInfo(path) { WorkingDirectory = model.SelectedVersion.Folder, UseShellExecute = true };
            if (!model.IsAdmin)
                start.Verb = "runas";
            using (var process = Process.Start(start))
                process?.WaitForExit();
        }

        /// <summary> The selected version's modules and the hosts' TALNORIO demand-load entries. </summary>
        void Refresh()
        {
            string folder = model.SelectedVersion?.Folder;
            model.Modules = folder != null && Directory.Exists(folder)
                ? Directory.GetFiles(folder).Where(f => new[] { ".dll", ".arx", ".brx", ".exe" }.Contains(Path.GetExtension(f).ToLowerInvariant())).Select(f => (IModule)new FileModule(f)).ToList()
                : new List<IModule>();
            var autoloads = new List<AutoloadItem>();
            foreach (var root in new[] { @"Software\Autodesk\AutoCAD", @"Software\Autodesk\AutoCAD LT", @"Software\Bricsys\ObjectDRX", @"Software\Wow6432Node\Bricsys\ObjectDRX" })
                using (var key = Registry.LocalMachine.OpenSubKey(root))
                    if (key != null)
                        CollectAutoloads(key, root, 0, autoloads);
            model.Autoloads = autoloads;
        }

        /// <summary> Applications keys lie one (BricsCAD) or two (AutoCAD) levels below the root. </summary>
        static void CollectAutoloads(RegistryKey key, string path, int depth, List<AutoloadItem> found)
        {
            foreach (var name in key.GetSubKeyNames())
                using (var sub = key.OpenSubKey(name))
                {
                    if (sub == null) continue;
                    if (name.Equals("Applications", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var app in sub.GetSubKeyNames().Where(a => a.StartsWith("TALNORIO", StringComparison.OrdinalIgnoreCase)))
                            using (var entry = sub.OpenSubKey(app))
                                found.Add(new AutoloadItem { Key = path + "\\" + name + "\\" + app, Loader = entry?.GetValue("LOADER") as string });
                    }
                    else if (depth < 2)
                        CollectAutoloads(sub, path + "\\" + name, depth + 1, found);
                }
        }
    }
}
