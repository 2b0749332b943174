using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.LSection;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for deleting a stored network: what the network selection
    /// window's delete calls through KSoptController.DeleteNetwork, after 123KSOPT's licence check.
    /// </summary>
    public class DeleteTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>The first stored network drawn with its pipe labels (its drawing settings changed).</summary>
        [CommandMethod("CPKSLABELS")]
        public static void Labels()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var settings = mgr.GetSettings(network.Id);
            settings.DrawPipeLabel = true;
            mgr.UpdateSettings(network, settings);
        }

        /// <summary>
        /// KSoptController.DeleteNetwork's work on the first stored network: its rows taken out of
        /// the longitudinal sections, then the network deleted from the drawing.
        /// </summary>
        [CommandMethod("CPKSDELETE")]
        public static void Delete()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            LSManager.RemoveNetwork(Doc, network);
            mgr.DeleteNetwork(network.Id);
            Doc.Editor.WriteMessage("Networks left: " + new DwgDataManager(Doc).NetworksInfo.Count() + "\n");
        }
    }
}
