/*
 * Moves the attribute text of block references outward from a shared center so each label sits
 * beside its block. ArrangeAttributes takes, for every reference, the padded attribute rectangle
 * from GetAttributesRectangle and works out a target point at distance diameter from the center in
 * the block's direction. It then shifts the attributes so the rectangle lands there. All work runs
 * inside the caller's transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace SewageCommands.Attributes
{
    public class AttributesManager
    {
        #region METHODS

        public static void ArrangeAttributes(Transaction tr, IEnumerable<BlockReference> brs, Point3d center, double diameter)
        {
            // Z is dropped from the center and from each position so the direction is taken in the
            // XY plane only.
            center = new Point3d(center.X, center.Y, 0);
            Vector3d centerVector = center.GetAsVector();
            foreach (BlockReference br in brs)
            {
                Point3d position = new Point3d(br.Position.X, br.Position.Y, 0);
                Vector3d direction = center.GetVectorTo(position).GetNormal();
                Vector3d offset = direction.MultiplyBy(diameter);

                Rectangle3d rectangle = GetAttributesRectangle(tr, br, 0.5, true);
                Point3d upperLeft = rectangle.UpperLeft;
                double height = rectangle.UpperLeft.Y - rectangle.LowerLeft.Y;
                double width = rectangle.UpperRight.X - rectangle.UpperLeft.X;

                // The corner placed on the target point is chosen by quadrant so the box grows
                // away from the center. For direction (0.6, 0.8) the lower-left corner lands on
                // it, and for (-0.6, -0.8) the upper-right corner does. Zero components fall
                // through to the last branch, which pins the upper-left corner.
                Vector3d cornerOffset;
                if (offset.X > 0 && offset.Y > 0)
                {
                    cornerOffset = new Vector3d(0, height, 0);
                }
                else if (offset.X < 0 && offset.Y > 0)
                {
                    cornerOffset = new Vector3d(-width, height, 0);
                }
                else if (offset.X < 0 && offset.Y < 0)
                {
                    cornerOffset = new Vector3d(-width, 0, 0);
                }
                else
                {
                    cornerOffset = new Vector3d(0, 0, 0);
                }

                offset += cornerOffset;
                Vector3d target = centerVector + offset;
                // Moving by target minus the current upper-left corner puts that corner exactly on
                // the target.
                Vector3d displacement = target - upperLeft.GetAsVector();
                BlockReference_Extensions.MoveAttributes(br, tr, displacement);
            }
        }

        public static Rectangle3d GetAttributesRectangle(Transaction tr, BlockReference br, double padding = 0.5, bool useBlockRotation = true)
        {
            // Only one reference is passed, so the first tuple holds its rectangle.
            List<Tuple<BlockReference, Rectangle3d>> boxes = _TALNORIOAttributes.BlockAttributesFacade.GetBoundingBoxVertices(tr, new List<BlockReference>() { br }, padding);
            return boxes[0].Item2;
        }

        #endregion METHODS
    }
}
