using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _123ASCII;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Ascii.Tests
{
    /// <summary>
    /// The plug-in the host loads from this test assembly: step 1 of the import on its own, and
    /// what 004's 123ASCII command calls after its licence check (Ascii.Invoke).
    /// </summary>
    public class AsciiTestCommands
    {
        /// <summary>What step 1 (FileLoadAndFormatting.LoadFile) returned at the last ATLOAD.</summary>
        public static _123ASCIIController Loaded;

        [CommandMethod("ATLOAD")]
        public static void Load() => Loaded = FileLoadAndFormatting.LoadFile();

        /// <summary>123ASCII after the licence check: MyCommands runs Ascii.Invoke on the current document.</summary>
        [CommandMethod("ATIMPORT")]
        public static void Import()
        {
            var ascii = typeof(CadPlugin.MyPlugin).Assembly.GetType("CadPlugin.Commands.Ascii");
            try
            {
                ascii.GetMethod("Invoke").Invoke(null, new object[] { Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    /// <summary>
    /// Does what the user does in the forms that the host's script cannot (choose columns, tick
    /// boxes, fill grid cells): each step once, in order, on the first idle at which its form is
    /// open. Made before Host.Run, so that it acts before the host answers the form from the script.
    /// </summary>
    sealed class FormDriver : IDisposable
    {
        readonly Queue<(Func<Form, bool> when, Action<Form> act)> steps = new Queue<(Func<Form, bool>, Action<Form>)>();

        public FormDriver() => System.Windows.Forms.Application.Idle += OnIdle;

        public FormDriver On<T>(Action<T> act, Func<T, bool> when = null) where T : Form
        {
            steps.Enqueue((f => f is T t && (when == null || when(t)), f => act((T)f)));
            return this;
        }

        void OnIdle(object sender, EventArgs e)
        {
            if (steps.Count == 0)
                return;
            var form = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => !f.InvokeRequired && f.Visible && steps.Peek().when(f));
            if (form != null)
                steps.Dequeue().act(form);
        }

        public static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        public void Dispose() => System.Windows.Forms.Application.Idle -= OnIdle;
    }
}
