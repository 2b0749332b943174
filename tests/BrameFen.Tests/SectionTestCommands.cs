using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using BrameFen.CADModels;
using BrameFen.CADModels.LSection;

namespace BrameFen.Tests
{
    /// <summary>
    /// The test plug-in's part for the sewage network editor's longitudinal sections (issue 18, job 5):
    /// what the editor's section command calls after the licence check.
    /// </summary>
    public class SectionTestCommands
    {
        static Document Doc => Application.DocumentManager.MdiActiveDocument;

        /// <summary>
        /// A new longitudinal section for the first stored network, in a new module state, drawn; the
        /// connection block it draws defined in the drawing (else it comes from the blocks folder).
        /// </summary>
        [CommandMethod("CPLSNEW")]
        public static void New()
        {
            using (var tr = Doc.Database.TransactionManager.StartTransaction())
            {
                var bt = (BlockTable)tr.GetObject(Doc.Database.BlockTableId, OpenMode.ForWrite);
                var block = new BlockTableRecord { Name = "Anschlusspunkt_LS" };
                bt.Add(block);
                tr.AddNewlyCreatedDBObject(block, true);
                tr.Commit();
            }
            C123Yard.Yard.Drawing = new C123Yard.YardDrawing();
            var mgr = new DwgDataManager(Doc);
            var id = mgr.NetworksInfo.First().Id;
            mgr.LoadNetwork(id);
            Doc.Editor.WriteMessage("LS " + LSManager.AddNewLS(Doc, mgr.GetNetwork(id)) + "\n");
        }
    }
}
