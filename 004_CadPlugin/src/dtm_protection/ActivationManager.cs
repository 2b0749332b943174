using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using System.Windows.Forms;
using System.Windows;
using System;

namespace CadPlugin.dtm_protection
{
    public class ActivationManager
    {
        /// <summary>
        /// Static, so one success skips the check for the rest of the process. A failed check is
        /// repeated on the next call.
        /// </summary>
        private static bool Activated = false; //after successfull activation user doesn't have to activate it next time

        public static bool CheckActivation()
        {
            if (Activated) return true;

            //check is activation mode on or off
            if (!StartDialog.Start()) return false;

            var task = new ActivationCheck();
            var waiting = new WaitingDialog();
            // The check starts only once the dialog is shown, so Invoke has a window handle when
            // the results arrive.
            waiting.Shown += (object e, EventArgs e1) => { //callback used when the dialog is ready (when shown) otherwise the owners are wrong
                task.ResultsReadyEvent += () =>
                {
                    waiting.Invoke(new Action(() => { waiting.Close(); }));
                };
                task.StartCheck();
            };
            waiting.ShowDialog();

            // This line runs after the background task has closed the dialog, so the results are
            // final.
            if (!task.IsActivated) new ErrorDialog(task.ErrorCode).ShowDialog();
            Activated = task.IsActivated;
            return Activated;
        }
    }
}
