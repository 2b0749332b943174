/*
 * Collects a curve's points and joins curves that share end points into one ordered chain. A
 * caller works in rounds. Each round calls IterationStart, tests other handlers with
 * IsNextToEndPoint or IsPreviousToStartPoint, and then calls AddNext or AddPrevious. That call
 * must come right after a true test, because it relies on the orientation flag the test sets.
 * IterationEnd closes the round. An end that gained no points in a round is marked single for good
 * and stops matching. Completed is true after a round in which neither end grew.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;

namespace CadPlugin
{
    public class VerticesHandler
    {
        public List<Point3d> Points { get; private set; }

        private bool startPointSingle;
        private bool endPointSingle;
        private bool startPointChanged;
        private bool endPointChanged;
        private bool invertedNext;
        private bool invertedPrevious;

        public VerticesHandler(Curve c){
            Points = new List<Point3d>();
            // Parameters are sampled in whole steps from StartParam up to EndParam, and the end point
            // is always kept, so a polyline yields one point per vertex; arc bulges are not kept.
            double sp = c.StartParam;
            // cnt truncates. For example, with StartParam 0 and EndParam 2.5, cnt is 2, so the
            // points at parameters 0, 1 and 2 are taken and then EndPoint is added.
            int cnt = (int)(c.EndParam - sp);
            // A Line is reduced to its two end points instead of being stepped through its
            // parameter range.
            if(c is Autodesk.AutoCAD.DatabaseServices.Line){
                Points.Add(c.StartPoint);
                Points.Add(c.EndPoint);
            }else{
                for (int i = 0; i <= cnt; i++)
                    Points.Add(c.GetPointAtParameter(sp + i));
                if (sp + cnt < c.EndParam)
                    Points.Add(c.EndPoint);
            }
            startPointSingle = false;
            endPointSingle = false;
        }

        public Point3d StartPoint
        {
            get
            {
                return Points[0];
            }
        }

        public Point3d EndPoint
        {
            get
            {
                return Points[Points.Count - 1];
            }
        }

        /// <summary>
        /// Clears the growth flags at the start of a round, so IterationEnd can see whether either
        /// end grew during it.
        /// </summary>
        public void IterationStart(){
            startPointChanged = false;
            endPointChanged = false;
        }

        public void IterationEnd(){
            if (!startPointChanged && !endPointChanged)
                Completed = true;
            else
                Completed = false;
            if (!startPointChanged)
                startPointSingle = true;
            if (!endPointChanged)
                endPointSingle = true;
        }

        public bool IsNextToEndPoint(VerticesHandler v)
        {
            // Once an end has been marked single, it is never matched again.
            if (endPointSingle == true) return false;
            // The points are compared with the default geometric tolerance. If v touches at its
            // own end point, v must be appended reversed, and invertedNext records that.
            if (EndPoint.IsEqualTo(v.StartPoint))
            {
                invertedNext = false;
                return true;
            }else
                if (EndPoint.IsEqualTo(v.EndPoint))
                {
                    invertedNext = true;
                    return true;
                }
            return false;
        }

        public bool IsPreviousToStartPoint(VerticesHandler v)
        {
            if (startPointSingle == true) return false;
            if (StartPoint.IsEqualTo(v.StartPoint))
            {
                invertedPrevious = false;
                return true;
            }
            else
                if (StartPoint.IsEqualTo(v.EndPoint))
                {
                    invertedPrevious = true;
                    return true;
                }
            return false;
        }


        public void AddNext(VerticesHandler v)
        {
            // Appends v in its own order, or reversed when v met at its end point. The shared
            // point ends up twice. For example, this chain A→B with v C→B gives A, B, B, C.
            int cnt = v.Points.Count;
            if (invertedNext == false)
            {
                for (int i = 0; i < cnt; i++)
                    Points.Add(v.Points[i]);
            }
            else
            {
                for (int i = cnt - 1; i >= 0; i--)
                    Points.Add(v.Points[i]);
            }
            endPointChanged = true;
        }

        public void AddPrevious(VerticesHandler v)
        {
            int cnt = v.Points.Count;
            if (invertedPrevious == false)
            {
                // Inserting each point at index 0 reverses v's order. For example, this chain A→B
                // with v A→C inserts A and then C, which gives C, A, A, B.
                for (int i = 0; i < cnt; i++)
                    Points.Insert(0, v.Points[i]);
            }
            else
            {
                for (int i = cnt - 1; i >= 0; i--)
                    Points.Insert(0, v.Points[i]);
            }
            startPointChanged = true;
        }

        /// <summary>
        /// Stays false until the first IterationEnd. After that it reflects only the most recent
        /// round.
        /// </summary>
        public bool Completed { get; private set; }

    }
}
