using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BlocksAttributes.C123Blocks
{
    public class C123BoundingBoxHatch : C123BlockElementBase<Hatch>
    {
        private Hatch hatch => Entity;

        public C123BoundingBoxHatch(C123Block block, DBDictionary currentBlock)
            : base(block, currentBlock)
        {
            if (!colorSet)
            {
#if DARK
                hatchColor = Autodesk.AutoCAD.Colors.Color.FromRgb(33, 40, 48);
#else
                hatchColor = Autodesk.AutoCAD.Colors.Color.FromRgb(254, 254, 254);
#endif
                colorSet = true;
                block.TransactionData.GetLayerObjectId(block.HatchLayerName, hatchColor);
            }
        }

        protected override string Description => "BoundingBox Hatch";

        protected override string NOD123BlockElementName => C123Block.WELBEBEXBlock_Hatch;

        public override void Refresh()
        {
            if (!DoesExist) return; // The hatch is not used!

            Polyline boundingBox = block.BoundingBox;
            hatch.UpgradeOpen();
            while (hatch.NumberOfLoops > 0) hatch.RemoveLoopAt(0);
            hatch.Associative = false;
            hatch.SetHatchPattern(HatchPatternType.PreDefined, "SOLID");
            Point2dCollection point2DCollection = new Point2dCollection(block.AttributeBoundary);
            DoubleCollection doubleCollection = new DoubleCollection(new double[4]);
            hatch.AppendLoop(HatchLoopTypes.Polyline, point2DCollection, doubleCollection);
            hatch.LayerId = block.TransactionData.GetLayerObjectId(block.HatchLayerName, hatchColor);
            hatch.EvaluateHatch(true);
            hatch.Elevation = BlockReference.Position.Z;
        }
        protected override Hatch createEntity()
        {
            Hatch h = new Hatch();
            h.ColorIndex = 256;
            h.LayerId = block.TransactionData.GetLayerObjectId(block.HatchLayerName, hatchColor);
            return h;
        }
        static private bool colorSet = false;
        static private Autodesk.AutoCAD.Colors.Color hatchColor;
        public static bool UseHatch = true;
        public override void Create()
        {
            if (!UseHatch) return;
            base.Create();
        }
    }
}
