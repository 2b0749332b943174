/*
 * Runs pipe edits for the selected element of a sewage network and decides when each edit may be
 * offered. execute disables other commands, locks the current AutoCAD document and dispatches on
 * the PipeCommand value. Exceptions are only logged, so commands are re-enabled afterwards. Split
 * and the LHP point commands first get a position from the user through a drag jig. They then
 * change the network through the controller, recalculate the model path and refresh the drawing
 * and the longitudinal section via LSManager. Several enum values are accepted but do nothing.
 */
using MyLog;
using MyUtilities.Geometry;
using BrameFen.CADModels.LSection;
using BrameFen.CADModels.Views;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.Views.KSoptModels.KsCommands
{
    public class Pipe_Command : CommandsBase<PipeCommand>
    {
        public Pipe_Command(CommandHelper h) : base(h)
        {

        }

        protected override void execute(PipeCommand o)
        {
            try
            {
                // Document lock is needed because the edits write to the drawing from outside an
                // AutoCAD command context.
                helper.Enabler.DisableCommands();

                using (helper.Manager.CurrentDocument.LockDocument())
                {
                    execute_Pipe(o);
                }
            }
            catch (Exception ex)
            {
                MyTraceSource.Error("KSOPT exception: " + ex.ToString());
            }

            // Reached after success or after a logged exception, so the UI is not left with
            // commands disabled.
            helper.Enabler.EnableCommands();
        }

        protected override bool canExecute(PipeCommand o)
        {
            // No pipe edit is offered while the model is drawing.
            if (helper.Model.IsDrawing)
                return false;

            var can = true;

            // With no pipe selected, only DeleteConnection can be enabled, and only while a
            // connection path is selected.
            if (helper.Model.SelectedElement != MainSelection.Pipe)
            {
                can = false;

                if (o == PipeCommand.DeleteConnection)
                    can = helper.Model.CurrentSelection == CurrentPathSelection.Connection;
            }
            else
            {
                // Enum values not named below keep the default of true.
                switch (o)
                {
                    case PipeCommand.Split:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Main && helper.Model.SelectedElement == MainSelection.Pipe;
                        break;

                    case PipeCommand.DeleteDownstream:
                    case PipeCommand.DeleteUpstream:
                    case PipeCommand.AddConnection:
                        can = false;
                        break;

                    case PipeCommand.DeleteConnection:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Connection;
                        can = false;
                        break;

                    case PipeCommand.Edit:
                        can = true;
                        break;

                    case PipeCommand.AddLHP:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Main
                            && helper.Model.SelectedElement == MainSelection.Pipe;
                        break;

                    case PipeCommand.MoveLHP:
                    case PipeCommand.DeleteLHP:
                        // Move and delete need an existing LHP point on the selected pipe; the
                        // cast relies on the selected element being a Pipe, which the outer branch
                        // ensures.
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Main
                            && helper.Model.SelectedElement == MainSelection.Pipe
                            && ((Pipe)helper.Model.MainElements.SelectedElement.Element).HasLHPPoints();
                        break;
                }
            }

            return can;
        }

        private void execute_Pipe(PipeCommand o)
        {
            this.helper.Enabler.DisableCommands();

            switch (o)
            {
                case PipeCommand.Split:
                    // The window is hidden so the user can drag in the drawing; finally shows it
                    // again even if the split throws.
                    helper.Enabler.HideWindow();

                    try
                    {
                        splitPipe();
                    }
                    finally
                    {
                        helper.Enabler.ShowWindow();
                    }
                    break;

                case PipeCommand.DeleteDownstream:
                    break;

                case PipeCommand.DeleteUpstream:
                    break;

                case PipeCommand.AddConnection:
                    break;

                case PipeCommand.DeleteConnection:
                    break;

                case PipeCommand.Edit:
                    break;

                case PipeCommand.AddLHP:
                    insertPipeLHP();
                    break;

                case PipeCommand.MoveLHP:
                    movePipeLHP();
                    break;

                case PipeCommand.DeleteLHP:
                    deletePipeLHP();
                    break;
            }

            helper.Enabler.EnableCommands();
        }

        private void splitPipe()
        {
            Pipe p = (Pipe)helper.Model.MainElements.SelectedElement.Element;
            // Jig starts at the pipe start; its PipeDistance2d is the position chosen along the
            // pipe.
            PipeStationJig js = new PipeStationJig(p,
                CADGraphicsConverter.ToCADPoint(p.Start));
            Autodesk.AutoCAD.EditorInput.PromptResult pr = helper.Manager.CurrentDocument.Editor.Drag(js);

            if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                int i = 0;

                // The pipe's position in the main path locates the shafts on either side; they are
                // read before the split because the split changes the path.
                List<SewageElement> path = helper.Network.GetMainPathElements().ToList();

                List<SewageElement> path_copy = path.ToList();

                foreach (SewageElement el in path_copy)
                {
                    if (el == p) break;

                    i++;
                }

                // The casts assume shafts and pipes alternate on the main path. E.g. path [S0, P0,
                // S1] with P0 at i=1 gives start S0 and end S1.
                Shaft start = (Shaft)path_copy[i - 1];
                Shaft end = (Shaft)path_copy[i + 1];

                // The path is recalculated from the upstream shaft and the drawing redrawn before
                // the path is read again.
                helper.Controller.SplitPipe(helper.Network, p, js.PipeDistance2d);
                helper.Model.RecalculatePath(start);
                helper.Model.RefreshMainElements();
                helper.Manager.RedrawAll(helper.Network);

                path = helper.Network.GetMainPathElements().ToList();
                
                // After the split the path reads [S0, Pa, Snew, Pb, S1], so index i+1 (2 in the
                // example) holds the new shaft.
                Shaft s_new = (Shaft)path.ElementAt(i + 1);

                // Adds a terrain point between the original shafts at the new shaft's CenterDMP,
                // then the longitudinal section is rebuilt.
                LSManager.AddTerrainPoint(helper.Manager.CurrentDocument,
                    helper.Network,
                    start,
                    end,
                    CADGraphicsConverter.ToCADPoint(s_new.CenterDMP));

                LSManager.RefreshLS(helper.Manager.CurrentDocument, helper.Network);
            }
        }

        private void insertPipeLHP()
        {
            Pipe p = (Pipe)helper.Model.MainElements.SelectedElement.Element;
            PipeStationJig js = new PipeStationJig(p, CADGraphicsConverter.ToCADPoint(p.Start));

            Autodesk.AutoCAD.EditorInput.PromptResult pr = helper.Manager.CurrentDocument.Editor.Drag(js);

            if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                // Inserts the LHP point at the chosen distance along the pipe; recalculation
                // starts from this pipe.
                p.InsertLHPPoint(js.PipeDistance2d);

                helper.Model.RecalculatePath(p);
                helper.Manager.RefreshVisualElements(helper.Network);
                LSManager.RefreshLS(helper.Manager.CurrentDocument, helper.Network);
            }
        }

        private void movePipeLHP()
        {
            Pipe p = (Pipe)helper.Model.MainElements.SelectedElement.Element;
            // First drag only picks one of the pipe's existing LHP points.
            PipeLHPSelectionJig js = new PipeLHPSelectionJig(p, CADGraphicsConverter.ToCADPoint(p.Start));

            Autodesk.AutoCAD.EditorInput.PromptResult pr = helper.Manager.CurrentDocument.Editor.Drag(js);

            if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.Geometry.Point3d lhp_point = js.SelectedLHPPoint;

                Pipe pp = (Pipe)helper.Model.MainElements.SelectedElement.Element;

                MyUtilities.Geometry.Point3d lhp_select = default(MyUtilities.Geometry.Point3d);
                MyUtilities.Geometry.Point3d lhp_end = default(MyUtilities.Geometry.Point3d);

                // Fills lhp_select and lhp_end through the ref arguments; both serve as the
                // reference points of the move jig.
                pp.GetLHPRelatedPoints(
                    CADGraphicsConverter.FromCADPoint(lhp_point),
                    ref lhp_select,
                    ref lhp_end);

                // 0.05 is passed in the slot where moveShaft passes a shaft diameter. The using
                // block disposes the jig after the drag.
                using (MoveShaftJig mj = new MoveShaftJig(helper.Manager.CurrentDocument, lhp_point, 0.05, 
                    CADGraphicsConverter.ToCADPoint(lhp_end), 
                    CADGraphicsConverter.ToCADPoint(lhp_select)))
                {
                    if (helper.Manager.CurrentDocument.Editor.Drag(mj).Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    {
                        MyUtilities.Geometry.Point3d to = CADGraphicsConverter.FromCADPoint(mj.CurrentPosition);
                        // The controller is given the old point and the new one, so it can find
                        // the LHP point by its previous position.
                        helper.Controller.MovePipeLHP(helper.Network, pp, CADGraphicsConverter.FromCADPoint(lhp_point),
                            to);

                        helper.Model.RecalculatePath(pp);
                        helper.Manager.RefreshVisualElements(helper.Network);
                        LSManager.RefreshLS(helper.Manager.CurrentDocument, helper.Network);
                    }
                }
            }
        }

        private void deletePipeLHP()
        {
            Pipe p = (Pipe)helper.Model.MainElements.SelectedElement.Element;
            PipeLHPSelectionJig js = new PipeLHPSelectionJig(p, CADGraphicsConverter.ToCADPoint(p.Start));

            Autodesk.AutoCAD.EditorInput.PromptResult pr = helper.Manager.CurrentDocument.Editor.Drag(js);

            if (pr.Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
            {
                Autodesk.AutoCAD.Geometry.Point3d lhp_point = js.SelectedLHPPoint;

                Pipe pp = (Pipe)helper.Model.MainElements.SelectedElement.Element;

                // The LHP point is found by the position picked in the jig.
                pp.DeleteLHPPoint(CADGraphicsConverter.FromCADPoint(lhp_point));

                helper.Model.RecalculatePath(pp);
                helper.Manager.RefreshVisualElements(helper.Network);
                LSManager.RefreshLS(helper.Manager.CurrentDocument, helper.Network);

            }
        }


    }
}
