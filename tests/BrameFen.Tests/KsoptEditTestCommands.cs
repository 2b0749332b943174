using System;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NetworkHighlights;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using BrameFen.Controllers;
using BrameFen.Views.KSoptModels.KsCommands;
using CadPlugin.RenlaTro.Calculations;

namespace BrameFen.Tests
{
    /// <summary>
    /// 123KSOPT's editor window on the first stored network (as CPKSEDIT builds it): the window's
    /// connection, up/downstream and edit-data commands on a pipe row and a shaft row.
    /// </summary>
    public class KsoptEditTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// For the main path's pipe row 1 and shaft row 2: writes which of the window's actions it
        /// enables ("Pipe: …", "Shaft: …"), then runs the connection, up/downstream and edit
        /// actions as the window's buttons would, and stores the network.
        /// </summary>
        [CommandMethod("CPKSEDITOTHER")]
        public static void EditOther()
        {
            var (mgr, network, model, commands) = KsoptTestCommands.OpenEditor();
            model.CurrentSelection = CurrentPathSelection.Main;

            model.MainElements.SelectedElement = model.MainElements.Elements[1];
            model.SelectedElement = MainSelection.Pipe;
            Doc.Editor.WriteMessage("Pipe: " + string.Join(" ", Enum.GetValues(typeof(PipeCommand)).Cast<PipeCommand>().Where(c => commands.PipeCommands.CanExecute(c))) + "\n");
            foreach (var c in new[] { PipeCommand.AddConnection, PipeCommand.DeleteConnection, PipeCommand.DeleteDownstream, PipeCommand.DeleteUpstream, PipeCommand.Edit })
                commands.PipeCommands.Execute(c);

            model.MainElements.SelectedElement = model.MainElements.Elements[2];
            model.SelectedElement = MainSelection.Shaft;
            Doc.Editor.WriteMessage("Shaft: " + string.Join(" ", Enum.GetValues(typeof(ShaftCommand)).Cast<ShaftCommand>().Where(c => commands.ShaftCommands.CanExecute(c))) + "\n");
            foreach (var c in new[] { ShaftCommand.AddConnection, ShaftCommand.DeleteConnection, ShaftCommand.Edit })
                commands.ShaftCommands.Execute(c);
            mgr.SaveNetwork(network);
        }

        /// <summary>
        /// The editor window's LHP buttons on the main path's pipe row given first: the keywords
        /// that follow (AddLHP, MoveLHP, DeleteLHP, until an empty line) each run as its button
        /// would, only when enabled, after writing which LHP actions the row enables ("LHP: …");
        /// their jigs' points are the script's next lines. The network is stored.
        /// </summary>
        [CommandMethod("CPKSEDITLHP")]
        public static void EditLhp()
        {
            var (mgr, network, model, commands) = KsoptTestCommands.OpenEditor();
            model.CurrentSelection = CurrentPathSelection.Main;
            model.MainElements.SelectedElement = model.MainElements.Elements[(int)Doc.Editor.GetInteger("Row").Value];
            model.SelectedElement = MainSelection.Pipe;
            var lhp = new[] { PipeCommand.AddLHP, PipeCommand.MoveLHP, PipeCommand.DeleteLHP };
            while (true)
            {
                Doc.Editor.WriteMessage("LHP: " + string.Join(" ", lhp.Where(c => commands.PipeCommands.CanExecute(c))) + "\n");
                var pr = Doc.Editor.GetKeywords(new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions("Action [AddLHP/MoveLHP/DeleteLHP]")
                { Keywords = { "AddLHP", "MoveLHP", "DeleteLHP" }, AllowNone = true });
                if (pr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    break;
                var action = (PipeCommand)Enum.Parse(typeof(PipeCommand), pr.StringResult);
                if (commands.PipeCommands.CanExecute(action))
                    commands.PipeCommands.Execute(action);
            }
            mgr.SaveNetwork(network);
        }

        /// <summary>
        /// A data edit in the editor window's grids on the first stored network (model built as
        /// CPKSEDIT does), then what the window's code-behind calls after it: the keyword picks
        /// the edit on the main path's row given next. "Name": the row's Name cell, then
        /// RefreshCurrent (textBoxLostFocus); "In"/"Out": the shaft's inflow/outflow height (RAP
        /// in/out) set to the number given next, then RefreshCurrent; "OutAlways": "Out" with the
        /// window's "RAP ab immer" switch on (flipped back after); "RapIn"/"RapOut": the RAP
        /// buttons (ApplySmpToRapIn/Out); "Connection": the pipe row (row 1) of the row's first
        /// connection path renamed, then RefreshConnections (connectionNameLostFocus). The model's
        /// redraw requests are written ("Redraw …"), the connection paths after a rename
        /// ("Paths: …"); the network is stored.
        /// </summary>
        [CommandMethod("CPKSEDITDATA")]
        public static void EditData()
        {
            var (mgr, network, model, commands) = KsoptTestCommands.OpenEditor();
            model.RedrawElement += el => Doc.Editor.WriteMessage("Redraw " + el?.Name + "\n");
            model.RedrawAll += () => Doc.Editor.WriteMessage("Redraw all\n");

            var action = Doc.Editor.GetKeywords(new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions("Edit [Name/In/Out/OutAlways/RapIn/RapOut/Connection]")
            { Keywords = { "Name", "In", "Out", "OutAlways", "RapIn", "RapOut", "Connection" } }).StringResult;
            var row = (int)Doc.Editor.GetInteger("Row").Value;
            model.CurrentSelection = CurrentPathSelection.Main;
            model.MainElements.SelectedElement = model.MainElements.Elements[row];
            model.SelectedElement = row % 2 == 0 ? MainSelection.Shaft : MainSelection.Pipe;
            switch (action)
            {
                case "Name":
                    model.MainElements.SelectedElement.Name = Doc.Editor.GetString("Name").StringResult;
                    model.RefreshCurrent();
                    break;
                case "In":
                    ((CadPlugin.RenlaTro.SewageElements.Shaft)model.MainElements.SelectedElement.Element).PipeInHeight = Doc.Editor.GetDouble("Height").Value;
                    model.RefreshCurrent();
                    break;
                case "Out":
                case "OutAlways":
                    var always = action == "OutAlways";
                    ViewSettings.Instance.RapOutApply ^= always;
                    ((CadPlugin.RenlaTro.SewageElements.Shaft)model.MainElements.SelectedElement.Element).PipeOutHeight = Doc.Editor.GetDouble("Height").Value;
                    model.RefreshCurrent();
                    ViewSettings.Instance.RapOutApply ^= always;
                    break;
                case "RapIn":
                    model.ApplySmpToRapIn();
                    break;
                case "RapOut":
                    model.ApplySmpToRapOut();
                    break;
                case "Connection":
                    model.SetConnectionPathsForCurrentElement();
                    model.CurrentSelection = CurrentPathSelection.Connection;
                    var c = model.ConnectionElements.SelectedConnectionPath.Elements.ElementAt(1);
                    model.ConnectionElements.SelectedConnectionElement = c;
                    c.Name = Doc.Editor.GetString("Name").StringResult;
                    model.RefreshConnections();
                    Doc.Editor.WriteMessage("Paths: " + string.Join(", ", model.ConnectionElements.ConnectionPaths.Select(p => p.Name))
                        + "; selected " + model.ConnectionElements.SelectedConnectionPath?.Name + "\n");
                    break;
            }
            mgr.SaveNetwork(network);
        }

        /// <summary>
        /// The network model's delete up- or downstream (SewageNetwork.DeleteUpstream1/DeleteDownstream1,
        /// which the editor window's commands do not reach) on the first stored network from the
        /// main path's row given next, then redrawn and stored as the editor does.
        /// </summary>
        [CommandMethod("CPKSCUT")]
        public static void Cut()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var up = Doc.Editor.GetKeywords(new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions("Delete [Up/Down]") { Keywords = { "Up", "Down" } }).StringResult == "Up";
            var el = network.GetMainPathElements().ElementAt((int)Doc.Editor.GetInteger("Row").Value);
            if (up)
                network.DeleteUpstream1(el);
            else
                network.DeleteDownstream1(el);
            mgr.RedrawAll(network);
            mgr.SaveNetwork(network);
        }

        /// <summary>
        /// The network controller's add or delete of a connection pipe (which the editor window's
        /// commands do not reach) on the first stored network: "Add" joins a pipe from (15,10) to
        /// the middle of pipe 1, "Delete" deletes the first connection pipe; redrawn and stored.
        /// </summary>
        [CommandMethod("CPKSCONN")]
        public static void Connection()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var controller = new NetworkController(mgr, new PathCalculation());
            if (Doc.Editor.GetKeywords(new Autodesk.AutoCAD.EditorInput.PromptKeywordOptions("Connection [Add/Delete]") { Keywords = { "Add", "Delete" } }).StringResult == "Delete")
            {
                controller.DeleteConnection(network.GetAllConnectionPipes().First(), network);
                return;
            }
            var conn = new CadPlugin.RenlaTro.SewageElements.Pipe("Conn 1");
            conn.AddPipeSegment(new CadPlugin.RenlaTro.SewageElements.PipeSegment
            { Start = new MyUtilities.Geometry.Point3d(15, 10, 100), End = new MyUtilities.Geometry.Point3d(15, 0, 99.5) });
            controller.AddConnectionPipe(conn, network.GetMainPathPipes().First().Id, network);
            mgr.RedrawAll(network);
            mgr.SaveNetwork(network);
        }
    }
}
