using _draviTix.CADHelpers;
using _draviTix.Models.NAS.Models.Core;
using _draviTix.Models.NAS.Models.NonDrawables.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using CadPlugin.Common;

namespace _draviTix.Models.DrawingData.Drawers
{
    /// <summary>
    /// Draws point markers as blocks, one block per accuracy class ("genauigkeitsstufe") of the
    /// point: "NAS_Genauigkeit_<class>" (a circle with a cross), defined in the drawing on first use.
    /// </summary>
    public class PrecisionBlockDrawer
    {
        private readonly TransactionWrapper tw;

        public PrecisionBlockDrawer(TransactionWrapper tw)
        {
            this.tw = tw;
        }

        /// <summary> The point location's block at its position, on its type's layer. </summary>
        public void DrawBlock(NAS_AX_Punktort item, CreatedEntitiesCollection created)
        {
            item.Definition.VerifyLayerExists(tw.Doc);
            DrawBlock(item.Position.Value.ToCADPoint(), item.Genauigkeitsstufe, item.Definition.LayerName, item, created);
        }

        public void DrawBlock(Point3d position, string accuracy, string layer, NASItem item, CreatedEntitiesCollection created)
        {
            var blockId = GetBlock("NAS_Genauigkeit_" + (accuracy ?? "0"));
            var reference = new BlockReference(position, blockId) { Layer = layer };
            tw.AppendNewToModelSpace(reference);
            reference.SaveNASId(tw, item);
            created.Add(reference);
        }

        ObjectId GetBlock(string name)
        {
            if (tw.BlockTable.Has(name))
                return tw.BlockTable[name];
            var block = new BlockTableRecord { Name = name };
            tw.BlockTable.UpgradeOpen();
            var id = tw.BlockTable.Add(block);
            tw.Tr.AddNewlyCreatedDBObject(block, true);
            foreach (Entity e in new Entity[]
            {
                new Circle(Point3d.Origin, Vector3d.ZAxis, 0.25),
                new Line(new Point3d(-0.4, 0, 0), new Point3d(0.4, 0, 0)),
                new Line(new Point3d(0, -0.4, 0), new Point3d(0, 0.4, 0)),
            })
            {
                block.AppendEntity(e);
                tw.Tr.AddNewlyCreatedDBObject(e, true);
            }
            return id;
        }
    }
}
