/*
 * Registers two AutoCAD commands. Islands reads road width from a dialog, makes sure the island
 * layer exists and builds the island. OurHatches hooks ObjectAppended and CommandEnded, then runs
 * BOUNDARY; the first polyline BOUNDARY appends opens the hatch dialog, is hatched and is marked
 * for deletion. When BOUNDARY ends, both handlers are removed and the marked polyline is erased.
 */
using System;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;

namespace Alvolor
{
    public class MyCommands
    {
        //Island command
        [CommandMethod("Islands", CommandFlags.Modal)]
        public void IslandsCommand()
        {
            #region  //Necessary
            Autodesk.AutoCAD.ApplicationServices.Document docCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edCurrent = docCurrent.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbCurrent = docCurrent.Database;
            // Helper's drawing methods use these statics, so they must be set before CreateIsland.
            Helper.editor = edCurrent;
            Helper.database = dbCurrent;
            #endregion
            try
            {
                //Ask params - get road width dialog
                RoadWidthDialog widthDialog = new RoadWidthDialog();
                widthDialog.ShowDialog();

                Islands.Island island = widthDialog.island;
                // A null island from the dialog ends the command before any layer is created.
                if (island == null) return;

                // The layer is added in red only if missing; the drawing helpers put every entity
                // on it.
                Helper.CreateAndAssignALayer("123_Knoten_Inseln", Color.FromRgb(255, 0, 0));
                island.CreateIsland();
            }
            catch (System.Exception ex)
            {
                #region                           //Necessary
                // Exceptions are reported on the command line rather than propagated.
                edCurrent.WriteMessage(ex.Message);
                #endregion
            }
        }

        //OurHatching command
        [CommandMethod("OurHatches", CommandFlags.Modal)]
        public void OurHatchesCommand()
        {
            #region  //Necessary
            Autodesk.AutoCAD.ApplicationServices.Document docCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor edCurrent = docCurrent.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database dbCurrent = docCurrent.Database;
            dbCurrent.ObjectAppended += OurHatchesEvent;
            Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.CommandEnded += CommandCanceledEvnt;
            #endregion
            // The string is queued and runs after this command returns, so both handlers are
            // attached before BOUNDARY appends anything.
            edCurrent.Document.SendStringToExecute("_BOUNDARY\n", true, false, false);
        }

        /// <summary>
        /// CommandEnded fires for every command; only BOUNDARY ending removes both handlers, so
        /// they stay attached across other commands until then.
        /// </summary>
        public void CommandCanceledEvnt(object senderObj, CommandEventArgs evtArgs)
        {
            if (evtArgs.GlobalCommandName == "BOUNDARY")
            {
                Autodesk.AutoCAD.DatabaseServices.Database dbCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.CommandEnded -= CommandCanceledEvnt;
                dbCurrent.ObjectAppended -= OurHatchesEvent;

                // The polyline marked by OurHatchesEvent is erased here, after BOUNDARY has ended
                // rather than inside the append event; the flag is cleared first.
                if (Helper.DeletePolyline)
                {
                    Helper.DeletePolyline = false;
                    Helper.EraseObject(Helper.polylineForDelId);
                }
            }
        }

        //Event for our hatching
        public void OurHatchesEvent(object senderObj, ObjectEventArgs evtArgs)
        {
            // Non-polyline appends are skipped and the handler stays attached for the next object.
            if (!(evtArgs.DBObject is Polyline)) return;
            try
            {
                #region  //Necessary
                Autodesk.AutoCAD.ApplicationServices.Document docCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                Autodesk.AutoCAD.EditorInput.Editor edCurrent = docCurrent.Editor;
                Autodesk.AutoCAD.DatabaseServices.Database dbCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                Helper.editor = edCurrent;
                Helper.database = dbCurrent;
                // The handler unhooks itself at once, so only the first appended polyline is
                // hatched, and the dialog cannot fire it again for objects the hatch itself
                // creates.
                dbCurrent.ObjectAppended -= OurHatchesEvent;
                #endregion


                Hatches.HatchesDialog dialog = new Hatches.HatchesDialog(edCurrent);
                dialog.ShowDialog();

                // Cancelling skips hatching, yet the finally block still marks the polyline for
                // erasure.
                if (dialog.isConfirmed == false) return;

                Polyline pl = evtArgs.DBObject as Polyline;

                Hatches.LargeCustomHatches hatch = new Hatches.LargeCustomHatches(dbCurrent);
                hatch.BoundarySpace = dialog.BoundarySpace;
                hatch.DistanceBetweenLines = dialog.DistanceBetweenLines;
                hatch.LineThickness = dialog.LineThickness;
                hatch.MinimumLineLenght = dialog.MinimumLineLenght;
                hatch.VectorOfDirection = dialog.ReferenceVector;
                // The dialog's angle is in degrees; the hatch takes radians.
                hatch.angleOfHatch = Helper.DegreeToRad(dialog.Angle);
                hatch.LoadFromPolyline(pl);
                hatch.CalculateAndDraw();
            }
            catch (System.Exception ex)
            {
                #region                           //Necessary
                Autodesk.AutoCAD.EditorInput.Editor edCurrent = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
                edCurrent.WriteMessage(ex.Message);
                #endregion
            }
            finally
            {
                // Runs after success, cancel and errors alike, so the BOUNDARY polyline is marked
                // for erasure in every case.
                Helper.polylineForDelId = (evtArgs.DBObject as Polyline).ObjectId;
                Helper.DeletePolyline = true;
            }
        }
    }
}
