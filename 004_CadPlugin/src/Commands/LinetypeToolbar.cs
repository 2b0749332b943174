using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using CadPlugin.LinetypeToolbars;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;


namespace CadPlugin.Commands
{
    /// <summary>
    /// Hosts a single modeless linetype toolbar per session and routes its events to LinetypeCommands,
    /// hiding the toolbar while a command runs and showing it again afterwards.
    /// </summary>
    public class LinetypeToolbar
    {
        /// <summary>
        /// Null until first shown and again after the form closes or the application quits;
        /// ToolbarShow uses null to decide whether to build a new form.
        /// </summary>
        static CadPlugin.Toolbars.ControlBars.LinetypeToolbar.Toolbar linetypeToolbar;

        public static void ApplicationInitialized()
        {
            // Restores the toolbar at startup only if the saved setting says it was open.
            if (CadPlugin.Properties.LinetypeToolbar.Default.ToolbarOpened)
            {
                MyCommands.LinetypeToolbarShow();
            }
        }

        public static void ToolbarShow()
        {            
            // Handlers and the CommandFinished subscription are attached only when a new form is
            // built, so repeated calls do not stack duplicate handlers.
            if (linetypeToolbar == null)
            {
                Action<string> cmd = s => Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(s + "\n", true, false, false);

                linetypeToolbar = new CadPlugin.Toolbars.ControlBars.LinetypeToolbar.Toolbar();
                linetypeToolbar.LinetypeSelected += LinetypeToolbar_CreateAttribute;
                linetypeToolbar.CreateTable += LinetypeToolbar_CreateTable;
                linetypeToolbar.DeleteTable += LinetypeToolbar_DeleteTable;
                linetypeToolbar.AppendAreaToTable += LinetypeToolbar_AppendAreaToTable;
                linetypeToolbar.RemoveAreaFromtTable += LinetypeToolbar_RemoveAreaFromtTable;
                linetypeToolbar.AreaToSelection += LinetypeToolbar_AreaToSelection;
                linetypeToolbar.AllAreasToSelection += LinetypeToolbar_AllAreasToSelection;
                linetypeToolbar.AreaTablesToSelection += LinetypeToolbar_AreaTablesToSelection;
                linetypeToolbar.SaveTableToCSV += LinetypeToolbar_SaveTableToCSV;
                linetypeToolbar.TableSettings += LinetypeToolbar_TableSettings;
                linetypeToolbar.TopMost = false;
                // Clearing the field on close makes the next ToolbarShow build a fresh form
                // instead of touching a disposed one.
                linetypeToolbar.FormClosed += (_, __) => linetypeToolbar = null;
                linetypeToolbar.MouseEnter += (_, __) => {
                };
                
                // Hands keyboard focus back to the drawing when the pointer leaves, so typed input
                // goes to the command line rather than the toolbar.
                linetypeToolbar.MouseLeave += (_, __) => {
                    if (Core.Application.DocumentManager.MdiActiveDocument != null)
                        Core.Application.DocumentManager.MdiActiveDocument.SetFocus();
                };
                // Closes the modeless form before the host shuts down.
                Core.Application.BeginQuit += (_, __) => {
                    if (linetypeToolbar != null)
                        linetypeToolbar.Close();
                    linetypeToolbar = null;
                };
                
                // Parented to the main window so the toolbar stays with the application.
                acApp.ShowModelessDialog(Core.Application.MainWindow.Handle, linetypeToolbar);
                LinetypeCommands.CommandFinished += LinetypeCommands_CommandFinished;
            }
            else if (!linetypeToolbar.Visible)
                ShowToolbar(Core.Application.DocumentManager.MdiActiveDocument);

        }

        /// <summary>
        /// Set by handlers whose command completes later; CommandFinished reshows the toolbar only
        /// while this flag is set, then clears it, so unrelated command completions are ignored.
        /// </summary>
        static bool commandInProgress = false;
        static void LinetypeCommands_CommandFinished(Document obj)
        {
            if (commandInProgress)
            {
                commandInProgress = false;
                ShowToolbar(obj);
            }
        }

        public static void ExportExtensionDic(Document doc)
        {
            const string output = @"extensionDic_Linetype.xml";
            // Relative file name, so the file lands in the current working directory; it is opened
            // only when the export reports success.
            if (ExportExtensionDictionary.ExportToXML(doc, output))
                System.Diagnostics.Process.Start(output);
        }

        public static void LinetypeToolbar_AreaTablesToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                // No ShowToolbar in finally here, so the toolbar stays hidden until
                // CommandFinished fires with the flag set.
                commandInProgress = true;
                LinetypeCommands.AreaTablesToSelection(doc);
            }
            finally
            {
            }
        }
        public static void LinetypeToolbar_AllAreasToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                LinetypeCommands.AllAreasToSelection(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        public static void LinetypeToolbar_AreaToSelection()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                LinetypeCommands.AreaToSelection(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        static void LinetypeToolbar_SaveTableToCSV()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                commandInProgress = true;
                LinetypeCommands.ExportTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }
        static void LinetypeToolbar_TableSettings()
        {
            try
            {
                // Opens settings without hiding the toolbar, unlike the other handlers.
                CadPlugin.LinetypeToolbars.ToolbarSettings.TableSettingsView.ShowTable();
            }
            finally
            {
            }
        }

        public static void LinetypeToolbar_RemoveAreaFromtTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                // No commandInProgress flag, so the reshow relies solely on the finally block.
                LinetypeCommands.RemoveAreaFromTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void LinetypeToolbar_AppendAreaToTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                LinetypeCommands.AddAreaToTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void LinetypeToolbar_DeleteTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                LinetypeCommands.DeleteTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        public static void LinetypeToolbar_CreateTable()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                LinetypeCommands.CreateLinetypeTable(doc);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        static void LinetypeToolbar_CreateAttribute(SingleLinetypeData data)
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            HideToolbar(doc);
            try
            {
                LinetypeCommands.LinetypeDataSelected(doc, data);
            }
            finally
            {
                ShowToolbar(doc);
            }
        }

        /// <summary>
        /// Disabling as well as hiding blocks clicks that could start a second command while one is
        /// running; linetypeToolbar must not be null here.
        /// </summary>
        static void HideToolbar(Document doc)
        {
            linetypeToolbar.Enabled = false;
            linetypeToolbar.Visible = false;
        }

        /// <summary>
        /// When objs is given, the entities are preselected after focus returns to the document.
        /// </summary>
        static void ShowToolbar(Document doc, IEnumerable<ObjectId> objs = null)
        {
            linetypeToolbar.Enabled = true;
            linetypeToolbar.Visible = true;
            doc.SetFocus();
            if (objs != null)
                SelectEntities(objs);
        }

        static void SelectEntities(IEnumerable<ObjectId> objects)
        {
            if (objects == null)
                return;
            Editor ed = Core.Application.DocumentManager.MdiActiveDocument.Editor;
            // Clearing first replaces any existing pickfirst set rather than merging into it.
            ed.SetImpliedSelection(new ObjectId[0]);
            ObjectId[] ids = objects.ToArray();
            ed.SetImpliedSelection(ids);
            // Makes the implied selection current for the editor.
            PromptSelectionResult selRes = ed.SelectImplied();
        }
    }
}
