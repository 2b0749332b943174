using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Format066Holder;
using Profiler.Forms;
using Profiler.Settings;

namespace Profiler.Tests
{
    /// <summary>
    /// Starts the program on a .066 file the way Program.Main does and runs a script inside its
    /// main window; answers the modal dialogs the script opens.
    /// </summary>
    internal static class Ui
    {
        internal static string Dir
        {
            get
            {
                string dir = Path.Combine(Path.GetTempPath(), "ProfilerTests");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Runs the program on a copy of road.066 (or on the given lines) named name.066; the script
        /// runs in the main window, which then closes through its import button. Returns the axes
        /// handed back.
        /// </summary>
        internal static AxesHolder Run(string name, Action<MainForm> script, bool keepJournal = false, string[] lines = null)
        {
            string file = Path.Combine(Dir, name + ".066");
            if (lines != null)
            {
                File.WriteAllLines(file, lines);
            }
            else
            {
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "ProfilerTests", "road.066"), file, true);
            }
            if (!keepJournal)
            {
                File.Delete(AppSettings.DefaultProjectFolder + name + ".123prj");
            }
            AxesHolder axes = File066.LoadFile(file);
            Exception failure = null;
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The program may first ask whether to load the journal of the earlier run.
                if (MainForm.Instance == null || !MainForm.Instance.Visible)
                {
                    return;
                }
                timer.Stop();
                try
                {
                    script(MainForm.Instance);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                if (MainForm.Instance != null)
                {
                    Tab(MainForm.Instance, "tabPageLevellines");
                    Click(MainForm.Instance, "buttonImportToAcad");
                }
            };
            timer.Start();
            // A dialog left unanswered fails the test instead of hanging it: its windows are closed
            // (again on each tick, should closing one open another).
            Timer watchdog = new Timer { Interval = 90000 };
            watchdog.Tick += (s, e) =>
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                failure = failure ?? new TimeoutException("Open windows: " + string.Join(" | ", open.Select(f => f.GetType().Name + ": " + f.Text + " " + string.Join(" ", All<Label>(f).Select(l => l.Text)))));
                open.Reverse();
                foreach (Form form in open)
                {
                    form.Close();
                }
            };
            watchdog.Start();
            bool result = Program.TestStartProfilerExternally(Path.GetFileName(file), axes, ProgramType.AUTOCAD);
            watchdog.Stop();
            if (failure != null)
            {
                throw new Exception("Script failed", failure);
            }
            Xunit.Assert.True(result);
            return axes;
        }

        /// <summary> When a dialog of type T opens, fill runs on it (and presses its OK). </summary>
        internal static void Answer<T>(Action<T> fill) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                fill(form);
            };
            timer.Start();
        }

        /// <summary> Answers the next open or save file dialog with the path. </summary>
        internal static void AnswerFile(string path)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                All<ComboBox>(form).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All<Button>(form).First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            timer.Start();
        }

        /// <summary> Answers the next message box with the button of that text. </summary>
        internal static void AnswerMessageBox(string button)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm");
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                All<Button>(form).First(b => b.Text == button).PerformClick();
            };
            timer.Start();
        }

        /// <summary> Shows the tab page in its tab control. </summary>
        internal static void Tab(Control root, string page)
        {
            TabPage tab = Find<TabPage>(root, page);
            ((TabControl)tab.Parent).SelectedTab = tab;
        }

        internal static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T)
                {
                    yield return (T)c;
                }
                foreach (T inner in All<T>(c))
                {
                    yield return inner;
                }
            }
        }

        internal static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        internal static void Click(Control root, string name)
        {
            Find<Button>(root, name).PerformClick();
        }

        internal static void Check(CheckedListBox list, string item, bool value)
        {
            for (int i = 0; i < list.Items.Count; ++i)
            {
                if (list.Items[i].ToString().StartsWith(item))
                {
                    list.SetItemChecked(i, value);
                    return;
                }
            }
            throw new ArgumentException(item + " not in the list");
        }

        /// <summary> Pixels drawn on a layer (not transparent). </summary>
        internal static int DrawnPixels(System.Drawing.Bitmap layer)
        {
            int n = 0;
            for (int x = 0; x < layer.Width; ++x)
            {
                for (int y = 0; y < layer.Height; ++y)
                {
                    if (layer.GetPixel(x, y).A != 0)
                    {
                        ++n;
                    }
                }
            }
            return n;
        }
    }
}
