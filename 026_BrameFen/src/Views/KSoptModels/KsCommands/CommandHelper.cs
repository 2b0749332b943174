using BrameFen.CADModels;
using BrameFen.CADModels.NetworkHighlights;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using BrameFen.Controllers;
using CadPlugin.RenlaTro.Networks;

namespace BrameFen.Views.KSoptModels.KsCommands
{
    /// <summary>
    /// What the pipe and shaft commands work with: the window's commands (Enabler), its model, the
    /// network, its controller and the drawing's data manager.
    /// </summary>
    public class CommandHelper
    {
        public Commands Enabler { get; }
        public KSoptModel Model { get; }
        public NetworkController Controller { get; }
        public SewageNetwork Network { get; }
        public DwgDataManager Manager { get; }
        public HighlightNetwork Highlight { get; }

        public CommandHelper(Commands enabler, KSoptModel model, NetworkController controller,
                             SewageNetwork network, DwgDataManager manager, HighlightNetwork highlight)
        {
            Enabler = enabler;
            Model = model;
            Controller = controller;
            Network = network;
            Manager = manager;
            Highlight = highlight;
        }
    }
}
