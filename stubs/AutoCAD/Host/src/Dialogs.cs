// Part of the host program of the stand-in for the CAD host: modal WinForms dialogs open for real
// and the script's next line answers them, as a user would:
//   a file dialog: the file name (typed into its file name box, then Open/Save); empty line or
//   "*cancel*": Cancel. Any other modal form (e.g. a message box): the text of the button to press
//   (or its name, for a button that shows only an image); a form still open after the press takes the
//   next line too;
//   an empty line presses its accept button; "*cancel*" its cancel button (or closes it). A form
//   without buttons (a "please wait" window) is not answered, nor one not shown yet.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

namespace AcadHost
{
    static class Dialogs
    {
        static readonly HashSet<Form> answered = new HashSet<Form>();

        static bool attached;

        /// <summary>Without a display (no X server) no form can open, and there is nothing to answer.</summary>
        internal static void Attach()
        {
            try
            {
                System.Windows.Forms.Application.Idle += OnIdle;
                attached = true;
            }
            catch (TypeInitializationException) { }
        }

        internal static void Detach()
        {
            if (attached)
                System.Windows.Forms.Application.Idle -= OnIdle;
            attached = false;
            answered.Clear();
        }

        static void OnIdle(object sender, EventArgs e)
        {
            answered.RemoveWhere(f => f.IsDisposed);
            foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                // a disabled form is busy (e.g. awaiting its work): it is answered once it is enabled again
                if (!form.Modal || !form.Visible || !form.Enabled || answered.Contains(form))
                    continue;
                // a form without buttons (a "please wait" window) takes no answer: its code closes it;
                // nor does a form before it is shown (its Load may still be running a dialog of its own),
                // nor a form of another thread (it is answered when its own thread is idle)
                if (!All(form).OfType<ButtonBase>().Any() || !HasBeenShown(form) || form.InvokeRequired)
                    continue;
                answered.Add(form);
                // a form that hides itself (e.g. to let the user pick in the drawing) and shows
                // again is answered again, with the next line
                form.VisibleChanged -= Forget;
                form.VisibleChanged += Forget;
                HostSession.Output.Write("Dialog \"" + form.Text + "\": ");
                Answer(form, HostSession.ReadAnswer());
            }
        }

        /// <summary>Mono's Form keeps whether its Shown event was raised in a field of its own.</summary>
        static bool HasBeenShown(Form form) =>
            (bool?)typeof(Form).GetField("shown_raised", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(form) ?? true;

        static void Forget(object sender, EventArgs e)
        {
            var form = (Form)sender;
            if (!form.Visible)
            {
                form.VisibleChanged -= Forget;
                answered.Remove(form);
            }
        }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static void Answer(Form form, string answer)
        {
            bool cancel = answer == null || answer.Equals("*cancel*", StringComparison.OrdinalIgnoreCase) || answer == "^C";
            // a file dialog has an editable file name box of plain ComboBox type
            var fileName = All(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            if (fileName != null && form.AcceptButton != null)
            {
                // Mono's file dialog lists its folder on a thread of its own, which fails when the
                // dialog is gone before the list is in: it is given the time to list first
                System.Threading.Thread.Sleep(300);
                if (cancel || answer.Length == 0)
                    Press(form, form.CancelButton, DialogResult.Cancel);
                else
                {
                    fileName.Text = answer;
                    form.AcceptButton.PerformClick();
                }
                return;
            }
            if (cancel)
                Press(form, form.CancelButton, DialogResult.Cancel);
            else if (answer.Length == 0)
                Press(form, form.AcceptButton, DialogResult.OK);
            else
            {
                var button = All(form).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "").Equals(answer, StringComparison.OrdinalIgnoreCase))
                    ?? All(form).OfType<Button>().FirstOrDefault(b => b.Visible && b.Name == answer);
                if (button != null)
                {
                    button.PerformClick();
                    // a button that leaves the form open (e.g. one that picks a point): the next line answers it again
                    if (!form.IsDisposed && form.Visible && form.DialogResult == DialogResult.None)
                        answered.Remove(form);
                }
                else
                {
                    HostSession.Output.WriteLine("No button \"" + answer + "\" in the dialog.");
                    answered.Remove(form);
                }
            }
        }

        static void Press(Form form, IButtonControl button, DialogResult result)
        {
            if (button != null)
                button.PerformClick();
            else
                form.DialogResult = result;
        }
    }
}
