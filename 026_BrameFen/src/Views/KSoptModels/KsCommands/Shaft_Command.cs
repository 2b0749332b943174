/*
 * Runs shaft edits (delete and move) for the selected element of a sewage network and decides when
 * each may be offered. execute disables other commands, locks the current document and dispatches
 * on the ShaftCommand value, logging any exception. A move drags the shaft with a jig and shifts
 * it horizontally through the controller. Both edits then recalculate the model path and refresh
 * the drawing and the longitudinal section through LSManager. AddConnection, DeleteConnection and
 * Edit do nothing.
 */
using MyLog;
using BrameFen.CADModels.LSection;
using BrameFen.CADModels.Views;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using CadPlugin.RenlaTro.SewageElements;
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.Views.KSoptModels.KsCommands
{
    public class Shaft_Command : CommandsBase<ShaftCommand>
    {
        public Shaft_Command(CommandHelper h) : base(h)
        {

        }

        protected override void execute(ShaftCommand o)
        {
            try
            {
                helper.Enabler.DisableCommands();

                using (helper.Manager.CurrentDocument.LockDocument())
                {
                    execute_Shaft(o);
                }
            }
            catch (Exception ex)
            {
                MyTraceSource.Error("KSOPT exception: " + ex.ToString());
            }

            // Runs after success or after a logged exception, so commands are re-enabled either
            // way.
            helper.Enabler.EnableCommands();
        }

        private void execute_Shaft(ShaftCommand o)
        {
            this.helper.Enabler.DisableCommands();

            switch (o)
            {
                case ShaftCommand.Delete:
                    deleteShaft();
                    break;

                case ShaftCommand.Move:
                    // Drawing window is hidden for the drag; finally shows it again, also when the
                    // selection kind matches neither case and the break leaves the switch.
                    helper.Enabler.HideWindow();

                    try
                    {
                        Shaft s;

                        // The selection kind decides whether the shaft comes from the main path or
                        // from the connection path and which move routine runs.
                        if (helper.Model.CurrentSelection == CurrentPathSelection.Main)
                        {
                            s = (Shaft)helper.Model.MainElements.SelectedElement.Element;
                            
                            moveShaft();
                        }
                        else if (helper.Model.CurrentSelection == CurrentPathSelection.Connection)
                        {
                            s = (Shaft)helper.Model.ConnectionElements.SelectedConnectionElement.Element;

                            moveConnectionShaft();
                        }
                        else
                            break;

                        // The longitudinal section is updated for the same shaft object read
                        // before the move.
                        LSManager.MoveShaft(helper.Manager.CurrentDocument, helper.Network, s);
                    }
                    finally
                    {
                        helper.Enabler.ShowWindow();
                    }
                    break;

                case ShaftCommand.AddConnection:
                    break;

                case ShaftCommand.DeleteConnection:
                    break;

                case ShaftCommand.Edit:
                    break;
            }

            helper.Enabler.EnableCommands();
        }

        private void moveConnectionShaft()
        {
            Shaft mcs = (Shaft)helper.Model.ConnectionElements.SelectedConnectionElement.Element;
            // The second element of the selected connection path is taken as its pipe and looked
            // up again in the network by Id.
            Pipe op = helper.Network.GetPipeAny(((Pipe)helper.Model.ConnectionElements.SelectedConnectionPath.Elements.ElementAt(1).Element).Id);

            // Jig is anchored at the shaft centre with its diameter, with rubber-band reference
            // points at that centre and at the pipe's end.
            using (MoveShaftJig js = new MoveShaftJig(helper.Manager.CurrentDocument,
                CADGraphicsConverter.ToCADPoint(mcs.CenterSMP),
                mcs.Diameter,
                CADGraphicsConverter.ToCADPoint(mcs.CenterSMP),
                CADGraphicsConverter.ToCADPoint(op.End)))
            {
                if (helper.Manager.CurrentDocument.Editor.Drag(js).Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    // The offset runs from the current centre to the dropped point with Z reset to
                    // the shaft's own Z, so the move is horizontal only.
                    helper.Controller.MoveConnectionShaft(helper.Network, mcs, op,
                        mcs.CenterSMP.GetVectorTo(CADGraphicsConverter.FromCADPoint(js.CurrentPosition).GetOnZ(mcs.CenterSMP.Z)));

                    // Recalculation starts from the end element of the connection path.
                    helper.Model.RecalculatePath(helper.Model.ConnectionElements.SelectedConnectionPath.EndElement);

                    helper.Manager.RefreshVisualElements(helper.Network);
                }
            }
        }

        private void moveShaft()
        {
            Shaft ms = (Shaft)helper.Model.MainElements.SelectedElement.Element;
            // Both reference points default to the shaft centre, so when there is no input or
            // output pipe the jig's line on that side has zero length.
            Point3d prev_o = CADGraphicsConverter.ToCADPoint(ms.CenterSMP);
            Point3d prev_i = CADGraphicsConverter.ToCADPoint(ms.CenterSMP);

            Pipe ip = helper.Network.GetInputPipe(ms);
            Pipe op = helper.Network.GetOutputPipe(ms);

            // Neighbouring vertices: the start of the input pipe's last segment and the end of the
            // output pipe's first segment.
            if (ip != null)
            {
                prev_o = CADGraphicsConverter.ToCADPoint(ip.Segments.Last().Start);
            }

            if (op != null)
            {
                prev_i = CADGraphicsConverter.ToCADPoint(op.Segments.First().End);
            }

            using (MoveShaftJig js = new MoveShaftJig(helper.Manager.CurrentDocument,
                CADGraphicsConverter.ToCADPoint(ms.CenterSMP),
                ms.Diameter,
                prev_i,
                prev_o))
            {
                if (helper.Manager.CurrentDocument.Editor.Drag(js).Status == Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                {
                    var new_pos = CADGraphicsConverter.FromCADPoint(js.CurrentPosition);
                    // Keeps the shaft's height. E.g. centre (10, 5, 3) and a drop at (12, 5, 0)
                    // give new_pos (12, 5, 3) and a move vector (2, 0, 0).
                    new_pos = new_pos.GetOnZ(ms.CenterSMP.Z);

                    helper.Controller.MoveMainShaft(helper.Network, ms, ms.CenterSMP.GetVectorTo(
                        new_pos));

                    helper.Model.RecalculatePath(ms);
                    
                    helper.Manager.RefreshVisualElements(helper.Network);
                }
            }
        }

        private void deleteShaft()
        {
            Shaft ds = (Shaft)helper.Model.MainElements.SelectedElement.Element;

            Pipe ip = helper.Network.GetInputPipe(ds);
            Pipe op = helper.Network.GetOutputPipe(ds);
            bool fusion = ip != null && op != null;

            // The centre is captured before deletion because it is needed to remove the matching
            // terrain point once the shaft is gone.
            Point3d pt_o = CADGraphicsConverter.ToCADPoint(ds.CenterSMP);
            
            helper.Controller.DeleteShaft(helper.Network, ds);
            // Main elements are refreshed both before and after recalculating the whole path (null
            // start), then everything is redrawn.
            helper.Model.RefreshMainElements();
            helper.Model.RecalculatePath(null);
            helper.Model.RefreshMainElements();
            helper.Manager.RedrawAll(helper.Network);

            LSManager.RemoveTerrainPoint(helper.Manager.CurrentDocument, helper.Network, pt_o);
            LSManager.RefreshLS(helper.Manager.CurrentDocument, helper.Network);
        }

        protected override bool canExecute(ShaftCommand o)
        {
            if (helper.Model.IsDrawing)
                return false;

            var can = true;

            // With no shaft selected, or no selected element, only DeleteConnection can be
            // enabled, and only while a connection path is selected.
            if (helper.Model.SelectedElement != MainSelection.Shaft ||
                helper.Model.MainElements.SelectedElement == null)
            {
                can = false;

                if (o == ShaftCommand.DeleteConnection)
                    can = helper.Model.CurrentSelection == CurrentPathSelection.Connection;
            }
            else
            {
                switch (o)
                {
                    // Delete only works on a shaft of the main path; Move and Edit keep the
                    // default of true.
                    case ShaftCommand.Delete:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Main
                            && helper.Model.SelectedElement == MainSelection.Shaft;
                        break;

                    case ShaftCommand.Move:
                        break;

                    case ShaftCommand.AddConnection:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Main;
                        can = false;
                        break;

                    case ShaftCommand.DeleteConnection:
                        can = helper.Model.CurrentSelection == CurrentPathSelection.Connection;
                        can = false;
                        break;

                    case ShaftCommand.Edit:
                        break;
                }
            }

            return can;
        }
    }
}
