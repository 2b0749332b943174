using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using C123Yard.Examples;

namespace C123Dialogs.Tests
{
    /// <summary>
    /// Shows a dialog modally as the module does; each modal window that opens takes the next
    /// answer (an action on the form, a button's text, a file name). A window left open fails the
    /// test instead of hanging it.
    /// </summary>
    internal static class Ui
    {
        internal static string Dir
        {
            get
            {
                string dir = Path.Combine(Path.GetTempPath(), "C123DialogsTests");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The answers for the modal windows that open next.</summary>
        internal static void Answers(params object[] answers)
        {
            DialogAnswers.Queue.Clear();
            foreach (object a in answers)
                DialogAnswers.Queue.Enqueue(a);
            DialogAnswers.Input = null;
            DialogAnswers.Attach();
        }

        internal static DialogResult Show(Form form, params object[] answers)
        {
            Answers(answers);
            Exception failure = null;
            var watchdog = new Timer { Interval = 30000 };
            watchdog.Tick += (s, e) =>
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                failure = failure ?? new TimeoutException("Open windows: " + string.Join(" | ", open.Select(f => f.Text)));
                open.Reverse();
                foreach (Form f in open)
                    f.Close();
            };
            watchdog.Start();
            // an error in a form's event (e.g. painting it) is reported and the form goes on, as the CAD
            // application does (after Mono's own report the form hangs)
            System.Threading.ThreadExceptionEventHandler error = (s, e) => Console.WriteLine("Error in a dialog: " + e.Exception.Message);
            Application.ThreadException += error;
            DialogResult result;
            try
            {
                result = form.ShowDialog();
            }
            finally
            {
                Application.ThreadException -= error;
                watchdog.Stop();
                watchdog.Dispose();
                // an undisposed form's double buffer is finalized later, which Mono's X11 driver does not survive
                form.Dispose();
                DialogAnswers.Detach();
            }
            if (failure != null)
                throw failure;
            return result;
        }

        /// <summary>An action answering a window, with its exceptions kept for the test.</summary>
        internal static Action<Form> Do(Action<Form> action)
        {
            return f =>
            {
                try { action(f); }
                catch (Exception ex) { Errors.Add(ex); f.Close(); }
            };
        }

        internal static readonly List<Exception> Errors = new List<Exception>();

        internal static void ThrowErrors()
        {
            if (Errors.Count > 0)
            {
                Exception e = Errors[0];
                Errors.Clear();
                throw new Exception("In a dialog: " + e.Message, e);
            }
        }

        internal static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        internal static T Get<T>(Control parent, string name) where T : Control
        {
            T c = All(parent).OfType<T>().FirstOrDefault(x => x.Name == name);
            if (c == null)
                throw new ArgumentException("No " + typeof(T).Name + " " + name + " in " + parent.Name);
            return c;
        }

        internal static void Click(Control parent, string name)
        {
            Button b = Get<Button>(parent, name);
            if (!b.Enabled)
                throw new InvalidOperationException(name + " is disabled");
            b.PerformClick();
        }

        internal static void Text(Control parent, string name, string text)
        {
            Control c = Get<Control>(parent, name);
            c.Focus();
            c.Text = text;
        }
    }
}
