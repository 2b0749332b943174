using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DTM.Tests
{
    /// <summary>
    /// The user's hands on the DTM dialog for what the host's script cannot reach (its picture
    /// buttons have no text, its name box takes typing): each time a DtmNewDialog opens, the next
    /// queued action runs on it, before the host answers the dialog with the script's next line.
    /// The buttons are pressed as a user would (PerformClick), so their handlers prompt for the
    /// selections, which the script answers.
    /// </summary>
    sealed class DialogHands : IDisposable
    {
        readonly Queue<Action<DtmNewDialog>> actions;
        readonly HashSet<Form> done = new HashSet<Form>();

        public DialogHands(params Action<DtmNewDialog>[] actions)
        {
            this.actions = new Queue<Action<DtmNewDialog>>(actions);
            // Attached before the host's own dialog answering (Host.Run attaches it), so it runs first.
            System.Windows.Forms.Application.Idle += OnIdle;
        }

        void OnIdle(object sender, EventArgs e)
        {
            var dialog = System.Windows.Forms.Application.OpenForms.OfType<DtmNewDialog>()
                .FirstOrDefault(f => f.Modal && f.Visible && !done.Contains(f));
            if (dialog == null || actions.Count == 0)
                return;
            done.Add(dialog);
            actions.Dequeue()(dialog);
        }

        public static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true).Single()).PerformClick();

        public static string Text(Form form, string control) => form.Controls.Find(control, true).Single().Text;

        public static void Type(Form form, string control, string text) => form.Controls.Find(control, true).Single().Text = text;

        public void Dispose() => System.Windows.Forms.Application.Idle -= OnIdle;
    }
}
