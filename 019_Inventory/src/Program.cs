using System;
using System.Linq;
using System.Windows.Forms;

using MyLog;

using Inventory.CAD;
using Inventory.CAD.GeometryAssignment.Data;
using Inventory.CAD.CadToInventories.Datas;
using Inventory.CAD.CadToInventories;
using Inventory.Filters;
using Inventory.Model;
using Isybau2015;
using Inventory.View.MediaDisplayControl;

namespace Inventory
{
    /// <summary>
    /// Class with static variables used for easy access to inventory.
    /// </summary>
    public static class RunFacade
    {
        /// <summary>
        /// Action to be performed after the inventory Start function was called (if there is more than one action).
        /// </summary>
        public static InventoryAction PerformAction { get; set; }
        /// <summary>
        /// Data for drawing if DrawData is assigned to PerformAction.
        /// </summary>
        public static DisplayData CadDrawingData { get; private set; }
        /// <summary>
        /// The form instance after inventory is started until it is closed.
        /// </summary>
        public static Form ActiveForm { get; private set; }



        /// <summary>
        /// Set single drawing data before starting inventory
        /// </summary>
        /// <param name="data">CAD data to draw.</param>
        internal static void SetDrawingData(DisplayData data)
        {
            // Assigning data also switches the pending action to drawing.
            PerformAction = InventoryAction.DrawData;
            CadDrawingData = data;
        }

        /// <summary>
        /// Preparing the console in case that multiple procedures must be done before and after inventory was runned (for example connection to services).
        /// </summary>
        /// <param name="geometryAssignment">Addes an action enabling geometry assignment option with interconnection to services (Ks and Hausanschluss export).</param>
        /// <returns></returns>
        public static Form PrepareForm(Action<DataManagerEventArgs> geometryAssignment = null)
        {
            // Only one form may be open at a time; ActiveForm stays set until the form closes or
            // is disposed, so a second call before then throws.
            if (ActiveForm != null)
                throw new NotSupportedException("Only 1 instance of inventary can run at a time!");

            // Reset so that an action left over from an earlier run is not performed on this form.
            PerformAction = InventoryAction.None;

            // update application settings
            if (Properties.Settings.Default.UpgradeRequired)
            {
                // Carries user settings over from a previous build; the flag is cleared and saved
                // at once so the upgrade runs only on the first start after an update.
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.UpgradeRequired = false;
                Properties.Settings.Default.Save();
            }

            MyTraceSource.Information("Start inventory");

            // Cleanup run once the form has closed: layers, media, filter singleton and settings
            // are released before ActiveForm is cleared.
            Action finished = new Action(() =>
            {
                // DISPOSE ALL KNOWN LAYERS
                Manager.Dispose();

                MediaManager.Instance.Dispose();

                DataFilter.Clear();
                Properties.Settings.Default.Save();
                MyTraceSource.Information("End inventory");
            });
                        
            #region start
            // create the main form
            FormMain form = new FormMain();
            // Without a handler the form gets no geometry assignment callback.
            if (geometryAssignment != null)
                form.AssignGeometry += geometryAssignment;

            form.Shown += (_, __) =>
            {
                // we do not perform any action now
                
            };


            // Order matters: ProjectManager.Exit and the cleanup must finish before ActiveForm is
            // nulled, because code waiting on ActiveForm resumes as soon as it becomes null.
            form.FormClosed += (_, __) =>
            {
                ProjectManager.Exit();

                // It is crucial to first run All other sequential actions and after that call waiting threads (by null-ing the reference).
                finished();
                ActiveForm = null;
            };

            // Covers a form disposed without a normal close, so PrepareForm can be called again.
            form.Disposed += (_, __) => ActiveForm = null;

            // Set before returning so a second PrepareForm call is rejected even if this form has
            // not been shown yet.
            ActiveForm = form;
            return form;
            #endregion
        }

        /// <summary>
        /// Starts inventory from console application
        /// </summary>
        /// <param name="geometryAssignment">Addes an action enabling geometry assignment option with interconnection to services (Ks and Hausanschluss export).</param>
        public static void Start(Action<DataManagerEventArgs> geometryAssignment = null)
        {
            var f = PrepareForm(geometryAssignment);
            // Blocks until the form is closed; cleanup has run by the time this returns.
            f.ShowDialog();
        }

        /// <summary>
        /// Run inventory with a preset data
        /// </summary>
        /// <param name="mgr">data to load</param>
        public static void Start(DataManager mgr)
        {
            PerformAction = InventoryAction.None;

            // creates isybau from geometry data
            var id = CreateIsybau.CreateFromData(mgr);

            // A null result from CreateFromData means nothing is started and the call returns
            // silently.
            if (id != null)
            {
                FormMain form = new FormMain();
                
                form.Shown += (_, __) =>
                {
                    // set new isybau data and run inventory
                    Manager.Instance.IsybauManager.LoadStammData(id);
                };
                // Whenever isybau data was created this always throws, so the form built above is
                // never shown.
                throw new NotSupportedException("Starting with data is not supported for now. (add project code)");
            }
        }
    }
}
