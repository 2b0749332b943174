/*
 * Builds three-vertex arrow polylines. CreateArrow clears a Polyline and lays out tail start, head
 * start and tip along a unit direction around a point, with TailWidth on the first segment and
 * HeadWidth tapering to zero on the second. CreateArrowAndAlign calls CreateArrow at an MText
 * location, then shifts the whole arrow beside the text using the text height and its unrotated
 * length. ArrowParameters holds the lengths, widths and direction, and the enums choose which part
 * of the arrow, or which side and height of the text, the point refers to.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using MyUtilities.Geometry;


namespace CadPlugin.Common
{
    internal static class CADArrowHelper
    {
        /// <paramref name="location">
        /// Where arrow should be positioned.
        /// </paramref>
        /// <param name="alignment">
        /// Where arrow should be facing. Must not be zero vector or null.
        /// </param>
        public static void CreateArrow(Polyline arrow, Point2d location, Vector2d alignment, ArrowParameters pars, ArrowPositionPoint alignmentPosition) {
            while (arrow.NumberOfVertices > 0) arrow.RemoveVertexAt(0);

            // normalize alignment vector
            Vector2d alignmentVector = alignment.GetUnitVector();

            double totalArrowLength = pars.TailLength + pars.HeadLength;
            Vector2d offset = new Vector2d();

            // Left puts the arrow's end at location, Right its start and Middle its midpoint. With
            // tail 3, head 1, direction (1,0) and location (10,0), Right gives
            // (10,0),(13,0),(14,0), Left gives (6,0),(9,0),(10,0) and Middle gives
            // (8,0),(11,0),(12,0).
            switch (alignmentPosition) {
                case ArrowPositionPoint.Left:
                    offset = offset.Add(alignmentVector.Multiply(totalArrowLength).Negate());
                    break;
                case ArrowPositionPoint.Right:
                    break;
                case ArrowPositionPoint.Middle:
                    offset = offset.Add(alignmentVector.Multiply(totalArrowLength / 2).Negate());
                    break;
            }

            // Points are first built from the origin: the start, the tail end at TailLength, and
            // the tip at TailLength + HeadLength along the unit direction.
            List<Point2d> hPnts = new List<Point2d>
            {
                new Point2d(), // first hPnt is at 0, 0 always
            };
            hPnts.Add(hPnts[0].Add(alignmentVector.Multiply(pars.TailLength)));
            hPnts.Add(hPnts[1].Add(alignmentVector.Multiply(pars.HeadLength)));

            // With Against, the tip sits where the tail would start, and the head start is placed
            // one head length from the tip so the widths below keep their vertex order.
            if (pars.Direction == ArrowDirection.Against) {
                hPnts.Reverse();
                // With tail 3, head 1 and direction (1,0), the reversed list is (4,0),(3,0),(0,0),
                // and this line replaces the middle point with (1,0), giving (4,0),(1,0),(0,0)
                // before the offset.
                hPnts[1] = hPnts[2].Add(alignmentVector.Multiply(pars.HeadLength));
            }

            // offset arrow around specified point
            offset = offset.Add(location.GetAsVector()); // offset arrow
            hPnts[0] = hPnts[0].Add(offset);
            hPnts[1] = hPnts[1].Add(offset);
            hPnts[2] = hPnts[2].Add(offset);
            
            // Vertex 0 keeps TailWidth across the tail segment, vertex 1 tapers from HeadWidth to
            // 0 across the head, and the last vertex ends the polyline.
            arrow.AddVertexAt(0, CADGraphicsConverter.ToCADPoint(hPnts[0]), 0.0, pars.TailWidth, pars.TailWidth);
            arrow.AddVertexAt(1, CADGraphicsConverter.ToCADPoint(hPnts[1]), 0.0, pars.HeadWidth, 0.0);
            arrow.AddVertexAt(2, CADGraphicsConverter.ToCADPoint(hPnts[2]), 0.0, 0.0, 0.0);
        }
        public static void CreateArrowAndAlign(Polyline arrow, MText text, Vector2d alignment, ArrowParameters pars, ArrowPositionText alignmentPosition) {
            while (arrow.NumberOfVertices > 0) arrow.RemoveVertexAt(0);
            // The perpendicular comes from alignment × Z. For alignment (1,0) it is (0,-1), so the
            // Middle and Bottom cases below shift the arrow down by half or all of the text
            // height.
            Vector2d andUpVector = alignment.GetAs3d().CrossProduct(new Vector3d(0, 0, 1)).GetAs2d();
            Vector2d upVector = andUpVector.GetUnitVector();
            Vector2d alignmentVector = alignment.GetUnitVector();

            double totalArrowLength = pars.TailLength + pars.HeadLength;
            double textHeight = text.TextHeight;
            double textLength = 0;

            // Rotation is zeroed while measuring because GeometricExtents is an axis-aligned box,
            // so the X span then equals the text's length; the original rotation is restored
            // afterwards.
            double temp = text.Rotation;
            text.Rotation = 0;
            textLength = text.GeometricExtents.MaxPoint.X - text.GeometricExtents.MinPoint.X;
            text.Rotation = temp;

            // The arrow is first built starting at the text location, and the offset computed
            // below then moves all three vertices together.
            CreateArrow(arrow,
                        CADGraphicsConverter.FromCADPoint(text.Location).GetAs2d(),
                        alignment, pars, ArrowPositionPoint.Right);

            Vector2d offset = new Vector2d();

            // Every case starts with a gap of 0.3 text heights back along the alignment. Left
            // cases then move the arrow a full arrow length further back, and Right cases move it
            // forward by the text length. With height 2.5, length 20, arrow length 4, alignment
            // (1,0) and location (0,0), LeftTop spans -4.75 to -0.75 and RightTop starts at 19.25.
            offset = offset.Add(alignmentVector.Multiply(textHeight * 0.3).Negate());
            switch (alignmentPosition) {
                case ArrowPositionText.LeftTop:
                    offset = offset.Add(alignmentVector.Multiply(totalArrowLength).Negate());
                    break;

                case ArrowPositionText.LeftMiddle:
                    offset = offset.Add(alignmentVector.Multiply(totalArrowLength).Negate());
                    offset = offset.Add(upVector.Multiply(textHeight / 2));
                    break;

                case ArrowPositionText.LeftBottom:
                    offset = offset.Add(alignmentVector.Multiply(totalArrowLength).Negate());
                    offset = offset.Add(upVector.Multiply(textHeight));
                    break;

                case ArrowPositionText.RightTop:
                    offset = offset.Add(alignmentVector.Multiply(textLength));
                    break;

                case ArrowPositionText.RightMiddle:
                    offset = offset.Add(alignmentVector.Multiply(textLength));
                    offset = offset.Add(upVector.Multiply(textHeight / 2));
                    break;

                case ArrowPositionText.RightBottom:
                    offset = offset.Add(alignmentVector.Multiply(textLength));
                    offset = offset.Add(upVector.Multiply(textHeight));
                    break;
            }

            List<Point2d> hPnts = new List<Point2d>(3) {
                CADGraphicsConverter.FromCADPoint(arrow.GetPoint2dAt(0)),
                CADGraphicsConverter.FromCADPoint(arrow.GetPoint2dAt(1)),
                CADGraphicsConverter.FromCADPoint(arrow.GetPoint2dAt(2))
            };
            hPnts[0] = hPnts[0].Add(offset);
            hPnts[1] = hPnts[1].Add(offset);
            hPnts[2] = hPnts[2].Add(offset);

            while (arrow.NumberOfVertices > 1) arrow.RemoveVertexAt(0);
            // The last original vertex stays at index 0 while the three shifted vertices go in at
            // 1 to 3 with the same widths as in CreateArrow. Removing index 0 afterwards leaves
            // exactly the three new vertices.
            arrow.AddVertexAt(1, CADGraphicsConverter.ToCADPoint(hPnts[0]), 0.0, pars.TailWidth, pars.TailWidth);
            arrow.AddVertexAt(2, CADGraphicsConverter.ToCADPoint(hPnts[1]), 0.0, pars.HeadWidth, 0.0);
            arrow.AddVertexAt(3, CADGraphicsConverter.ToCADPoint(hPnts[2]), 0.0, 0.0, 0.0);

            arrow.RemoveVertexAt(0);
        }

        /// <summary>
        /// Lengths run along the alignment and widths are polyline widths. The scaling constructor
        /// never sets Direction, so it stays Along, the enum's default value.
        /// </summary>
        public class ArrowParameters
        {
            public double TailLength { get; set; }
            public double HeadLength { get; set; }
            public double TailWidth { get; set; }
            public double HeadWidth { get; set; }

            public ArrowDirection Direction { get; set; }
            public ArrowParameters() {
                Direction = ArrowDirection.Along;
            }
            public ArrowParameters(double referenceLength, double referenceWidth,
                                   double scaleTailLength,
                                   double scaleHeadLength,
                                   double scaleTailWidth,
                                   double scaleHeadWidth) {
                // Each size is a reference value times its scale; for example, reference length 10
                // with scales 0.7 and 0.3 gives a tail of 7 and a head of 3.
                TailLength = referenceLength * scaleTailLength;
                TailWidth = referenceWidth * scaleTailWidth;
                HeadLength = referenceLength * scaleHeadLength;
                HeadWidth = referenceWidth * scaleHeadWidth;
            }
        }
        public enum ArrowDirection
        {
            Along, Against
        }
        public enum ArrowPositionPoint
        {
            Left, Right, Middle
        }
        public enum ArrowPositionText
        {
            LeftTop, LeftMiddle, LeftBottom, RightTop, RightMiddle, RightBottom
        }
    }
}
