/*
 * Keeps a closed polyline outlining the block's attribute area. createEntity makes an empty closed
 * polyline on the box layer, and Refresh moves it to the box layer again and rewrites it to the
 * four points of block.AttributeBoundary at the Z of the block reference.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BlocksAttributes.C123Blocks
{
    public class C123BoundingBox : C123BlockElementBase<Polyline>
    {
        private Polyline BoundingBox => Entity;
        protected override string Description => "BoundingBox";
        protected override string NOD123BlockElementName => C123Block.WELBEBEXBlock_Box;

        public C123BoundingBox(C123Block block, DBDictionary currentBlock)
            : base(block, currentBlock)
        {
        }

        protected override Polyline createEntity()
        {
            Polyline polyline = new Polyline();
            polyline.LayerId = block.TransactionData.GetLayerObjectId(block.BoxLayerName);
            // 256 is the ByLayer color index, so the box takes the color of its layer.
            polyline.ColorIndex = 256;
            polyline.Closed = true;
            return polyline;
        }
        public override void Refresh()
        {
            // Nothing is drawn when no box element is stored.
            if (!DoesExist) return; // The box is not used!

            BoundingBox.UpgradeOpen();
            BoundingBox.LayerId = block.TransactionData.GetLayerObjectId(block.BoxLayerName);
            // Each insert at index 0 pushes the earlier vertices back, so the four new points end
            // up first in order 3, 2, 1, 0, and the loop below trims the old vertices from the
            // end; an old four-vertex box grows to eight and is cut back to four.
            BoundingBox.AddVertexAt(0, block.AttributeBoundary[0], 0, 0, 0);
            BoundingBox.AddVertexAt(0, block.AttributeBoundary[1], 0, 0, 0);
            BoundingBox.AddVertexAt(0, block.AttributeBoundary[2], 0, 0, 0);
            BoundingBox.AddVertexAt(0, block.AttributeBoundary[3], 0, 0, 0);
            while (BoundingBox.NumberOfVertices > 4)
                BoundingBox.RemoveVertexAt(BoundingBox.NumberOfVertices - 1);
            BoundingBox.Elevation = BlockReference.Position.Z;
            BoundingBox.DowngradeOpen();
        }

    }
}
