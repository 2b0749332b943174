/*
 * Draws a leader polyline from the block reference's insertion point to its attribute text.
 * Refresh chooses by block.BoundingBoxExists: with a box, a two-vertex line joins the nearest box
 * corner or edge midpoint to the insertion point; without one, a three-vertex line runs from the
 * insertion point to an underline under the first visible attribute with text. The static
 * RefreshWithBox and RefreshWithUnderline work on any polyline, and the instance methods feed them
 * this element's entity and block data. Both write their new vertices at the front of the polyline
 * and trim the old ones from the end.
 */
using System;
using GlobalConfig;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BlocksAttributes.C123Blocks
{
    public class C123LeaderLine : C123BlockElementBase<Polyline>
    {
        private Polyline LeaderLine => Entity;

        protected override string Description => "LeaderLine";

        protected override string NOD123BlockElementName => C123Block.WELBEBEXBlock_Leader;

        public C123LeaderLine(C123Block block, DBDictionary currentBlock)
            : base(block, currentBlock)
        {
        }

        public override void Refresh()
        {
            if (!DoesExist) return;
            // The entity is opened for read by the base getter, so it is upgraded once here for
            // both branches.
            if (!LeaderLine.IsWriteEnabled)
                LeaderLine.UpgradeOpen();
            LeaderLine.LayerId = block.TransactionData.GetLayerObjectId(block.LeaderLayerName);
            if (block.BoundingBoxExists) refreshWithBox(); else refreshWithUnderline();
        }
        protected override Polyline createEntity()
        {
            Polyline polyline = new Polyline();
            polyline.LayerId = block.TransactionData.GetLayerObjectId(block.LeaderLayerName);
            polyline.ColorIndex = 256;
            return polyline;
        }

        public static void RefreshWithBox(Polyline leader, Polyline box, Point3d center3d)
        {
            if (!leader.IsWriteEnabled) leader.UpgradeOpen();
            const int cornerCount = 8; // 4 corners + 4 edge midpoints = 8
                                       // Determine the box corner or edge midpoint closest to the center point
            Point2d edgeCrossCoordinate = new Point2d();
            Point2d center = new Point2d(center3d.X, center3d.Y);
            double currentDistance = 0;
            for (int i = 0; i < cornerCount; i++)
            {
                // i / 2 is integer division giving the vertex index, and i % 2 / 2.0 adds 0.5 for
                // odd i, so i = 5 gives parameter 2.5, halfway along the segment from vertex 2 to
                // vertex 3; the box must be closed with four vertices for parameter 3.5 to exist.
                Point3d cornerPoint = box.GetPointAtParameter(i / 2 + (i % 2 / 2.0)); // 0, 0.5, 1, 1.5, 2, 2.5, 3, 3.5
                Point2d corner = new Point2d(cornerPoint.X, cornerPoint.Y);
                double newDistance = Math.Abs(corner.GetDistanceTo(center));
                if (i == 0)
                {
                    currentDistance = newDistance;
                    edgeCrossCoordinate = corner;
                }
                else
                {
                    // The strict comparison keeps the first of two equally near points.
                    if (currentDistance > newDistance)
                    {
                        currentDistance = newDistance;
                        edgeCrossCoordinate = corner;
                    }
                }
            }

            // A default Point2d, i.e. (0,0), is treated as no result and replaced by a point 0.5
            // up and right of the center; a nearest point that really lies at (0,0) is replaced
            // the same way.
            if (edgeCrossCoordinate == new Point2d())
                edgeCrossCoordinate = new Point2d(center.X + 0.5, center.Y + 0.5); // Magic number for offset when error ocurs
            // After both inserts the edge point is vertex 0 and the center vertex 1, so trimming
            // to two keeps exactly these.
            leader.AddVertexAt(0, center, 0, 0, 0);
            leader.AddVertexAt(0, edgeCrossCoordinate, 0, 0, 0);

            // Remove the rest
            while (leader.NumberOfVertices > 2)
                leader.RemoveVertexAt(leader.NumberOfVertices - 1);
            leader.Elevation = center3d.Z;
        }
        private void refreshWithBox()
        {
            var box = block.BoundingBox;
            RefreshWithBox(LeaderLine, box, BlockReference.Position);
        }
        /// <summary>
        /// Expects the polyline to already hold points at the WELBEBEX_NOD_LeaderCorners indices.
        /// The corners are passed to ExtensionMethods.Exchange when corner1 lies right of corner2,
        /// and both corners are shifted by moveUnderline and the center by moveCenter. The leader
        /// then reaches the underline end nearer the center first: center x=0 with corners x=-10
        /// and -4 gives vertices 0, -4, -10.
        /// </summary>
        public static void RefreshWithUnderline(Polyline leader, Vector2d moveCenter, Vector2d moveUnderline)
        {
            if (!leader.IsWriteEnabled) leader.UpgradeOpen();
            Point2d corner1 = leader.GetPoint2dAt((int)C123Block.WELBEBEX_NOD_LeaderCorners.Corner1);
            Point2d corner2 = leader.GetPoint2dAt((int)C123Block.WELBEBEX_NOD_LeaderCorners.Corner2);
            if (corner1.X > corner2.X) ExtensionMethods.Exchange(ref corner1, ref corner2);
            Point2d center = leader.GetPoint2dAt((int)C123Block.WELBEBEX_NOD_LeaderCorners.Center);
            center = center.Add(moveCenter);
            corner1 = corner1.Add(moveUnderline);
            corner2 = corner2.Add(moveUnderline);
            leader.AddVertexAt(0, center, 0, 0, 0);
            if (corner2.X < center.X)
            {
                leader.AddVertexAt(1, corner2, 0, 0, 0);
                leader.AddVertexAt(2, corner1, 0, 0, 0);
            }
            else
            {
                leader.AddVertexAt(1, corner1, 0, 0, 0);
                leader.AddVertexAt(2, corner2, 0, 0, 0);
            }
            while (leader.NumberOfVertices > 3) leader.RemoveVertexAt(leader.NumberOfVertices - 1);
        }
        private void refreshWithUnderline()
        {
            if (!LeaderLine.IsWriteEnabled) LeaderLine.UpgradeOpen();
            Point2d blockReferencePosition = new Point2d(BlockReference.Position.X, BlockReference.Position.Y);
            // Only the horizontal span of these extents is used, as the text width.
            C123Block.Extents extents = C123Block.FindBlockReferenceAttributesExtents(BlockReference, block.TransactionData.Transaction, 0.5);
            AttributeReference attributeReference = null;
            // The first visible attribute with non-empty text supplies the text height and the
            // underline anchor.
            foreach (ObjectId attrRef in BlockReference.AttributeCollection)
            {
                AttributeReference currentAttributeReference = block.TransactionData.Transaction.GetObject(attrRef, OpenMode.ForRead) as AttributeReference;
                if (currentAttributeReference != null && (currentAttributeReference.Visible && !string.IsNullOrEmpty(currentAttributeReference.TextString)))
                {
                    attributeReference = currentAttributeReference;
                    break;
                }
            }

            // underline = attribute width + 0.3 * text height
            double attributeReferenceWidth = extents.RightX - extents.LeftX;
            // If no attribute is visible with non-empty text, the underline has no height and
            // starts at the insertion point, around which the extents then lie.
            double attributeReferenceHeight = attributeReference?.Height ?? 0;
            // With text width 10 and height 2.5, the underline vector is 10 + 0.75 = 10.75 long
            // and its start is offset by 0.75.
            double underlineLength = attributeReferenceHeight * 0.3;
            Vector2d attributeReferencePosition = attributeReference == null ? blockReferencePosition.GetAsVector() : new Vector2d(attributeReference.Position.X, attributeReference.Position.Y);
            // Calculate position of underline
            Vector2d underlinePosition = new Vector2d(attributeReferenceWidth + underlineLength, 0);
            // Turns the underline by the block's rotation so it follows the rotated text.
            underlinePosition = underlinePosition.RotateBy(BlockReference.Rotation);
            Vector2d rotatedUnderlineVector = new Vector2d(underlinePosition.X, underlinePosition.Y);
            {
                // Turning the underline direction by 225 degrees points it back and below the
                // text, so at zero rotation (1,0) becomes about (-0.707,-0.707); scaled to 0.75 it
                // moves the underline start about 0.53 left and 0.53 down from the attribute
                // position.
                Vector2d blockRefRotationVector = rotatedUnderlineVector.RotateBy(ExtensionMethods.DegToRad(225));
                blockRefRotationVector = blockRefRotationVector.GetNormal();
                blockRefRotationVector = blockRefRotationVector.MultiplyBy(underlineLength);
                attributeReferencePosition += blockRefRotationVector;
            }
            // Calculate position of underline end
            Point2d underlineEnd = new Point2d(underlinePosition.X + attributeReferencePosition.X,
                underlinePosition.Y + attributeReferencePosition.Y);
            Point2d end = new Point2d(attributeReferencePosition.X, attributeReferencePosition.Y);
            // These three vertices are put in front and then handed to RefreshWithUnderline with
            // zero moves, which reads them back at the enum indices, orders the corners relative
            // to the insertion point and trims the polyline to three vertices.
            LeaderLine.AddVertexAt(0, blockReferencePosition, 0, 0, 0);
            LeaderLine.AddVertexAt(1, end, 0, 0, 0);
            LeaderLine.AddVertexAt(2, underlineEnd, 0, 0, 0);
            RefreshWithUnderline(LeaderLine, new Vector2d(), new Vector2d());
            LeaderLine.Elevation = BlockReference.Position.Z;
        }
    }
}
