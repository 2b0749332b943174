/*
 * Draws the outline of a terrain model as a closed polyline through the convex hull of its
 * vertices, on a layer named after the model and in one fixed colour. Draw passes every vertex to
 * ComputeConvexHull, which sorts the points and builds an upper and a lower chain by a left-turn
 * test, then joins them. The first hull point is appended again to close the ring. The edge-flip
 * and memento methods do nothing, so this view keeps no state to save or restore.
 */
using DTM.DTM;
using DTM.Save;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Utility;


namespace DTM.Draw
{
    /// <summary>
    /// Performance of GiftWrap is better than ComputeConvexHullSlow.
    /// </summary>
    public class ConvexHullDraw : DrawBase
    {
        public override void Draw(DtmObject dtmObject)
        {
            var convexHullPoints = ComputeConvexHull(dtmObject.Vertices.Values.ToArray());
            // Repeating the first point makes the polyline end where it started, closing the
            // outline.
            convexHullPoints.Add(convexHullPoints.First());
            Helper.DrawPolyline(convexHullPoints, "123_DGM_Umring_Gelände_" + dtmObject.Name, Color.FromRgb(204, 102, 204));
        }

        public override void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle)
        {
        }

        public override void GetMemento(MementoDtmObject memento)
        {
        }

        public override void SetMemento(MementoDtmObject memento)
        {
        }

        /// <summary>
        /// Computes convex hull points
        /// </summary>
        /// <remarks>
        /// Made based on (Gift wrap algorithm)
        /// </remarks>
        private List<Point3d> ComputeConvexHull(Point3d[] inputPoints)
        {
            // Sorting by X then Y puts the leftmost point first and the rightmost last, so both
            // chains start and end at the same two extremes; the code reads indices 0, 1 and
            // Length-2 directly, so fewer than two vertices makes it throw.
            Point3d[] sortedPoints = inputPoints.OrderBy(x => x.X).ThenBy(x => x.Y).ToArray();

            #region Upper Hull
            List<Point3d> upperHull = new List<Point3d>();
            upperHull.Add(sortedPoints[0]);
            upperHull.Add(sortedPoints[1]);
            for (int i = 2; i < sortedPoints.Length; i++)
            {
                upperHull.Add(sortedPoints[i]);
                // The middle of the last three points is removed unless they make a strict right
                // turn (IsLeft < 0), so collinear points are dropped too; e.g. (0,0),(1,1),(2,0)
                // gives -2 and stays, (0,0),(1,0),(2,1) gives 1 and loses (1,0).
                while (upperHull.Count > 2)
                {
                    if (IsLeft(upperHull[upperHull.Count - 3], upperHull[upperHull.Count - 2], upperHull[upperHull.Count - 1]) < 0)
                    {
                        break;
                    }
                    else
                    {
                        upperHull.RemoveAt(upperHull.Count - 2);
                    }
                }
            }
            #endregion
            #region Lower Hull
            List<Point3d> lowerHull = new List<Point3d>();
            lowerHull.Add(sortedPoints[sortedPoints.Length - 1]);
            lowerHull.Add(sortedPoints[sortedPoints.Length - 2]);
            // The lower chain repeats the same test walking from right to left, so it still keeps
            // only right turns in its own direction.
            for (int i = sortedPoints.Length - 3; i >= 0; i--)
            {
                lowerHull.Add(sortedPoints[i]);
                while (lowerHull.Count > 2)
                {
                    if (IsLeft(lowerHull[lowerHull.Count - 3], lowerHull[lowerHull.Count - 2], lowerHull[lowerHull.Count - 1]) < 0)
                    {
                        break;
                    }
                    else
                    {
                        lowerHull.RemoveAt(lowerHull.Count - 2);
                    }
                }
            }
            #endregion

            // The lower chain's last point is the leftmost and its first the rightmost, both
            // already in the upper chain, so dropping them leaves each corner once in the joined
            // ring.
            lowerHull.RemoveAt(lowerHull.Count - 1);
            lowerHull.RemoveAt(0);
            upperHull.AddRange(lowerHull);
            return upperHull;
        }

        /// <summary>
        /// Finds line segment of convex hull
        /// </summary>
        /// <remarks>
        /// Made based on (Gift wrap algorithm)
        /// </remarks>
        /// <returns>Lines that represent border of DGM</returns>
        private List<LineInfo3D> ComputeConvexHullSlow(Point3d[] inputPoints)
        {
            // For each ordered pair a segment is kept when no other point lies strictly to its
            // left, which takes time cubic in the number of points.
            List<LineInfo3D> lines = new List<LineInfo3D>();

            foreach (Point3d point1 in inputPoints)
                foreach (Point3d point2 in inputPoints)
                {
                    bool isLine = true;
                    foreach (Point3d point3 in inputPoints)
                    {
                        if (point3 != point1 && point3 != point2)
                        {
                            if (IsLeft(point1, point2, point3) > 0)
                            {
                                isLine = false;
                            }
                        }
                    }
                    if (isLine)
                    {
                        lines.Add(new LineInfo3D(point1, point2));
                    }
                }

            return lines;
        }

        /// <summary>
        /// 2D cross product of P0→P1 and P0→P2 with Z ignored: positive when P2 is left of the
        /// directed line, negative when right, zero when collinear.
        /// </summary>
        private double IsLeft(Point3d P0, Point3d P1, Point3d P2)
        {
            return ((P1.X - P0.X) * (P2.Y - P0.Y) - (P2.X - P0.X) * (P1.Y - P0.Y));
        }
    }
    }
