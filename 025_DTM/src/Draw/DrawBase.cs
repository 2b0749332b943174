/*
 * Base for the views of a terrain model: each subclass draws a DtmObject, flips an edge picked by
 * a click, and copies its drawing state to and from a memento. The protected helpers do the index
 * work of an edge flip: DoesTriangleContainsEdge selects the triangles that share the edge,
 * GetNewEdge forms the other diagonal from their opposite corners, and ChangeTrianglePoints
 * rewrites each triangle to use it. GetEdgeByPoint maps a click to an edge index. These helpers
 * all match on the edge's old indices, so they must run before the edge itself is changed.
 */
using DTM.DTM;
using DTM.Save;
using System;
using Autodesk.AutoCAD.Geometry;

namespace DTM.Draw
{
    public abstract class DrawBase
    {
        public abstract void Draw(DtmObject dtmObject);

        public abstract void FlipEdge(DtmObject dtmObject, Point2d clickPoint, long handle);

        public abstract void GetMemento(MementoDtmObject memento);

        public abstract void SetMemento(MementoDtmObject memento);

        /// <summary>
        /// Check whether the triangle contains edge
        /// </summary>
        /// <param name="triangle">triangle</param>
        /// <param name="edge">edge</param>
        /// <returns>If triangle contains edge true, false otherwise </returns>
        protected bool DoesTriangleContainsEdge(TriangleDtm triangle, EdgeDtm edge)
        {
            // The first three checks find the edge in the triangle's own winding (P0→P1, P1→P2,
            // P2→P0), the last three find it reversed, so the edge's direction doesn't matter.
            if (triangle.P0 == edge.P1 && triangle.P1 == edge.P2)
            {
                return true;
            }
            if (triangle.P1 == edge.P1 && triangle.P2 == edge.P2)
            {
                return true;
            }
            if (triangle.P2 == edge.P1 && triangle.P0 == edge.P2)
            {
                return true;
            }

            if (triangle.P0 == edge.P2 && triangle.P1 == edge.P1)
            {
                return true;
            }
            if (triangle.P1 == edge.P2 && triangle.P2 == edge.P1)
            {
                return true;
            }
            if (triangle.P2 == edge.P2 && triangle.P0 == edge.P1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get the EdgeDtm from points that aren't on the edge
        /// </summary>
        /// <param name="triangle1">Triangle</param>
        /// <param name="triangle2">Triangle</param>
        /// <param name="edge">Edge</param>
        /// <param name="dtmObject">DtmObject</param>
        /// <returns>New edge </returns>
        protected EdgeDtm GetNewEdge(TriangleDtm triangle1, TriangleDtm triangle2, EdgeDtm edge, DtmObject dtmObject)
        {
            // Example: edge (1,2), triangles (0,1,2) and (3,2,1) give opposite corners 0 and 3, so
            // the new edge is 0–3.
            int index1 = GetDifferentPoint(triangle1, edge);
            int index2 = GetDifferentPoint(triangle2, edge);
            return new EdgeDtm(dtmObject.Vertices[index1], dtmObject.Vertices[index2], index1, index2);
        }

        /// <summary>
        /// Get the points of the triangle not containing edge
        /// </summary>
        /// <param name="triangle">Triangle</param>
        /// <param name="edge">Edge</param>
        /// <returns>Index of the point</returns>
        protected int GetDifferentPoint(TriangleDtm triangle, EdgeDtm edge)
        {
            // The same six cases as DoesTriangleContainsEdge, each returning the corner not on the
            // edge.
            if (triangle.P0 == edge.P1 && triangle.P1 == edge.P2)
            {
                return triangle.P2;
            }
            if (triangle.P1 == edge.P1 && triangle.P2 == edge.P2)
            {
                return triangle.P0;
            }
            if (triangle.P2 == edge.P1 && triangle.P0 == edge.P2)
            {
                return triangle.P1;
            }

            if (triangle.P0 == edge.P2 && triangle.P1 == edge.P1)
            {
                return triangle.P2;
            }
            if (triangle.P1 == edge.P2 && triangle.P2 == edge.P1)
            {
                return triangle.P0;
            }
            if (triangle.P2 == edge.P2 && triangle.P0 == edge.P1)
            {
                return triangle.P1;
            }
            // Reached only when the triangle doesn't contain the edge.
            throw new Exception("Bad triangle!");
        }

        /// <summary>
        /// Change points that are in given edge to the points in new (given) edge
        /// </summary>
        /// <param name="triangle">Triangle</param>
        /// <param name="edge">Edge</param>
        /// <param name="newEdge">New edge</param>
        /// <param name="first">If it's first triangle of two triangles but doesn't matter what you pass as this parameter</param>
        protected void ChangeTrianglePoints(TriangleDtm triangle, EdgeDtm edge, EdgeDtm newEdge, bool first)
        {
            // Indices and Point fields are changed together so each corner's coordinates stay
            // matched to its index. Tracing edge (1,2), new edge (0,3): (0,1,2) with first = true
            // becomes (0,1,3), and (3,2,1) with first = false becomes (0,2,3); passing true for
            // the second would give (0,3,1), the same triangle as the first.
            if (triangle.P0 == edge.P1 && triangle.P1 == edge.P2)
            {
                if (first)
                {

                    triangle.P1 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point1 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                else
                {

                    triangle.P0 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                return;

            }
            if (triangle.P1 == edge.P1 && triangle.P2 == edge.P2)
            {
                if (first)
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                else
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P1 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point1 = newEdge.Point2;
                }
                return;

            }
            if (triangle.P2 == edge.P1 && triangle.P0 == edge.P2)
            {
                if (first)
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P1 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point1 = newEdge.Point2;
                }
                else
                {
                    triangle.P1 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point1 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                return;

            }

            if (triangle.P0 == edge.P2 && triangle.P1 == edge.P1)
            {
                if (!first)
                {

                    triangle.P1 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point1 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                else
                {

                    triangle.P0 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                return;

            }
            if (triangle.P1 == edge.P2 && triangle.P2 == edge.P1)
            {
                if (!first)
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                else
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P1 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point1 = newEdge.Point2;
                }
                return;

            }
            if (triangle.P2 == edge.P2 && triangle.P0 == edge.P1)
            {
                if (!first)
                {
                    triangle.P0 = newEdge.P1;
                    triangle.P1 = newEdge.P2;
                    triangle.Point0 = newEdge.Point1;
                    triangle.Point1 = newEdge.Point2;
                }
                else
                {
                    triangle.P1 = newEdge.P1;
                    triangle.P2 = newEdge.P2;
                    triangle.Point1 = newEdge.Point1;
                    triangle.Point2 = newEdge.Point2;
                }
                return;

            }
            // Reached only when the triangle doesn't contain the edge.
            throw new Exception("Bad triangle!");
        }

        /// <summary>
        /// Returns edge from clickPoint
        /// </summary>
        /// <param name="dtmObject">Dtm object</param>
        /// <param name="clickPoint">Selected point on CAD</param>
        protected int GetEdgeByPoint(DtmObject dtmObject, Point2d clickPoint)
        {
            // Returns the first edge in array order whose 2D distance to the click is below about
            // one drawing unit, not the nearest one, and throws when none is that close.
            double lowestDistance = 1.000001; 
            for (int i = 0; i < dtmObject.EdgesArray.Length; i++)
            {
                if (Utility.Helper.DistanceFromPointToLineSegment(Utility.Helper.ToPoint2d_Em(dtmObject.EdgesArray[i].Point1), Utility.Helper.ToPoint2d_Em(dtmObject.EdgesArray[i].Point2), clickPoint) < lowestDistance)
                {
                    return i;
                }
            }
            throw new Exception("Did not find selected edge!");
        }
    }
}
