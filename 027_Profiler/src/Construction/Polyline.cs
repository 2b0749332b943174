/*
 * A named path built from existing points, lines and arcs of one Entry, which Objects references
 * by ID. Refresh walks the list to cache the total length: each line or arc length, plus the
 * straight gap from the previous element's end to the next element's start. Draw walks the list
 * again to render each element and the connecting gaps, mirroring left-side objects in x.
 * GetAbsolutePoints produces the mirrored, ordered vertex list that a station turns into a
 * levelline numbered by Level. The cached length is valid only after Refresh.
 */
using Profiler.Drawing;
using Format066Holder;
using Profiler.Settings;
using System;
using System.Collections.Generic;
namespace Profiler.Construction
{
    public class Polyline : ConstructionObjectComplex, IPolylineData
    {
        /// <summary>
        /// Levelline number taken from PolylineData.LevellineNumber and exposed as Level.
        /// </summary>
        int terrainLevel;
        /// <summary>
        /// Cached by Refresh; it stays at its default of 0 after construction until Refresh runs.
        /// </summary>
        double lenght;

        public Polyline(PolylineData data, Entry entry,ID id)
        {
            this.myEntry = entry;
            this.name = data.Name;
            // The list from data is assigned by reference, so later edits through Objects, such as
            // RemoveObjectIfUsed, change that same list.
            this.Objects = data.ListOfObjects;
            this.terrainLevel = data.LevellineNumber;

            draw = label = true;
            myId = id;
        }

        internal void EditPolyline(PolylineData data)
        {
            this.Objects = data.ListOfObjects;
            this.terrainLevel = data.LevellineNumber;

            // Recomputes the cached length for the new object list.
            this.Refresh();
        }

        public List<ID> Objects { get; private set; }

        public override void Refresh()
        {
            this.lenght = 0;
            Point2D previousPoint = null;

            // Each ID is tried as a point, then a line, then an arc; an ID that resolves to none
            // of these throws.
            foreach (ID id in this.Objects)
            {
                
                Point point;
                Line line;
                Arc arc;

                if ((point = myEntry.GetPoint(id.ObjectName, id.ObjectSide)) != null)
                {
                    

                    if(previousPoint != null)
                    {
                        // Example: point (0,0) followed by a line from (3,4) to (6,4) adds 5 for
                        // the gap and 3 for the line, giving 8, and (6,4) becomes the previous
                        // point.
                        this.lenght += previousPoint.DistanceToPoint(point.Position);
                    }
                    previousPoint = point.Position;
                }
                else if((line = myEntry.GetLine(id.ObjectName,id.ObjectSide)) != null)
                {
                   

                    this.lenght += line.GetLenght();
                    // Only the gap up to the line's start is added separately, because the line's
                    // own length already covers the stretch from start to end.
                    Point2D lineEnd = myEntry.GetPoint(line.EndPoint, line.Side).Position;
                    if (previousPoint != null)
                    {
                        Point2D lineStart = myEntry.GetPoint(line.StartPoint, line.Side).Position;

                        this.lenght += previousPoint.DistanceToPoint(lineStart);

                    }
                    previousPoint = lineEnd;
                }

                else if((arc = myEntry.GetArc(id.ObjectName,id.ObjectSide)) != null)
                {
                  

                    this.lenght += arc.GetLenght();
                    // For arcs, the next gap is measured from ArcPoint, while the gap into the arc
                    // is measured to its StartPoint.
                    Point2D arcEnd = arc.ArcPoint;
                    if(previousPoint != null)
                    {
                        Point2D arcStart = myEntry.GetPoint(arc.StartPoint, arc.Side).Position;

                        this.lenght += previousPoint.DistanceToPoint(arcStart);

                    }

                    previousPoint = arcEnd;
                }
                else
                {
                    throw new Exception();
                }
            }
        }

        public override void Draw(IDrawer drawer)
        {
            if (!draw)
            {
                return;
            }
            
            // New Point2D instances are built before X is negated, so the objects' own Position
            // instances are not the ones negated.
            Point2D previousPoint = null;
            Point2D startPoint = null;
            Point2D endPoint = null;
            // Each ID is tried as an arc, then a point, then a line; an ID matching none of these
            // throws. previousPoint carries the end of the last drawn element, so a gap segment
            // can join it to the next start.
            foreach (ID id in this.Objects)
            {

                Point point;
                Line line;
                Arc arc;

                if ((arc = myEntry.GetArc(id.ObjectName, id.ObjectSide)) != null)
                {
                    startPoint = new Point2D(myEntry.GetPoint(arc.StartPoint, arc.Side).Position);
                    endPoint = new Point2D(arc.ArcPoint);
                    // Same mirror-and-swap as for lines below, with ArcPoint as the arc's end.
                    if (id.ObjectSide == Enums.DisplaySide.LEFT)
                    {
                        startPoint.X *= -1;
                        endPoint.X *= -1;
                        var pom = startPoint;
                        startPoint = endPoint;
                        endPoint = pom;
                    }

                    if (previousPoint != null)
                    {
                        drawer.DrawLine(previousPoint.X, previousPoint.Y, startPoint.X, startPoint.Y,
                            AppSettings.Polyline);
                    }
                    // The arc draws itself; this method only adds the gap segment, and it uses the
                    // polyline style for both.
                    arc.Draw(drawer,AppSettings.Polyline);

                    previousPoint = endPoint;


                    continue;
                }

                if ((point = myEntry.GetPoint(id.ObjectName, id.ObjectSide)) != null)
                {
                    
                        startPoint = new Point2D(point.Position);
                        if (id.ObjectSide == Enums.DisplaySide.LEFT)
                        {
                            startPoint.X *= -1;
                        }
                        // The point is marked at its mirrored position; a gap line to it is drawn
                        // only when an earlier element exists.
                        drawer.DrawPoint(startPoint.X,startPoint.Y,AppSettings.Polyline);

                    if (previousPoint != null)
                    {
                        
                        drawer.DrawLine(previousPoint.X, previousPoint.Y, startPoint.X, startPoint.Y, AppSettings.Polyline);
                        
                        point.Draw(drawer, AppSettings.Polyline);
                    }
                    previousPoint = startPoint;

                    continue;
                }
                if ((line = myEntry.GetLine(id.ObjectName, id.ObjectSide)) != null)
                {
                    

                    startPoint = new Point2D(myEntry.GetPoint(line.StartPoint, line.Side).Position);
                    endPoint = new Point2D(myEntry.GetPoint(line.EndPoint, line.Side).Position);
                    // Negating x reverses the element's direction, so start and end are swapped to
                    // keep the path connected: a line from (1,0) to (4,2) becomes one from (-4,2)
                    // to (-1,0), and the gap joins the previous end to (-4,2).
                    if(id.ObjectSide == Enums.DisplaySide.LEFT)
                    {
                        startPoint.X *= -1;
                        endPoint.X *= -1;
                        var pom = startPoint;
                        startPoint = endPoint;
                        endPoint = pom;
                    }

                    if (previousPoint != null)
                    {
                        drawer.DrawLine(previousPoint.X, previousPoint.Y, startPoint.X, startPoint.Y, 
                            AppSettings.Polyline);
                    }
                    
                    line.Draw(drawer,AppSettings.Polyline);

                    previousPoint = endPoint;


                    continue;
                }
                throw new Exception();
            }
        }

        /// <summary>
        /// Polylines draw no label, whatever Label is set to.
        /// </summary>
        public override void DrawLabel(IDrawer drawer)
        {
            
        }

        /// <summary>
        /// Returns the value cached by the last Refresh, not a fresh sum.
        /// </summary>
        public override double GetLenght()
        {
            return this.lenght;
        }

        public string Name
        {
            get { return this.name; }
        }

        public int Level
        {
            get { return this.terrainLevel; }
        }

        public bool Drawed
        {
            get { return this.draw; }
        }

        public bool Label
        {
            get { return this.label; }
        }

        
        public ID MyId
        {
            get { return this.myId; }
        }

        /// <summary>
        /// Raw positions in list order, without mirroring or reordering; GetAbsolutePoints gives
        /// the mirrored form.
        /// </summary>
        public List<Point2D> GetPoints()
        {
            List<Point2D> vals = new List<Point2D>();
            foreach(ID id in this.Objects)
            {
                foreach(Point2D val in this.myEntry.GetPositionsOfObject(id))
                {
                    vals.Add(val);
                }
            }
            return vals;
        }

        public List<Point2D> GetAbsolutePoints()
        {
            List<Point2D> vals = new List<Point2D>();
            foreach(ID id in Objects)
            {
                // Left-side objects are mirrored to negative x.
                int sign = (id.ObjectSide == Enums.DisplaySide.LEFT) ? -1 : 1;
                
                List<Point2D> points = this.myEntry.GetPositionsOfObject(id);
                if(sign == -1){
                    // Sorts by x descending before negation, so the mirrored points run in
                    // ascending x. The comparer scales by 10000 and truncates to int, so x values
                    // closer than 0.0001, such as 1.00004 and 1.0, compare equal.
                    points.Sort((Point2D i1, Point2D i2) => { return (int)(10000 * (i2.X - i1.X)); });
                }
                foreach(Point2D val in points)
                {
                    vals.Add(new Point2D(sign * val.X, val.Y));
                }
            }
            return vals;
        }

        internal void SetDrawAndLabel(bool draw, bool label)
        {
            this.draw = draw;
            this.label = label;
        }

        /// <summary>
        /// Matching uses ID.Equals; List.Remove then drops only the first equal entry, so a
        /// duplicated ID leaves its later copies in place.
        /// </summary>
        internal void RemoveObjectIfUsed(ID id)
        {
            bool found = false;
            foreach(ID pid in this.Objects)
            {
                
                if (pid.Equals(id))
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                return;
            this.Objects.Remove(id);
               
        }

        /// <summary>
        /// Asks the owning entry to remove this polyline by its ID.
        /// </summary>
        internal void Delete()
        {
            this.myEntry.RemovePolyline(this.myId);
        }
    }
}
