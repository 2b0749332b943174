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
    /// The test plug-in's part for the sewage network editor's labels: what CadDrawer
    /// does after drawing a network, on a network of its own.
    /// </summary>
    public class LabelTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// Network 1 of the drawing (made and stored when missing): a shaft (SMP 0,0,100) - DN 300 B
        /// (0.5,0 → 19.5,0, 100 → 99.8) - a shaft (SMP 20,0,99.79, rectangular), and a DN 150 PVC
        /// connection pipe (10,8,101 → 10,0.15,100.5, from a house connection shaft) onto the pipe at
        /// 9.5 m, 90°. Then asks which labels to draw (P pipes, S shafts, C connection pipes, T their
        /// stations, A their AP blocks, B their start shafts' blocks, K the KH-Neu blocks, - none) and
        /// refreshes the network's labels as CadDrawer does.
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
                network.TrySetStartShaft(new Shaft { CenterSMP = new Point3d(0, 0, 100), CenterDMP = new Point3d(0, 0, 103) });
                var pipe = new Pipe() { Material = "B", Diameter = 0.3 };
                pipe.AddPipeSegment(new PipeSegment { Start = new Point3d(0.5, 0, 100), End = new Point3d(19.5, 0, 99.8) });
                network.InsertAfterEndShaft(pipe, new Shaft { CenterSMP = new Point3d(20, 0, 99.79), CenterDMP = new Point3d(20, 0, 102.8),
                    Shape = Isybau2015.Isybau2015.ReferenceTableEnums.G305_Aufbauform.Eckig });
                var connection = new Pipe() { Material = "PVC", Diameter = 0.15 };
                connection.AddPipeSegment(new PipeSegment { Start = new Point3d(10, 8, 101), End = new Point3d(10, 0.15, 100.5) });
                network.AddConnectionPipe(connection, pipe, new CadPlugin.RenlaTro.Networks.NetworkItems.ConnectionPosition(9.5, 90),
                    new ConnectionStartShaft { CenterSMP = new Point3d(10, 8, 101), CenterDMP = new Point3d(10, 8, 102) });
                nod.SaveNetwork(network);
            }
            string kinds = Doc.Editor.GetString("Labels (P, S, C, T, A, B or -)").StringResult;
            var settings = new DrawingSettings
            {
                DrawPipeLabel = kinds.Contains("P"),
                DrawShaftLabel = kinds.Contains("S"),
                DrawConnectionPipeLabel = kinds.Contains("C"),
                DrawConnectionStationLabel = kinds.Contains("T"),
                DrawConnectionAPLabel = kinds.Contains("A"),
                DrawConnStartShaftBlocks = kinds.Contains("B"),
                DrawKSNeuBlocks = kinds.Contains("K"),
            };
            new LabelManager().Refresh(Doc, nod.GetDictionaryForNetwork(network.Id), network, settings);
        }
    }
}
