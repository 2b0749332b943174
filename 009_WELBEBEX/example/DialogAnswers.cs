// Answers modal dialogs as a user would, for the examples (from standard input) and the tests
// (from a queue): a file dialog takes a file name (empty line or "*cancel*": Cancel), each time
// it is shown; another form the text of the button to press, or its name (for a button that shows
// only an image; empty line: its accept button, "*cancel*": its cancel button; a form still open
// after a press takes the next answer too); a queued action gets the form itself. An answered
// form leaves its owner when it closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace C123Yard.Examples
{
	internal static class DialogAnswers
	{
		/// <summary>Answers (a string or an Action&lt;Form&gt;) taken before the input is read.</summary>
		public static readonly Queue<object> Queue = new Queue<object>();
		/// <summary>Where further answers are read, one a line; none: the form is cancelled.</summary>
		public static TextReader Input;
		static readonly HashSet<Form> answered = new HashSet<Form>();
		/// <summary>File dialogs answered, with their file name: one still open on a later pass is answered again.</summary>
		static readonly Dictionary<Form, string> fileAnswers = new Dictionary<Form, string>();

		public static void Attach()
		{
			Application.Idle -= OnIdle;
			Application.Idle += OnIdle;
		}

		public static void Detach()
		{
			Application.Idle -= OnIdle;
			answered.Clear();
			fileAnswers.Clear();
		}

		static void OnIdle(object sender, EventArgs e)
		{
			answered.RemoveWhere(f => f.IsDisposed);
			foreach (Form form in fileAnswers.Keys.ToList())
				if (form.IsDisposed || !form.Visible)
					fileAnswers.Remove(form);
				else
					Answer(form, fileAnswers[form]);
			foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
			{
				if (!form.Modal || !form.Visible || answered.Contains(form))
					continue;
				answered.Add(form);
				form.VisibleChanged += (s, a) => { if (!form.Visible) { answered.Remove(form); fileAnswers.Remove(form); } };
				form.FormClosed -= LeaveOwner;
				form.FormClosed += LeaveOwner;
				object answer = Queue.Count > 0 ? Queue.Dequeue() : Input != null ? Input.ReadLine() : null;
				var text = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
				string title = form.Text.Length > 0 ? form.Text : text != null ? (string)text.GetValue(form) : "";
				Console.WriteLine("Dialog \"" + title + "\": " + (answer as string ?? (answer == null ? "*cancel*" : "(action)")));
				var action = answer as Action<Form>;
				if (action != null)
					action(form);
				else
					Answer(form, (string)answer);
			}
		}

		/// <summary>
		/// An answered form (e.g. a message box over the dialog) leaves its owner when it closes:
		/// Mono's finalizer of an owned form lays out its owner, which may be disposed by then, and fails there.
		/// </summary>
		static void LeaveOwner(object sender, FormClosedEventArgs e)
		{
			((Form)sender).Owner = null;
		}

		static IEnumerable<Control> All(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
		}

		static void Answer(Form form, string answer)
		{
			bool cancel = answer == null || answer.Equals("*cancel*", StringComparison.OrdinalIgnoreCase);
			ComboBox fileName = All(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
			if (fileName != null && form.AcceptButton != null)
			{
				if (cancel || answer.Length == 0)
					Press(form, form.CancelButton, DialogResult.Cancel);
				else
				{
					fileName.Text = answer;
					fileAnswers[form] = answer;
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
				Button button = All(form).OfType<Button>().FirstOrDefault(b => b.Visible && b.Text.Replace("&", "").Equals(answer, StringComparison.OrdinalIgnoreCase))
					?? All(form).OfType<Button>().FirstOrDefault(b => b.Visible && b.Name == answer);
				if (button != null)
					button.PerformClick();
				else
				{
					Console.WriteLine("No button \"" + answer + "\" in the dialog.");
					Press(form, form.CancelButton, DialogResult.Cancel);
				}
			}
			// a press that leaves the form open (e.g. "Prüfen"): the next answer goes to it too
			if (!cancel && !form.IsDisposed && form.Visible && form.DialogResult == DialogResult.None)
				answered.Remove(form);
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
