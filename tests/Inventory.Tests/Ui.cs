using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Inventory.Tests
{
    /// <summary> Answers the windows a job opens (they run for real under Xvfb). </summary>
    internal static class Ui
    {
        internal static string Dir
        {
            get
            {
                string dir = Path.Combine(Path.GetTempPath(), "InventoryTests");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary> When a visible form whose type is named name opens, fill runs on it. </summary>
        internal static void Answer(string name, Action<Form> fill)
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == name);
                if (form == null)
                {
                    return;
                }
                timer.Stop();
                fill(form);
            };
            timer.Start();
        }

        internal static void Answer<T>(Action<T> fill) where T : Form
        {
            Answer(typeof(T).Name, f => fill((T)f));
        }

        /// <summary>
        /// Answers the next open or save file dialog with the path (again on the next tick while
        /// the dialog is still open, as a click right after it appeared may be lost); then runs once
        /// the dialog has closed (e.g. to answer the next one).
        /// </summary>
        internal static void AnswerFile(string path, Action then = null)
        {
            Form clicked = null;
            DateTime? seen = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.GetType().Name == "DialogForm");
                if (clicked != null && form != clicked)
                {
                    timer.Stop();
                    then?.Invoke();
                    return;
                }
                if (form == null)
                {
                    return;
                }
                // Mono's dialog lists its folder on a thread that ends the program when the dialog
                // closes before the list is shown: wait for it (an empty list: half a second)
                seen = seen ?? DateTime.Now;
                if (All<ListView>(form).All(v => v.Items.Count == 0) && DateTime.Now < seen.Value.AddSeconds(0.5))
                {
                    return;
                }
                clicked = form;
                All<ComboBox>(form).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                All<Button>(form).First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            };
            timer.Start();
        }

        /// <summary> Answers the next message box with the button of that text. </summary>
        internal static void AnswerMessageBox(string button)
        {
            Answer("MessageBoxForm", form => All<Button>(form).First(b => b.Text == button).PerformClick());
        }

        /// <summary> Runs the modal job; a window left open fails the test instead of hanging it. </summary>
        internal static void Modal(Action job)
        {
            Exception failure = null;
            Timer watchdog = new Timer { Interval = 60000 };
            watchdog.Tick += (s, e) =>
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                failure = failure ?? new TimeoutException("Open windows: " + string.Join(" | ", open.Select(f => f.GetType().Name + ": " + f.Text)));
                open.Reverse();
                foreach (Form form in open)
                {
                    form.Close();
                }
            };
            watchdog.Start();
            job();
            watchdog.Stop();
            if (failure != null)
            {
                throw failure;
            }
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

        internal static void Click(Control root, string text)
        {
            All<Button>(root).First(b => b.Text == text).PerformClick();
        }
    }
}
