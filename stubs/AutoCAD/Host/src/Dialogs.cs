// Part of the host program of the stand-in for the CAD host: modal WinForms dialogs open for real
// and the script's next line answers them, as a user would:
//   a file dialog: the file name (a relative one from the working folder; typed in full into its
//   file name box, then Open/Save); empty line or
//   "*cancel*": Cancel. Any other modal form (e.g. a message box): the text of the button to press
//   (or its name, for a button that shows only an image); a form still open after the press takes the
//   next line too;
//   an empty line presses its accept button; "*cancel*" its cancel button (or closes it). Lines
//   before that one may name a tab page or radio button to select it, or set a field with
//   "field=value" (field: its control name, its label's text or, for a check box, its own text;
//   check box: Yes/No; combo box: an item's text); the form takes the next line too. A form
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
                // an error in a dialog's event (e.g. Mono failing to paint a file dialog's list) is
                // reported and the dialog goes on, as the CAD application does; Mono's own error
                // dialog would wait for a user
                System.Windows.Forms.Application.ThreadException += OnThreadException;
                attached = true;
            }
            catch (TypeInitializationException) { }
        }

        internal static void Detach()
        {
            if (attached)
            {
                System.Windows.Forms.Application.Idle -= OnIdle;
                System.Windows.Forms.Application.ThreadException -= OnThreadException;
            }
            attached = false;
            answered.Clear();
        }

        static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e) =>
            HostSession.Output.WriteLine("Error in a dialog: " + e.Exception.Message);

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
                form.FormClosed -= LeaveOwner;
                form.FormClosed += LeaveOwner;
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

        /// <summary>
        /// An answered dialog leaves the form that owns it when it closes: Mono's finalizer of an
        /// owned dialog lays out its owner, which may be disposed by then, and fails there.
        /// </summary>
        static void LeaveOwner(object sender, FormClosedEventArgs e) => ((Form)sender).Owner = null;

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        static void Answer(Form form, string answer)
        {
            // a file dialog (a form of Mono's CommonDialog; a form of the program's own with an
            // editable combo box is none) has an editable file name box of plain ComboBox type
            var fileName = form.GetType().DeclaringType != typeof(CommonDialog) ? null
                : All(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            while (fileName == null && answer != null && Select(form, answer))
            {
                HostSession.Output.Write("Dialog \"" + form.Text + "\": ");
                answer = HostSession.ReadAnswer();
            }
            bool cancel = answer == null || answer.Equals("*cancel*", StringComparison.OrdinalIgnoreCase) || answer == "^C";
            if (fileName != null && form.AcceptButton != null)
            {
                // Mono's dialog lists its folder on a thread that ends the program when the dialog
                // closes before the list is shown: wait for it (an empty list: half a second)
                var view = All(form).OfType<ListView>().FirstOrDefault();
                for (var until = DateTime.Now.AddSeconds(0.5); view != null && view.Items.Count == 0 && DateTime.Now < until; System.Threading.Thread.Sleep(10))
                    System.Windows.Forms.Application.DoEvents();
                // it then makes thumbnails of the folder's images on a thread that holds a lock while
                // it waits for this one, and closing the dialog takes that lock: the thread is told to
                // stop, and a call it is already making is let in first
                var thumbnails = view?.GetType().GetField("thumbCreator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(view);
                if (thumbnails != null)
                {
                    thumbnails.GetType().GetField("stopped", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(thumbnails, true);
                    for (var until = DateTime.Now.AddSeconds(0.1); DateTime.Now < until; System.Threading.Thread.Sleep(10))
                        System.Windows.Forms.Application.DoEvents();
                }
                if (cancel || answer.Length == 0)
                    Press(form, form.CancelButton, DialogResult.Cancel);
                else
                {
                    // it starts in the desktop folder when the LastFolder in ~/.mono/mwf_config is
                    // gone, and refuses every name while that folder is missing
                    System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                    fileName.Text = System.IO.Path.GetFullPath(answer);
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
                    // asked again at once (waiting for the next idle time may wait for ever)
                    HostSession.Output.Write("No button \"" + answer + "\" in the dialog.\nDialog \"" + form.Text + "\": ");
                    Answer(form, HostSession.ReadAnswer());
                }
            }
        }

        static bool Is(string text, string name) => text.Replace("&", "").Trim().TrimEnd(':').Trim().Equals(name, StringComparison.OrdinalIgnoreCase);

        /// <summary>Selects the tab page or radio button the line names, or sets the field of a
        /// "field=value" line, as a user would on the visible part of the form; false when the line
        /// does none of these (e.g. it names a button).</summary>
        static bool Select(Form form, string line)
        {
            var visible = All(form).Where(c => c.Visible).ToList();
            if (visible.OfType<Button>().Any(b => Is(b.Text, line)))
                return false;
            var page = All(form).OfType<TabPage>().FirstOrDefault(p => p.Parent.Visible && (Is(p.Text, line) || p.Name == line));
            if (page != null)
                ((TabControl)page.Parent).SelectedTab = page;
            var radio = visible.OfType<RadioButton>().FirstOrDefault(r => Is(r.Text, line) || r.Name == line);
            if (radio != null)
                radio.Checked = true;
            int eq = line.IndexOf('=');
            if (page != null || radio != null || eq <= 0)
                return page != null || radio != null;
            string field = line.Substring(0, eq).Trim(), value = line.Substring(eq + 1).Trim();
            var label = visible.FirstOrDefault(c => (c is Label || c is GroupBox) && Is(c.Text, field));
            // a label names the control after it in tab order (a group box: its first control)
            var control = visible.FirstOrDefault(c => c.Name == field || c is CheckBox && Is(c.Text, field))
                ?? (label != null ? form.GetNextControl(label, true) : null);
            switch (control)
            {
                case CheckBox check:
                    check.Checked = value.Equals("Yes", StringComparison.OrdinalIgnoreCase);
                    return true;
                case ComboBox combo when combo.FindStringExact(value) >= 0 || combo.DropDownStyle == ComboBoxStyle.DropDown:
                    if (combo.FindStringExact(value) >= 0)
                        combo.SelectedIndex = combo.FindStringExact(value);
                    else
                        combo.Text = value;
                    return true;
                case TextBoxBase text:
                    text.Text = value;
                    return true;
                default:
                    return false;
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
