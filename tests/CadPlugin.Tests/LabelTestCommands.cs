using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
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
        /// Network 1 of the drawing (made and stored when missing): a shaft (SMP 0,0,100) - DN 300 B
        /// (0.5,0 → 19.5,0, 100 → 99.8) - a shaft (SMP 20,0,99.79, rectangular). Then asks which labels
        /// to draw (P pipes, S shafts, - none) and refreshes the network's labels as CadDrawer does.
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
                nod.SaveNetwork(network);
            }
            string kinds = Doc.Editor.GetString("Labels (P pipes, S shafts, - none)").StringResult;
            var settings = new DrawingSettings { DrawPipeLabel = kinds.Contains("P"), DrawShaftLabel = kinds.Contains("S") };
            new LabelManager().Refresh(Doc, nod.GetDictionaryForNetwork(network.Id), network, settings);
        }

        /// <summary>
        /// The shaft label blocks AW_Schacht and AW_Schacht_Eckig defined in the drawing (as the
        /// blocks folder would give them), attributes BEZEICHNUNG, SOHLHOEHE, ENTWAESSERUNGS-ART.
        /// </summary>
        [CommandMethod("CPKSBLOCKS")]
        public static void Blocks()
        {
            var db = Doc.Database;
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForWrite);
                foreach (var name in new[] { "AW_Schacht", "AW_Schacht_Eckig" })
                {
                    var btr = new BlockTableRecord { Name = name };
                    bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);
                    foreach (var tag in new[] { "BEZEICHNUNG", "SOHLHOEHE", "ENTWAESSERUNGS-ART" })
                    {
                        var def = new AttributeDefinition(Autodesk.AutoCAD.Geometry.Point3d.Origin, "", tag, tag, ObjectId.Null) { Height = 0.5 };
                        btr.AppendEntity(def);
                        tr.AddNewlyCreatedDBObject(def, true);
                    }
                }
                tr.Commit();
            }
        }
    }
}
