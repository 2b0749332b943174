using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.Views.MainWindow.KSoptModels;
using CadPlugin.Commands;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for the sewage network editor's controller:
    /// KSoptController as 004's commands start it after the licence check (123KS, 123KSOPT), and its
    /// section refresh. Under Mono each session ends at its first WPF window, which does not run.
    /// </summary>
    public class ControllerTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>123KS: a new network in the editor.</summary>
        [CommandMethod("CPKSCNEW")]
        public static void New() => KsoptCommands.StartKSoptNew(Doc);

        /// <summary>123KSOPT: a stored network chosen and edited.</summary>
        [CommandMethod("CPKSCEDIT")]
        public static void Edit() => KsoptCommands.StartKSoptEdit(Doc);

        /// <summary>
        /// The second main-path shaft of the first stored network raised 0.5 and the network stored,
        /// its longitudinal sections not told.
        /// </summary>
        [CommandMethod("CPKSCRAISE")]
        public static void Raise()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var shaft = network.GetMainPathShafts().ElementAt(1);
            shaft.MoveShaft(shaft.CenterSMP.Add(new MyUtilities.Geometry.Vector3d(0, 0, 0.5)));
            mgr.SaveNetwork(network);
        }

        /// <summary>Every stored network's longitudinal sections redrawn.</summary>
        [CommandMethod("CPKSCREFRESH")]
        public static void Refresh() => new KSoptController().RefreshAllLS(Doc);
    }
}
