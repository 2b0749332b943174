using System;
using BrameFen.CADModels.NamedObjectsDictionary;
using BrameFen.CADModels.NetworkHighlights;
using BrameFen.Controllers;
using BrameFen.Views.KSoptModels.KsCommands;
using CadPlugin.RenlaTro.Networks;

namespace BrameFen.CADModels.Views.MainWindow.KSoptModels
{
    /// <summary>
    /// The editor window's commands (written from KSoptController and the command classes): the
    /// pipe and shaft actions, switching to another network, and the window requests the
    /// controller answers (hide while picking in the drawing, show, close).
    /// </summary>
    public class Commands
    {
        readonly CommandHelper helper;

        public event Action HideWindowRequest;
        public event Action ShowWindowRequest;
        public event Action<NetworkData> ShowAnotherNetworkRequest;
        public event Action CloseWindow;

        public Pipe_Command PipeCommands { get; }
        public Shaft_Command ShaftCommands { get; }

        public Commands(KSoptModel model,
                        NetworkController controller,
                        DrawingSettings settings,
                        SewageNetwork network,
                        DwgDataManager mgr,
                        HighlightNetwork highlightNetwork)
        {
            helper = new CommandHelper(this, model, controller, network, mgr, highlightNetwork);
            PipeCommands = new Pipe_Command(helper);
            ShaftCommands = new Shaft_Command(helper);
        }

        public void DisableCommands() => helper.Model.IsDrawing = true;
        public void EnableCommands() => helper.Model.IsDrawing = false;
        public void HideWindow() => HideWindowRequest?.Invoke();
        public void ShowWindow() => ShowWindowRequest?.Invoke();
        public void Close() => CloseWindow?.Invoke();
        public void ShowAnotherNetwork(NetworkData network) => ShowAnotherNetworkRequest?.Invoke(network);
    }
}
