/*
 * Starts the inventory module for a document and draws its results into the drawing. The
 * interactive StartCommand shows the inventory form modally with SDI set to 1 and stores the
 * document in current, so the geometry-assignment callback AssignGeometry can open its own form on
 * it. When the form closes, it draws RunFacade.CadDrawingData if the action is Update and queues a
 * regeneration. A second StartCommand overload runs the same drawing step from a prepared
 * DataManager without showing a form, and a TEST-only method hands back the drawing data.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using System;
using Inventory;
using CadPlugin.Inventories.GeometryAssignment;
using System.Diagnostics;
using CadPlugin.Inventories;
using System.Windows.Forms;
using Inventory.CAD.CadToInventories.Datas;
using CadPlugin.Inventories.GeometryAssignment.View;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;



namespace CadPlugin.Commands
{
    class InventoryCommands
    {
        public static void StartCommand(Document doc)
        {
            object sdiVal = Application.GetSystemVariable("SDI");
            try
            {
                // If an inventory form already exists it is only shown and raised, so this call
                // never opens a second one.
                if (RunFacade.ActiveForm != null)
                {
                    RunFacade.ActiveForm.Visible = true;
                    RunFacade.ActiveForm.BringToFront();
                    return;
                }

                current = doc;

                //multiple document interface must be turned off for modal forms show correctly
                Application.SetSystemVariable("SDI", 1);

                // Runs when the inventory form closes; the document lock is held while the data is
                // drawn and REGENALL is queued.
                Action<Form> inventoryFinished = form =>
                {
                    form.Visible = false;
                    using( doc.LockDocument())
                    {
                        if (RunFacade.PerformAction == InventoryAction.Update)
                        {
                            InventoryManager.DrawData(doc, RunFacade.CadDrawingData);
                        }
                        doc.SendStringToExecute("._REGENALL\n", false, false, false);
                    }


                    current = null;
                };
                
                // PrepareForm receives AssignGeometry as the callback for geometry assignment
                // requests.
                var inventory = RunFacade.PrepareForm(AssignGeometry);
                inventory.FormClosed += (a, _) => inventoryFinished((Form)a);

                try {
                    inventory.ShowDialog();
                }
                catch (Exception e)
                {
                    // If ShowDialog throws, the form is disposed and the user is told to check the
                    // log; SDI is still restored below.
                    MyLog.MyTraceSource.Error("Inventory crashed. " + e?.ToString());
                    inventory.Dispose();
                    System.Windows.Forms.MessageBox.Show("Error happended which prevented commmand from finishing.\n Check log for details.", "TALNORIO Error");
                }
                Application.SetSystemVariable("SDI", sdiVal);
            }
            catch (Exception e)
            {
                MyLog.MyTraceSource.Error("Error while running inventary module. " + e.Message);

                // SDI is restored here on an error; the normal path restores it once the form is done.
                Application.SetSystemVariable("SDI", sdiVal);
                current = null;
                doc.SendStringToExecute("._REGENALL \n", false, false, false);

                System.Windows.Forms.MessageBox.Show("Error with inventary! Form closed.", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Gets drawing data for CAD through testing (intended only for developers)
        /// </summary>
        /// <param name="data">parameter where data will be stored</param>
        [Conditional("TEST")]
        public static void GetDrawingDataFromInventory(Document doc, ref Inventory.CAD.DisplayData data)
        {
            try
            {
                var inventory = RunFacade.PrepareForm(null);
                inventory.ShowDialog();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Testing inventory failed!");
            }

            // data is set from RunFacade even when showing the form failed.
            data = RunFacade.CadDrawingData;
        }

        private static void AssignGeometry(Inventory.CAD.GeometryAssignment.Data.DataManagerEventArgs eventArgs)
        {
            // CadManager works on the document StartCommand stored, so this callback relies on
            // current being set.
            using (var cadManager = new CadManager(current)) {
                MainForm geo_form = new MainForm(cadManager);

                geo_form.Initialize(eventArgs);
                // The inventory form stays hidden while the geometry form is open and is shown and
                // raised again when it closes.
                RunFacade.ActiveForm.Visible = false;

                geo_form.FormClosed += (_, __) =>
                {
                    RunFacade.ActiveForm.Visible = true;
                    RunFacade.ActiveForm.BringToFront();
                };

                geo_form.VisibleChanged += (_, e) =>
                {
                    // When the geometry form hides itself, focus moves to the drawing window.
                    if (!geo_form.Visible)
                        current.Window.Focus();
                };

                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle, geo_form);

                geo_form.Dispose();
            }
        }


        /// <summary>
        /// Non-interactive variant: SDI is set to 1 only around RunFacade.Start and the drawing
        /// step, with no error handling around them.
        /// </summary>
        public static void StartCommand(Document doc, DataManager mgr)
        {
            object sdiVal = Application.GetSystemVariable("SDI");
            Application.SetSystemVariable("SDI", 1);

            RunFacade.Start(mgr);
            if(RunFacade.PerformAction == InventoryAction.Update)
                InventoryManager.DrawData(doc, RunFacade.CadDrawingData);

            Application.SetSystemVariable("SDI", sdiVal);
        }

        /// <summary>
        /// Set when the interactive inventory starts, and cleared when it finishes or fails.
        /// </summary>
        private static Document current = null;
    }
}
