using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.Layouts;
using CadPlugin;
using CadPlugin.RenlaTro.Views.ConnectionPositionsViews;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for 123KS's other path types, the connections and LHP points picked
    /// while creating, and the DIN layout.
    /// </summary>
    public class PathTypeTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>A 3D polyline through the next answer's points ("x,y,z;x,y,z;…").</summary>
        [CommandMethod("CPKSLINE")]
        public static void Line()
        {
            var points = Doc.Editor.GetString("Points").StringResult.Split(';')
                .Select(p => p.Split(',').Select(double.Parse).ToArray()).Select(c => new Point3d(c[0], c[1], c[2]));
            KsoptTestCommands.AddPolyline(points);
        }

        /// <summary>
        /// 123KS as CPKSNEW, the path-type window answered by the next line (a NetworkShaftPoints
        /// name); a connection's angle window (ConnectionPositionView, WPF) closed without OK, as
        /// the program's ConnectionPositionControllerNull answers it.
        /// </summary>
        [CommandMethod("CPKSNEWTYPE")]
        public static void NewOfType()
        {
            ScriptedPath.Ask = true;
            DI.Kernel.Rebind<ConnectionPositionController>().To<ConnectionPositionControllerNull>();
            try { KsoptTestCommands.New(); }
            finally
            {
                ScriptedPath.Ask = false;
                DI.Kernel.Rebind<ConnectionPositionController>().ToSelf().InSingletonScope();
            }
        }

        /// <summary>
        /// The first stored network shown in the DIN layout as the editor applies a layout change
        /// (DwgDataManager.UpdateSettings with its settings' LayoutDraw set).
        /// </summary>
        [CommandMethod("CPKSDIN")]
        public static void Din()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            var settings = mgr.GetSettings(network.Id);
            settings.LayoutDraw = LayoutModes.DIN;
            mgr.UpdateSettings(network, settings);
        }

        /// <summary>The first stored network redrawn in its stored settings (DwgDataManager.SetNetworkVisible).</summary>
        [CommandMethod("CPKSSHOW")]
        public static void Show()
        {
            var (mgr, network) = KsoptTestCommands.FirstNetwork();
            mgr.SetNetworkVisible(network);
        }
    }
}
