using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.Labels;
using BrameFen.CADModels.NamedObjectsDictionary;
using CadPlugin.RenlaTro.Networks;
using CadPlugin.RenlaTro.SewageElements;
using MyUtilities.Geometry;

namespace CadPlugin.Tests
{
    /// <summary>
    /// The test plug-in's part for the sewage network editor's labels (issue 18): what CadDrawer
    /// does after drawing a network, on a network of its own.
    /// </summary>
    public class LabelTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// Network 1 of the drawing (made and stored when missing): S1 (SMP 0,0,100) - P1 DN 300 B
        /// (0.5,0 → 19.5,0, 100 → 99.8) - S2 (SMP 20,0,99.79). Then asks 1 (pipe labels on) or
        /// 0 (off) and refreshes the network's labels as CadDrawer does.
        /// </summary>
        [CommandMethod("CPKSLABELS")]
        public static void Labels()
        {
            // The editor's DI modules (the plug-in's start loads them), once in this process.
            try { DI.Get<BrameFen.CADModels.SewageColors.IColors>(); }
            catch (Ninject.ActivationException)
            {
                DI.LoadModule<KSopt.DIModule>();
                DI.LoadModuleCad<BrameFen.DiModuleCad>();
            }
            var nod = new SewageNetworkNod(Doc);
            var network = nod.LoadNetwork(1);
            if (network == null)
            {
                network = new SewageNetwork { Id = 1, Name = "N1" };
                network.TrySetStartShaft(new Shaft { Name = "S1", CenterSMP = new Point3d(0, 0, 100), CenterDMP = new Point3d(0, 0, 103) });
                var pipe = new Pipe("P1") { Material = "B", Diameter = 0.3 };
                pipe.AddPipeSegment(new PipeSegment { Start = new Point3d(0.5, 0, 100), End = new Point3d(19.5, 0, 99.8) });
                network.InsertAfterEndShaft(pipe, new Shaft { Name = "S2", CenterSMP = new Point3d(20, 0, 99.79), CenterDMP = new Point3d(20, 0, 102.8) });
                nod.SaveNetwork(network);
            }
            bool on = Doc.Editor.GetString("Pipe labels (1 on, 0 off)").StringResult == "1";
            new LabelManager().Refresh(Doc, nod.GetDictionaryForNetwork(network.Id), network, new DrawingSettings { DrawPipeLabel = on });
        }
    }
}
