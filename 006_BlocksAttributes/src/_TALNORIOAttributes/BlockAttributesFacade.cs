/*
 * A static entry point over the block-label code. It turns label option flags into an element
 * selection and passes it to BlockCommands to create labels, and it forwards label removal the
 * same way. It can also find the block reference linked to a drawing object. Finally, it turns
 * each block's padded bounding box into a flat rectangle. The lookup opens its own read
 * transaction, while the bounding-box method uses a transaction the caller owns.
 */
using BlocksAttributes;
using BlocksAttributes.BlockElementsForm;
using System.Collections.Generic;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Linq;
using BlocksAttributes.C123Blocks;

namespace _TALNORIOAttributes
{
    public static class BlockAttributesFacade
    {
        public static void CreateLabel(
            Document doc,
            Database db,
            ICollection<ObjectId> blockReferencesIds,
            _123AttributesProperties properties)
        {
            // Each flag bit maps to one element. For example, BOX|LEADER_LINE gives Box and Leader
            // true and Hatch false. Padding is fixed at 0.5 here, whatever the caller wants.
            var selection = new SelectedBlockElements
            {
                Box = properties.HasFlag(_123AttributesProperties.BOX),
                Hatch = properties.HasFlag(_123AttributesProperties.BACKGROUND),
                Leader = properties.HasFlag(_123AttributesProperties.LEADER_LINE),
                Padding = 0.5,
                SetPosition = false
            };

            BlockCommands.BlockCreate(doc, db, doc.Editor, blockReferencesIds, selection);
        }


        public static void DeleteLabel(Document doc, Database db, IEnumerable<ObjectId> blockReferencesIds)
        {
            BlockCommands.BlockRemove(doc, db, doc.Editor, blockReferencesIds);
        }

        public static ObjectId? GetBlockReferenceForObject(Document doc, Database db, ObjectId id)
        {
            // The transaction is disposed without Commit because it only reads. Only the ObjectId
            // is returned, since objects opened in the transaction belong to it.
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var dbObject = tr.GetObject(id, OpenMode.ForRead);
                var trData = new TransactionData(tr, doc, db);

                var blockRef = C123Block.GetBlockReferenceForObject(trData, dbObject, false);
                if(blockRef != null) return blockRef.ObjectId;
            }

            // Reached when no block reference is found for the object.
            return null;
        }

        public static List<Tuple<BlockReference, Rectangle3d>> GetBoundingBoxVertices(
            Transaction tr,
            List<BlockReference> blockReferences,
            double padding = 0.5)
        {
            var result = new List<Tuple<BlockReference, Rectangle3d>>();
            // One four-point buffer is reused for every block reference. Each call overwrites it
            // through ref, and Select copies the points out before the next loop.
            var points = new Point2d[4];

            foreach (var br in blockReferences)
            {
                C123Block.CalculateBoundingBoxVertices(tr, br, ref points, padding);

                // Z is forced to 0, so the rectangle lies flat in the XY plane.
                var castedPoints = points.Select(p => new Point3d(p.X, p.Y, 0)).ToList();
                // Buffer points 0 and 1 become the upper-left and upper-right corners, point 3
                // becomes the lower-left and point 2 the lower-right.
                var rectangle = new Rectangle3d(castedPoints[0], castedPoints[1], castedPoints[3], castedPoints[2]);
                result.Add(new Tuple<BlockReference, Rectangle3d>(br, rectangle));
            }

            // The pairs keep the input order, and an empty input list gives an empty result.
            return result;
        }
    }
}
