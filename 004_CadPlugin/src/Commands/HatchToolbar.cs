/*
 * Drives a modeless hatch toolbar form. ToolbarShow creates the form once, wires each of its
 * button events to a handler here, and shows it owned by the AutoCAD main window. Each handler
 * takes the active document, hides and disables the form, and runs the matching HatchCommands
 * operation. Most handlers then show the form again and refocus the drawing. The static form
 * reference is shared by all handlers and is reset to null when the form closes or AutoCAD quits.
 * A commandInProgress flag lets the CommandFinished event re-show the toolbar after the commands
 * that set it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.HatchToolbars;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;


namespace CadPlugin.Commands
{
    public class HatchToolbar
    {
        /// <summary>
        /// Single toolbar instance shared by every handler; null means none is open, and
        /// HideToolbar and ShowToolbar expect it to be set.
        /// </summary>
        static CadPlugin.HatchToolbars.Toolbar hatchToolbar;

        /// <summary>
        /// Restores the toolbar at startup when the saved ToolbarOpened setting is true.
        /// </summary>
        public static void ApplicationInitialized()
        {
            if (CadPlugin.Properties.HatchToolbar.Default.ToolbarOpened)
            {
                MyCommands.HatchToolbarShow();
            }
        }

        /// <summary>
        /// Builds the form only on the first call or after it was closed; otherwise it only
        /// re-shows a hidden form, so repeated calls never open a second toolbar.
        /// </summary>
        public static void ToolbarShow()
        {            
            if (hatchToolbar == null)
            {
                Action<string> cmd = s => Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(s + "\n", true, false, false);

                hatchToolbar = new CadPlugin.HatchToolbars.Toolbar();
                hatchToolbar.HatchSelected += HatchToolbar_CreateAttribute;
                hatchToolbar.CreateTable += HatchToolbar_CreateTable;
                hatchToolbar.DeleteTable += HatchToolbar_DeleteTable;
                hatchToolbar.AppendAreaToTable += HatchToolbar_AppendAreaToTable;
                hatchToolbar.RemoveAreaFromtTable += HatchToolbar_RemoveAreaFromtTable;
                hatchToolbar.AreaToSelection += HatchToolbar_AreaToSelection;
                hatchToolbar.AllAreasToSelection += HatchToolbar_AllAreasToSelection;
                hatchToolbar.AreaTablesToSelection += HatchToolbar_AreaTablesToSelection;
                hatchToolbar.SaveTableToCSV += HatchToolbar_SaveTableToCSV;
                hatchToolbar.TableSettings += HatchToolbar_TableSettings;
                hatchToolbar.TopMost = false;
                // Clearing the field on close makes the next ToolbarShow build and wire a fresh
                // form.
                hatchToolbar.FormClosed += (_, __) => hatchToolbar = null;
                hatchToolbar.MouseEnter += (_, __) => {
                };
                
                // When the pointer leaves the form, focus goes back to the drawing so typed input
                // reaches the command line; the null check covers the case of no open document.
                hatchToolbar.MouseLeave += (_, __) => {
                    if (Core.Application.DocumentManager.MdiActiveDocument != null)
                        Core.Application.DocumentManager.MdiActiveDocument.SetFocus();
                };
                // Closes the toolbar when AutoCAD begins to quit.
                Core.Application.BeginQuit += (_, __) => {
                    if (hatchToolbar != null)
                        hatchToolbar.Close();
                    hatchToolbar = null;
                };
                
                // Shown modeless with the main window as owner, so the drawing stays usable while
                // the toolbar is open.
                acApp.ShowModelessDialog(Core.Application.MainWindow.Handle, hatchToolbar);
                HatchCommands.CommandFinished += HatchCommands_CommandFinished;
            }
            else if (!hatchToolbar.Visible)
                ShowToolbar(Core.Application.DocumentManager.MdiActiveDocument);

        }

        /// <summary>
        /// Set by handlers before they run a command; CommandFinished clears it, so each set
        /// re-shows the toolbar at most once.
        /// </summary>
        static bool commandInProgress = false;
        static void HatchCommands_CommandFinished(Document obj)
        {
            if (commandInProgress)
            {
                commandInProgress = false;
                ShowToolbar(obj);
            }
        }

        /// <summary>
        /// Writes to a relative file name, so the file lands in the process working directory, and
        /// opens it with its associated program only when the export reports success.
        /// </summary>
        public static void ExportExtensionDic(Document doc)
        {
            const string output = @"extensionDic_Hatch.xml";
            if (ExportExtensionDictionary.ExportToXML(doc, output))
                System.Diagnostics.Process.Start(output);
        }

        /// <summary>
        /// Its finally block is empty, so the toolbar comes back only when CommandFinished fires
        /// while commandInProgress is still true.
        /// </summary>
        public static void HatchToolbar_AreaTablesToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                HatchCommands.AreaTablesToSelection(doc);
            }
            finally
            {
            }
        }
        public static void HatchToolbar_AllAreasToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                HatchCommands.AllAreasToSelection(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        public static void HatchToolbar_AreaToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                HatchCommands.AreaToSelection(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        static void HatchToolbar_SaveTableToCSV()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                HatchCommands.ExportTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        /// <summary>
        /// Opens the table settings view without hiding the toolbar.
        /// </summary>
        static void HatchToolbar_TableSettings()
        {
            try
            {
                CadPlugin.HatchToolbars.ToolbarSettings.TableSettingsView.ShowTable();
            }
            finally
            {
            }
        }

        /// <summary>
        /// Handlers from here down do not set commandInProgress, so only their finally block brings
        /// the toolbar back, even if the command throws.
        /// </summary>
        public static void HatchToolbar_RemoveAreaFromtTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                HatchCommands.RemoveAreaFromTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void HatchToolbar_AppendAreaToTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                HatchCommands.AddAreaToTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void HatchToolbar_DeleteTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                HatchCommands.DeleteTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void HatchToolbar_CreateTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                HatchCommands.CreateHatchTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        /// <summary>
        /// Runs when a hatch entry is picked on the toolbar and passes its data to
        /// HatchCommands.HatchDataSelected.
        /// </summary>
        static void HatchToolbar_CreateAttribute(SingleHatchData data)
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                HatchCommands.HatchDataSelected(doc, data);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        /// <summary>
        /// Disabling as well as hiding keeps the form from taking clicks while the command prompts
        /// in the drawing.
        /// </summary>
        static void HideToolbar(Document doc)
        {
            hatchToolbar.Enabled = false;
            hatchToolbar.Visible = false;
        }

        /// <summary>
        /// Re-enables and shows the form, then focuses the drawing; when object ids are given, they
        /// become the current selection.
        /// </summary>
        static void ShowToolbar(Document doc, IEnumerable<ObjectId> objs = null)
        {
            hatchToolbar.Enabled = true;
            hatchToolbar.Visible = true;
            doc.SetFocus();
            if (objs != null)
                SelectEntities(objs);
        }

        /// <summary>
        /// Clears any implied selection, sets the given ids as the pickfirst set of the active
        /// editor, and calls SelectImplied to apply them.
        /// </summary>
        static void SelectEntities(IEnumerable<ObjectId> objects)
        {
            if (objects == null)
                return;
            Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
            ed.SetImpliedSelection(new ObjectId[0]);
            ObjectId[] ids = objects.ToArray();
            ed.SetImpliedSelection(ids);
            PromptSelectionResult selRes = ed.SelectImplied();
        }
    }
}
