using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DTM.Tests
{
    /// <summary>
    /// The user's hands on the DTM dialogs for what the host's script cannot reach (picture buttons
    /// without text, a name box to type in, a button text with trailing blanks): each time a
    /// modal form of the next queued action's type opens, the action runs on it, before the host
    /// answers the form with the script's next line (unless the action closed it). The buttons
    /// are pressed as a user would (PerformClick), so their handlers prompt for the selections,
    /// which the script answers.
    /// </summary>
    sealed class DialogHands : IDisposable
    {
        readonly Queue<(Type type, Action<Form> action)> actions = new Queue<(Type, Action<Form>)>();
        readonly HashSet<Form> done = new HashSet<Form>();

        public DialogHands(params Action<DtmNewDialog>[] actions)
        {
            foreach (var action in actions)
                Then(action);
            // Attached before the host's own dialog answering (Host.Run attaches it), so it runs first.
            System.Windows.Forms.Application.Idle += OnIdle;
        }

        /// <summary>Queues an action for the next form of type T that opens.</summary>
        public DialogHands Then<T>(Action<T> action) where T : Form
        {
            actions.Enqueue((typeof(T), f => action((T)f)));
            return this;
        }

        void OnIdle(object sender, EventArgs e)
        {
            if (actions.Count == 0)
                return;
            var form = System.Windows.Forms.Application.OpenForms.Cast<Form>()
                .FirstOrDefault(f => f.GetType() == actions.Peek().type && f.Modal && f.Visible && !done.Contains(f));
            if (form == null)
                return;
            done.Add(form);
            actions.Dequeue().action(form);
        }

        public static void Click(Form form, string button) => ((Button)form.Controls.Find(button, true).Single()).PerformClick();

        /// <summary>
        /// Gives a picture button a caption, so that the script's line can press it through the host
        /// (a button whose handler opens a file dialog must be pressed that way: the host answers the
        /// open dialog before the dialogs it opens).
        /// </summary>
        public static void Caption(Form form, string button, string caption) => form.Controls.Find(button, true).Single().Text = caption;

        public static string Text(Form form, string control) => form.Controls.Find(control, true).Single().Text;

        public static void Type(Form form, string control, string text) => form.Controls.Find(control, true).Single().Text = text;

        public void Dispose() => System.Windows.Forms.Application.Idle -= OnIdle;
    }
}
