using System;
using System.Collections.Generic;
using System.Linq;
using Profiler.Drawing;
using Profiler.Enums;
using Profiler.IntersectionPoint;
using Profiler.Settings;
using Format066Holder;

namespace Profiler.Construction
{
    public class Entry
    {
        #region Attributes

        private Dictionary<DisplaySide, Dictionary<int, List<Point>>> pointsByLevels;
        private Point LeftStartPoint;
        private Point RightStartPoint;
        private Dictionary<DisplaySide, Dictionary<string, Point>> points;
        private Dictionary<DisplaySide, Dictionary<string, Line>> lines;
        private Dictionary<DisplaySide, Dictionary<string, Arc>> arcs;
        private Dictionary<string, Polyline> Polylines;
        
        /// <summary>
        /// False until the first point of a Refresh seeds the bounds.
        /// </summary>
        private bool borderSet = false;

        #endregion

        #region Constructors

        /// <summary>
        /// The standard contructor
        /// </summary>
        /// <param name="station">is the parental station</param>
        public Entry(Station station)
        {
            this.Station = station;

            this.Initialize();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Minimum x-value of all points
        /// </summary>
        public double XMin { get; private set; }

        /// <summary>
        /// Maximum x-value of all points
        /// </summary>
        public double XMax { get; private set; }

        /// <summary>
        /// Minimum y-value of all points
        /// </summary>
        public double YMin { get; private set; }

        /// <summary>
        /// Maximum y-value of all points
        /// </summary>
        public double YMax { get; private set; }

        #endregion

        #region Methods

        #region Initialization

        /// <summary>
        /// Initializes all variables and stuff
        /// 
        /// Creates basic points (L, A, R)
        /// Refreshes figure
        /// </summary>
        private void Initialize()
        {
            // Create dictionaries
            this.pointsByLevels = new Dictionary<DisplaySide, Dictionary<int, List<Point>>>();

            // Only LEFT and RIGHT have level lists. Middle points are ordered by their Level value
            // during Refresh.
            this.pointsByLevels.Add(DisplaySide.LEFT, new Dictionary<int, List<Point>>());
            this.pointsByLevels.Add(DisplaySide.RIGHT, new Dictionary<int, List<Point>>());

            this.points = new Dictionary<DisplaySide, Dictionary<string, Point>>();

            this.points.Add(DisplaySide.LEFT, new Dictionary<string, Point>());
            this.points.Add(DisplaySide.RIGHT, new Dictionary<string, Point>());
            this.points.Add(DisplaySide.MIDDLE, new Dictionary<string, Point>());

            this.lines = new Dictionary<DisplaySide, Dictionary<string, Line>>();

            this.lines.Add(DisplaySide.LEFT, new Dictionary<string, Line>());
            this.lines.Add(DisplaySide.RIGHT, new Dictionary<string, Line>());

            this.arcs = new Dictionary<DisplaySide, Dictionary<string, Arc>>();

            this.arcs.Add(DisplaySide.LEFT, new Dictionary<string, Arc>());
            this.arcs.Add(DisplaySide.RIGHT, new Dictionary<string, Arc>());

            this.Polylines = new Dictionary<string, Polyline>();

            this.PointsByAdded = new List<IPointData>();
            this.LinesByAdded = new List<ILineData>();
            this.ArcsByAdded = new List<IArcData>();
            this.PolylinesByAdded = new List<IPolylineData>();

            // The basic points must exist before Refresh, which reads the MIDDLE dictionary and
            // the level lists.
            this.CreateBasicPoints();

            this.Refresh();
        }

        /// <summary>
        /// Creates basic points:
        /// 
        /// L (left point)
        /// A (point between left and right point)
        /// R (right point)
        /// 
        /// and the basic lines:
        /// 
        /// line between left point and middle point
        /// line between right point and middle point
        /// </summary>
        private void CreateBasicPoints()
        {
            // L, A and R are the level 0 roots that every other point is built on. Their IDs carry
            // this station's axis and station id.
            PointData basicLeft = new PointData()
                {
                    Name = "L",
                    Prefix = "",
                    Side = DisplaySide.LEFT,
                    FromPoint = "",
                    Parameter = new PointParameter(PointParameterType.DEGREE, 0, 10.0, 0.0, false),
                    MyCondition = new PointCondition("", 0.0, 0.0, false)
                };

            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, basicLeft.Name, basicLeft.Side);

            //Create point
            this.LeftStartPoint = new Point(basicLeft, this, newID);
            // Level 0 puts the start point first in the left-side refresh order.
            this.LeftStartPoint.Level = 0;

            // HACK: Position des Punktes wird künstlich gesetzt (heißt muss bei Änderung im Konstruktor von Point berücksichtigt werden!)
            this.LeftStartPoint.SetPosition(new Point2D(10.0, 1.0));

            // Insert into dictionaries
            this.pointsByLevels[DisplaySide.LEFT].Add(0, new List<Point>() { this.LeftStartPoint });
            this.points[DisplaySide.LEFT].Add(this.LeftStartPoint.Name, this.LeftStartPoint);
            this.PointsByAdded.Add(this.LeftStartPoint);

            // Same (but Middle)

            PointData basicMiddle = new PointData()
            {
                Name = "A",
                Prefix = "",
                Side = DisplaySide.MIDDLE,
                FromPoint = "",
                Parameter = new PointParameter(PointParameterType.DEGREE, 0, 0.0, 0.0, false),
                MyCondition = new PointCondition("", 0.0, 0.0, false)
            };

            newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, basicMiddle.Name, basicMiddle.Side);

            //Create point
            this.MiddleStartPoint = new Point(basicMiddle, this, newID);
            this.MiddleStartPoint.Level = 0;

            // HACK: Position des Punktes wird künstlich gesetzt (heißt muss bei Änderung im Konstruktor von Point berücksichtigt werden!)
            this.MiddleStartPoint.SetPosition(new Point2D(0.0, 0.0));

            // Insert into dictionaries
            this.points[DisplaySide.MIDDLE].Add(this.MiddleStartPoint.Name, this.MiddleStartPoint);
            this.PointsByAdded.Add(this.MiddleStartPoint);

            PointData basicRight = new PointData()
            {
                Name = "R",
                Prefix = "",
                Side = DisplaySide.RIGHT,
                FromPoint = "",
                Parameter = new PointParameter(PointParameterType.DEGREE, 0, 10.0, 0.0, false),
                MyCondition = new PointCondition("", 0.0, 0.0, false)
            };

            newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, basicRight.Name, basicRight.Side);

            this.RightStartPoint = new Point(basicRight, this, newID);
            this.RightStartPoint.Level = 0;

            // HACK: Position des Punktes wird künstlich gesetzt (heißt muss bei Änderung im Konstruktor von Point berücksichtigt werden!)
            this.RightStartPoint.SetPosition(new Point2D(10.0, -1.0));

            // Insert into dictionaries
            this.pointsByLevels[DisplaySide.RIGHT].Add(0, new List<Point>() { this.RightStartPoint });
            this.PointsByAdded.Add(this.RightStartPoint);
            this.points[DisplaySide.RIGHT].Add(this.RightStartPoint.Name, this.RightStartPoint);


            // The basic lines are built only after L, A and R are registered, because a line takes
            // its ends by point name.
            LineData basicLeftLine = new LineData()
            {
                Name = Profiler.Settings.BasicObjectsNames.DefaultLAName,
                Side = DisplaySide.LEFT,
                StartPoint = this.LeftStartPoint.Name,
                EndPoint = this.MiddleStartPoint.Name
            };
            newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, basicLeftLine.Name, basicLeftLine.Side);

            Line leftLine = new Line(basicLeftLine, this, newID);

            // insert into dictionalries
            this.lines[DisplaySide.LEFT].Add(leftLine.Name, leftLine);
            this.LinesByAdded.Add(leftLine);

            LineData basicRightLine = new LineData()
            {
                Name = Profiler.Settings.BasicObjectsNames.DefaultRAName,
                Side = DisplaySide.RIGHT,
                StartPoint = this.RightStartPoint.Name,
                EndPoint = this.MiddleStartPoint.Name
            };
            newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, basicRightLine.Name, basicRightLine.Side);

            Line rightLine = new Line(basicRightLine, this, newID);

            // insert into dictionalries
            this.lines[DisplaySide.RIGHT].Add(rightLine.Name, rightLine);
            this.LinesByAdded.Add(rightLine);
        }

        #endregion

        #region Attributes

        private Point MiddleStartPoint { get; set; }
        
        private List<IPointData> PointsByAdded { get; set; }
        private List<ILineData> LinesByAdded { get; set; }
        private List<IArcData> ArcsByAdded { get; set; }
        private List<IPolylineData> PolylinesByAdded { get; set; }

        #endregion

        #region Parent

        public virtual Station Station { get; private set; }

        #endregion

        #region Communication with parent

        /// <summary>
        /// Handles request from above
        /// </summary>
        /// <param name="data">object data</param>
        /// <returns>MyID-object</returns>
        public virtual ID AddNewObject(IActionData data)
        {
            // The data is cast to each kind in turn. The first cast that succeeds decides which
            // object is created, and anything else throws.
            PointData pointData = data as PointData;
            LineData lineData = data as LineData;
            ArcData arcData = data as ArcData;
            PolylineData polylineData = data as PolylineData;

            ID result = null;

            // point or line
            if (pointData != null)
            {
                Point p = addPoint(pointData);
                this.PointsByAdded.Add(p);
                result = p.MyId;
            }
            else if (lineData != null)
            {
                Line line = addLine(lineData);
                this.LinesByAdded.Add(line);
                result = line.MyId;
            }
            else if (arcData != null)
            {
                Arc arc = addArc(arcData);
                Point p = addArcPoint(arcData, arc.MyId);
                this.ArcsByAdded.Add(arc);
                this.PointsByAdded.Add(p);
                result = arc.MyId;
            }
            else if (polylineData != null)
            {
                Polyline line = addPolyline(polylineData);
                this.PolylinesByAdded.Add(line);
                result = line.MyId;
            }
            else
            {
                // Only PointData, LineData, ArcData and PolylineData are accepted.
                throw new Exception();
            }

            return result;
        }

        /// <summary>
        /// Handles request from above
        /// 
        /// Used when editing point or line
        /// </summary>
        /// <param name="data">
        /// new PointData obtained from AddPoint-dialog
        /// </param>
        public virtual void EditObject(IActionData data)
        {
            PointData pointData = data as PointData;
            LineData lineData = data as LineData;
            ArcData arcData = data as ArcData;
            PolylineData polylineData = data as PolylineData;

            // point or line
            if (pointData != null)
            {
                this.editPoint(pointData);
            }
            else if (lineData != null)
            {
                this.editLine(lineData);
            }
            else if (arcData != null)
            {
                this.editArc(arcData);
            }
            else if (polylineData != null)
            {
                this.editPolyline(polylineData);
            }
            else
            {
                // Only the four known data kinds can be edited. LineData always throws
                // NotSupportedException in editLine.
                throw new Exception();
            }
        }

        /// <summary>
        /// Handles request from above
        /// 
        /// Refreshes all stuff, like component lines and points
        /// </summary>
        public virtual void Refresh()
        {
            int middleCount = this.points[DisplaySide.MIDDLE].Count;
            int i = 0;

            int level = 0;

            // The bounds are rebuilt from scratch on every refresh: the first value passed to
            // CheckMinAndMaxValues seeds all four limits again.
            this.borderSet = false;

            // Middle points are refreshed level by level, starting at 0, so each one is refreshed
            // after the points it is built from. The loop ends only once every middle point has
            // been counted, so middle levels must run without gaps from 0 upward.
            while(i != middleCount)           // refresh all middle points level by level
            {
                foreach(KeyValuePair<string, Point> middle in this.points[DisplaySide.MIDDLE])
                {
                    if(middle.Value.Level == level)
                    {
                        middle.Value.Refresh();

                        // update x and y values for borders
                        double x = middle.Value.Position.X;
                        double y = middle.Value.Position.Y;

                        this.CheckMinAndMaxValues(x, y);

                        ++i;
                    }
                }

                ++level;
            }

            // Side points are refreshed after the middle points, because their positions can
            // depend on middle points such as A.
            foreach (KeyValuePair<DisplaySide, Dictionary<int, List<Point>>> sideEntry in this.pointsByLevels)
            {
                if (sideEntry.Key != DisplaySide.MIDDLE)
                {


                    foreach (KeyValuePair<int, List<Point>> levelEntry in sideEntry.Value.OrderBy(e => e.Key))
                    {
                        foreach (Point point in levelEntry.Value)
                        {
                            point.Refresh();

                            this.CheckMinAndMaxValues(point.Position.X, point.Position.Y);
                        }
                    }
                }
            }

            // Lines are refreshed only after all points, since a line takes its positions from its
            // start and end points.
            foreach (KeyValuePair<DisplaySide, Dictionary<string, Line>> sideEntry in this.lines)
            {
                foreach (KeyValuePair<string, Line> entry in sideEntry.Value)
                {
                    entry.Value.Refresh();
                }
            }

            // Arcs add their MinX/MinY and MaxX/MaxY corners to the bounds, so the drawing box
            // covers the whole arc and not only its point.
            foreach (KeyValuePair<DisplaySide, Dictionary<string, Arc>> sideEntry in this.arcs)
            {
                foreach (KeyValuePair<string, Arc> entry in sideEntry.Value)
                {
                    this.CheckMinAndMaxValues(entry.Value.MinX, entry.Value.MinY);
                    this.CheckMinAndMaxValues(entry.Value.MaxX, entry.Value.MaxY);
                }
            }

            foreach (KeyValuePair<string, Polyline> entry in Polylines)
            {
                entry.Value.Refresh();
            }
        }

        /// <summary>
        /// Is called in the Refresh-method to determine borders
        /// of points
        /// </summary>
        /// <param name="x">the x-value of the current point</param>
        /// <param name="y">the y-value of the current point</param>
        private void CheckMinAndMaxValues(double x, double y)
        {
            // The first call seeds all four limits with one point. For example, (2, 5) gives XMin
            // = XMax = 2 and YMin = YMax = 5. A later call with (-1, 7) then lowers XMin to -1 and
            // raises YMax to 7.
            if (!this.borderSet)
            {
                this.XMin = x;
                this.XMax = x;
                this.YMin = y;
                this.YMax = y;

                this.borderSet = true;
            }
            else
            {
                if (this.XMin > x)
                {
                    this.XMin = x;
                }
                else if (this.XMax < x)
                {
                    this.XMax = x;
                }

                if (this.YMin > y)
                {
                    this.YMin = y;
                }
                else if (this.YMax < y)
                {
                    this.YMax = y;
                }
            }
        }

        /// <summary>
        /// Sets the crown of the road (L, A, R)
        /// Triggers initialisation
        /// </summary>
        /// <param name="points">List of points with: (L, A, R)</param>
        public void SetCrownOfTheRoad(List<Point2D> points)
        {
            if (points == null)
            {
                // create standard points
                points = new List<Point2D>(3);

                Point2D left = new Point2D(DefaultValues.PointL);

                points.Add(left);
                points.Add(new Point2D(DefaultValues.PointA));
                points.Add(new Point2D(DefaultValues.PointR));
            }

            // switch to right handled coordinate
            Point2D l = new Point2D(points[0]);
            l.X *= -1.0;
            this.LeftStartPoint.SetPosition(l);

            this.MiddleStartPoint.SetPosition(points[1]);

            this.RightStartPoint.SetPosition(points[2]);
        }

        /// <summary>
        /// Returns points on certain level
        /// </summary>
        /// <param name="level">level of list</param>
        /// <param name="side">side, only left or right supported</param>
        /// <returns>List of point with the certain attributes</returns>
        private List<Point> getPointsOnLevel(int level, DisplaySide side)
        {
            // Middle points have no level lists, so MIDDLE returns null.
            if (side == DisplaySide.MIDDLE)
            {
                return null;
            }

            return this.pointsByLevels[side][level];
        }

        /// <summary>
        /// Handels request from above
        /// 
        /// Used by child Menu_ObjectTree (copy & past)
        /// </summary>
        /// <param name="name">name of the request point</param>
        /// <param name="side">side of the point(!not the pasting side!)</param>
        /// <returns>Point (from construction plan)</returns>
        public Point GetPoint(string name, DisplaySide side)
        {
            if (this.points[side].ContainsKey(name))
            {
                return this.points[side][name];
            }
            else if(this.points[DisplaySide.MIDDLE].ContainsKey(name))
            {
                return this.points[DisplaySide.MIDDLE][name];
            }

            return null;
        }

        /// <summary>
        /// Handels request from above
        /// 
        /// Used by child Menu_ObjectTree (copy & past)
        /// </summary>
        /// <param name="name">name of the request line</param>
        /// <param name="side">side of the line</param>
        /// <returns>Line (from construction plan)</returns>
        public Line GetLine(string name, DisplaySide side)
        {
            if (side == DisplaySide.MIDDLE)
            {
                return null;
            }

            if (this.lines[side].ContainsKey(name))
            {
                return this.lines[side][name];
            }

            return null;
        }

        /// <summary>
        /// Handels request from above
        /// 
        /// Used by child Menu_ObjectTree (copy & past)
        /// </summary>
        /// <param name="name">name of the request arc</param>
        /// <param name="side">side of the line</param>
        /// <returns>Arc (from construction plan)</returns>
        public Arc GetArc(string name, DisplaySide side)
        {
            if (side == DisplaySide.MIDDLE)
            {
                return null;
            }

            if (this.arcs[side].ContainsKey(name))
            {
                return this.arcs[side][name];
            }

            return null;
        }

        /// <summary>
        /// Handels request from above
        /// 
        /// Used by child Menu_ObjectTree (copy & past)
        /// </summary>
        /// <param name="name">name of the request polyline</param>
        /// <returns>Polyline (from construction plan)</returns>
        public Polyline GetPolyline(string name)
        {
            if (this.Polylines.ContainsKey(name))
            {
                return this.Polylines[name];
            }

            return null;
        }

        /// <summary>
        /// Middle points win over side points of the same name.
        /// </summary>
        public IPointData GetPoint(DisplaySide side, string name)
        {
            if (this.points[DisplaySide.MIDDLE].ContainsKey(name))
            {
                return this.points[DisplaySide.MIDDLE][name];
            }
            else if(this.points[side].ContainsKey(name))
            {
                return this.points[side][name];
            }

            return null;
        }

        /// <summary>
        /// Used by Menu to update ObjectTree
        /// </summary>
        /// <returns>All Points added to the construction object</returns>
        public List<IPointData> GetAllPoints()
        {
            return this.PointsByAdded;
        }

        /// <summary>
        /// Used by Menu to update ObjectTree
        /// </summary>
        /// <returns>All Lines added to the construction object</returns>
        public List<ILineData> GetAllLines()
        {
            return this.LinesByAdded;
        }

        /// <summary>
        /// Used by Menu to update ObjectTree
        /// </summary>
        /// <returns>All Arcs added to the construction object</returns>
        public List<IArcData> GetAllArcs()
        {
            return this.ArcsByAdded;
        }

        /// <summary>
        /// Used by Menu to update ObjectTree
        /// </summary>
        /// <returns>All Polylines added to the construction object</returns>
        public List<IPolylineData> GetAllPolylines()
        {
            return this.PolylinesByAdded;
        }

        public ILineData GetLine(DisplaySide side, string name)
        {
            if (side == DisplaySide.MIDDLE)
            {
                return null;
            }

            if (this.lines[side].ContainsKey(name))
            {
                return this.lines[side][name];
            }

            return null;
        }

        public IArcData GetArc(DisplaySide side, string name)
        {
            // middle side does not have any arcs
            if (side == DisplaySide.MIDDLE)
            {
                return null;
            }

            if (this.arcs[side].ContainsKey(name))
            {
                return this.arcs[side][name];
            }

            return null;
        }

        public IPolylineData GetPolyline(string name, bool unused)
        {
            if (this.Polylines.ContainsKey(name))
            {
                return this.Polylines[name];
            }

            return null;
        }

        /// <summary>
        /// Handels request from above
        /// </summary>
        public virtual void Clear()
        {
            // The side start points are deleted before A.
            this.LeftStartPoint.Delete();
            this.RightStartPoint.Delete();
            //MiddleStartPoint delete does imply: lines also get deleted
            this.MiddleStartPoint.Delete();  
          
        }

        /// <summary>
        /// Forwards request to Point
        /// </summary>
        /// <param name="name">name of the arc</param>
        /// <param name="side">side of the arc</param>
        /// <returns>true if arc with name and side exists, otherwise false</returns>
        public virtual bool ArcExists(string name, DisplaySide side)
        {
            if (side == DisplaySide.MIDDLE)
            {
                return false;
            }

            return this.arcs[side].ContainsKey(name);
        }

        #endregion

        #region Private generating methods

        private Arc addArc(ArcData data)
        {
            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, data.Name, data.Side);
            Arc  arc = new Arc(data, this, newID);
                      
            this.arcs[data.Side].Add(arc.Name, arc);

            return arc;
        }

        private Line addLine(LineData data)
        {
            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, data.Name, data.Side);
            Line line = new Line(data, this, newID);

            this.lines[data.Side].Add(line.Name, line);

            return line;
        }

        private Point addPoint(PointData data)
        {
            // create new ID-object for new point
            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, data.Name, data.Side);
            Point point = new Point(data, this, newID);

            this.addAnyPoint(point);

            return point;
        }

        private Point addArcPoint(ArcData data, ID id)
        {
            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, data.Name, data.Side);
            Point point = new PointArc(data, this, newID);

            // right now assert that side of arc is either left or right
            if (point.Side == DisplaySide.MIDDLE)
            {
                throw new SideNotSupportedException();
            }

            this.addAnyPoint(point);

            return point;
        }

        /// <summary>
        /// Every point gets a level one higher than its from-point, so Refresh reaches it after
        /// that point. The from-point must already exist, otherwise reading its Level fails.
        /// </summary>
        private void addAnyPoint(Point p)
        {
            // get level of from-point form dict
            Point fromPoint = this.GetPoint(p.FromPoint, p.Side);
            p.Level = fromPoint.Level + 1;

            ///
            /// special case: p is intersection point with a terrain point
            /// 
            if (p.FromPoint == "A" && p.Side != DisplaySide.MIDDLE
                && IntersectionPoints.Instance.DoesIntersectionPointExist(p.Name, p.Side))
            {
                // -1 marks that neither line contributed a level. This happens when both lines are
                // terrain lines, and then the from-point level set above is kept.
                int level = -1;

                ///
                /// iterate over all intersection points (with terrain point)
                /// 
                var tmpPoint = IntersectionPoints.Instance.GetIntersectionPoint(p.Name, p.Side);
                // first used line (varies depending on which point was chosen)
                string line = tmpPoint.firstLine;

                ///
                /// get level of first used line
                /// 
                if (line != "GroundLevel"
                    && line != "HumusLine"
                    && line != "CrownOfTheRoad")
                {
                    Line l = this.GetLine(line, p.Side);

                    Point start = this.GetPoint(l.StartPoint, l.Side);
                    Point end = this.GetPoint(l.EndPoint, l.Side);

                    // update level (is always higher than the lower-level points)
                    // and always max of both points (surprising result for the case
                    // where both points have different levels!
                    if (start.Level > level)
                    {
                        level = start.Level;
                    }
                    if (end.Level > level)
                    {
                        level = end.Level;
                    }
                }

                // second used line (varies depending on which point was chosen)
                line = tmpPoint.secondLine;                

                ///
                /// get level of second used line
                /// 
                if (line != "GroundLevel" && line != "HumusLine" && line != "CrownOfTheRoad")
                {
                    Line l = this.GetLine(line, p.Side);

                    Point start = this.GetPoint(l.StartPoint, l.Side);
                    Point end = this.GetPoint(l.EndPoint, l.Side);

                    // update level (is always higher than the lower-level points)
                    // and always max of both points (surprising result for the case
                    // where both points have different levels!
                    if (start.Level > level)
                    {
                        level = start.Level;
                    }
                    if (end.Level > level)
                    {
                        level = end.Level;
                    }
                }

                // at least one line get set (so only one line has to be terrain line)
                if (level != -1)
                {
                    p.Level = level + 1;
                }
            }

            // insertion into points-dictionaries
            if (p.Side == DisplaySide.MIDDLE)
            {
                this.points[p.Side].Add(p.Name, p);
            }
            else
            {
                this.points[p.Side].Add(p.Name, p);

                // A level list is created the first time a point lands on that level.
                if (!this.pointsByLevels[p.Side].ContainsKey(p.Level))
                {
                    this.pointsByLevels[p.Side].Add(p.Level, new List<Point>());
                }

                this.pointsByLevels[p.Side][p.Level].Add(p);
            }
        }

        private Polyline addPolyline(PolylineData data)
        {
            // Polylines are always given the MIDDLE side in their ID, whatever the data says.
            ID newID = new ID(this.Station.MyID.AxisID, this.Station.MyID.StationId, data.Name, DisplaySide.MIDDLE);
            Polyline line = new Polyline(data, this, newID);

            this.Polylines.Add(line.Name, line);

            return line;
        }

        #endregion

        #region Private editing methods

        private void editPoint(PointData data)
        {
            this.GetPoint(data.Name, data.Side).EditPoint(data);
        }

        private void editLine(LineData data)
        {
            throw new NotSupportedException();
        }

        private void editArc(ArcData data)
        {
            // The arc point shares the arc's name and side and is refreshed so it follows the
            // edited arc.
            this.GetArc(data.Name, data.Side).EditArc(data);

            this.GetPoint(data.Name, data.Side).Refresh();
        }

        private void editPolyline(PolylineData data)
        {
            this.GetPolyline(data.Name).EditPolyline(data);
        }

        #endregion

        #region Utilities

        public bool IsConditionUsed(string name)
        {
            // Only side points are searched. Middle points are not checked for conditions.
            foreach (KeyValuePair<string, Point> entry in this.points[DisplaySide.LEFT])
            {
                if (entry.Value.UseCondition && entry.Value.ConditionName == name)
                {
                    return true;
                }
            }

            foreach (KeyValuePair<string, Point> entry in this.points[DisplaySide.RIGHT])
            {
                if (entry.Value.UseCondition && entry.Value.ConditionName == name)
                {
                    return true;
                }
            }

            return false;
        }

        internal void DetachConditions(string condition)
        {
            foreach (KeyValuePair<string, Point> point in this.points[DisplaySide.LEFT])
            {
                point.Value.DetachCondition(condition);
            }

            foreach (KeyValuePair<string, Point> point in this.points[DisplaySide.RIGHT])
            {
                point.Value.DetachCondition(condition);
            }
        }

        /// <summary>
        /// Middle names are tried first. A name found on neither side throws KeyNotFoundException.
        /// </summary>
        internal Point2D GetPointPosition(string p, DisplaySide side)
        {
            if (this.points[DisplaySide.MIDDLE].ContainsKey(p))
            {
                return this.points[DisplaySide.MIDDLE][p].Position;
            }
            else
            {
                return this.points[side][p].Position;
            }
        }

        /// <summary>
        /// Called from above
        /// Draws the entry on the picture box (viewer at the central page)
        /// 
        /// The order of things to be drawn: Dictionaries are used:
        /// 
        /// 1. Points
        /// 2. Lines
        /// 3. Arcs
        /// 4. Point Labels
        /// 5. Line Labels
        /// 6. Arc Labels
        /// </summary>
        /// <param name="drawer">The viewer from the central page which is actually to be drawn on</param>
        public void Draw(IDrawer drawer)
        {
            if (ConstructionDrawingOptions.DrawLeft || ConstructionDrawingOptions.DrawBoth)
            {
                DisplaySide leftSide = DisplaySide.LEFT;

                if (ConstructionDrawingOptions.DrawPoints)
                {
                    foreach (KeyValuePair<string, Point> pair in this.points[leftSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLines)
                {
                    foreach(KeyValuePair<string, Line> pair in this.lines[leftSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawArcs)
                {
                    foreach (KeyValuePair<string, Arc> pair in this.arcs[leftSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsPoints)
                {
                    foreach(KeyValuePair<string, Point> pair in this.points[leftSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsLines)
                {
                    foreach (KeyValuePair<string, Line> pair in this.lines[leftSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsArcs)
                {
                    foreach (KeyValuePair<string, Arc> pair in this.arcs[leftSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }
            }

            if (ConstructionDrawingOptions.DrawRight || ConstructionDrawingOptions.DrawBoth)
            {
                DisplaySide rightSide = DisplaySide.RIGHT;

                if (ConstructionDrawingOptions.DrawPoints)
                {
                    foreach (KeyValuePair<string, Point> pair in this.points[rightSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLines)
                {
                    foreach (KeyValuePair<string, Line> pair in this.lines[rightSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawArcs)
                {
                    foreach (KeyValuePair<string, Arc> pair in this.arcs[rightSide])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsPoints)
                {
                    foreach (KeyValuePair<string, Point> pair in this.points[rightSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsLines)
                {
                    foreach (KeyValuePair<string, Line> pair in this.lines[rightSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsArcs)
                {
                    foreach (KeyValuePair<string, Arc> pair in this.arcs[rightSide])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }
            }

            // Middle points and polylines are drawn only when both sides are shown.
            if (ConstructionDrawingOptions.DrawBoth)
            {
                if (ConstructionDrawingOptions.DrawPoints)
                {
                    foreach (KeyValuePair<string, Point> pair in this.points[DisplaySide.MIDDLE])
                    {
                        pair.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawPolylines)
                {
                    foreach (KeyValuePair<string, Polyline> entry in Polylines)
                    {
                        entry.Value.Draw(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsPoints)
                {
                    foreach (KeyValuePair<string, Point> pair in this.points[DisplaySide.MIDDLE])
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }

                if (ConstructionDrawingOptions.DrawLabelsPolylines)
                {
                    foreach (KeyValuePair<string, Polyline> pair in Polylines)
                    {
                        pair.Value.DrawLabel(drawer);
                    }
                }
            }
        }

        /// <summary>
        /// Called from above
        /// Draws the entry on the picture box (viewer at the central page)
        /// </summary>
        /// <param name="drawer"></param>
        public void Draw(IDrawer drawer, List<ID> objects)
        {
            foreach(ID id in objects)
            {
                // left or right side
                if (id.ObjectSide != DisplaySide.MIDDLE)
                {
                    // point or line
                    if (this.points[id.ObjectSide].ContainsKey(id.ObjectName))
                    {
                        this.points[id.ObjectSide][id.ObjectName].Draw(drawer);
                    }
                    else if(this.lines[id.ObjectSide].ContainsKey(id.ObjectName))
                    {
                        this.lines[id.ObjectSide][id.ObjectName].Draw(drawer);
                    }
                    
                    // This is not an else branch, so an arc id draws both the arc point and the
                    // arc, which share one name.
                    if(this.arcs[id.ObjectSide].ContainsKey(id.ObjectName))
                    {
                        this.arcs[id.ObjectSide][id.ObjectName].Draw(drawer);
                    }
                }
                else
                {
                    if (this.points[DisplaySide.MIDDLE].ContainsKey(id.ObjectName))
                    {
                        this.points[DisplaySide.MIDDLE][id.ObjectName].Draw(drawer);
                    }
                    else
                    {
                        // A middle id that is not a middle point is taken to be a polyline. An
                        // unknown name throws KeyNotFoundException.
                        this.Polylines[id.ObjectName].Draw(drawer);
                    }
                }
            }
        }

        public void RefreshIntersectionPoints()
        {
            foreach (IIntersectionPoint point in IntersectionPoints.Instance.GetAllIntersectionPoints())
            {
                // intersection points get refreshed when one refreshes the station
                if (this.GetPoint(point.Name, point.Side) != null)
                {
                    this.Station.Refresh();
                    return;
                }
            }
        }

        internal List<Point2D> GetPositionsOfObject(ID id)
        {
            switch (this.GetObjectType(id))
            {
                case ObjectType.POINT: return this.points[id.ObjectSide][id.ObjectName].GetPoints();
                case ObjectType.LINE: return this.lines[id.ObjectSide][id.ObjectName].GetPoints();
                case ObjectType.ARC: return this.arcs[id.ObjectSide][id.ObjectName].GetPoints();
                case ObjectType.POLYLINE: return this.Polylines[id.ObjectName].GetPoints();
            }

            throw new NotSupportedException();
        }

        internal ObjectType GetObjectType(ID id)
        {
            // middle side is not included in arcs-dictionary
            if (id.ObjectSide != DisplaySide.MIDDLE)
            {
                if (this.arcs[id.ObjectSide].ContainsKey(id.ObjectName))
                {
                    return ObjectType.ARC;
                }
            }

            if (this.points[id.ObjectSide].ContainsKey(id.ObjectName))
            {
                return ObjectType.POINT;
            }

            
            // middle side is not included in lines-dictionary
            if (id.ObjectSide != DisplaySide.MIDDLE)
            {
                if (this.lines[id.ObjectSide].ContainsKey(id.ObjectName))
                {
                    return ObjectType.LINE;
                }
            }

            if (this.Polylines.ContainsKey(id.ObjectName))
            {
                return ObjectType.POLYLINE;
            }

            throw new Exception();
        }

        /// <summary>
        /// Intended to be called after deleting a point
        /// or a polyline which contains a point
        /// 
        /// When a line contains a point which don't exists
        /// anymore, it has to be deleted, too
        /// </summary>
        /// <param name="name">point name</param>
        /// <param name="side">side of the point</param>
        internal void DeleteLinesWhichUsePoint(string name, DisplaySide side)
        {
            // Matching lines are collected first and deleted afterwards, so the dictionary is not
            // walked while lines are being deleted.
            List<Line> linesToDelete = new List<Line>();

            foreach (Line line in this.lines[side].Values)
            {
                if (line.UsesPoint(name))
                {
                    linesToDelete.Add(line);
                }
            }

            foreach (Line line in linesToDelete)
            {
                line.Delete();
            }
        }

        internal void RemoveObjectFromPolylines(ID id)
        {
            // A copy is iterated so that entries may leave Polylines while the loop runs.
            List<Polyline> tmp = new List<Polyline>(this.Polylines.Values.ToList());
            
            foreach (Polyline line in tmp)
            {
                line.RemoveObjectIfUsed(id);

                // A polyline needs at least two objects. One left with fewer after the removal is
                // deleted.
                if (line.Objects.Count < 2)
                {
                    line.Delete();
                }
            }
        }

        internal void RemovePoint(ID id)
        {
            this.PointsByAdded.Remove(this.points[id.ObjectSide][id.ObjectName]);

            if (id.ObjectSide != DisplaySide.MIDDLE)
            {
                // The level is read from the point while it is still in the points dictionary.
                // Removing the dictionary entry first would make this lookup fail.
                this.pointsByLevels[id.ObjectSide][this.points[id.ObjectSide][id.ObjectName].Level].Remove(this.points[id.ObjectSide][id.ObjectName]);
            }
            else
            {
                this.points[id.ObjectSide].Remove(id.ObjectName);
            }


            // For middle points this second Remove finds nothing and simply returns false.
            this.points[id.ObjectSide].Remove(id.ObjectName);

        }

        internal void RemoveLine(ID id)
        {
            this.LinesByAdded.Remove(this.lines[id.ObjectSide][id.ObjectName]);

            this.lines[id.ObjectSide].Remove(id.ObjectName);
        }

        internal void RemoveArc(ID id)
        {
            this.ArcsByAdded.Remove(this.arcs[id.ObjectSide][id.ObjectName]);

            this.arcs[id.ObjectSide].Remove(id.ObjectName);
        }

        internal void RemovePolyline(ID id)
        {
            this.PolylinesByAdded.Remove(this.Polylines[id.ObjectName]);

            this.Polylines.Remove(id.ObjectName);
        }

        public virtual void DeleteObject(string name, DisplaySide side)
        {
            // wrapper-method for called from Station

            if (this.points[side].ContainsKey(name))
            {
                this.points[side][name].Delete();

                return;
            }

            if (this.Polylines.ContainsKey(name))
            {
                this.Polylines[name].Delete();

                return;
            }

            if (this.lines[side].ContainsKey(name))
            {
                this.lines[side][name].Delete();

                return;
            }

            if (this.arcs[side].ContainsKey(name))
            {
                this.arcs[side][name].Delete();
            }
        }

        /// <summary>
        /// Names must be unique across the given side, the middle points and all polylines. A
        /// middle name must also be free on both the left and the right side.
        /// </summary>
        internal bool IsNameAllowed(string name, DisplaySide side)
        {
            // check possibility of point names (inside dictionaries)
            // there are no collisions of different point names

            // middle points are in middle point dictionary
            if (this.points[side].ContainsKey(name))
            {
                return false;
            }

            // polyline is in middle point dictionary, too
            if (this.Polylines.ContainsKey(name))
            {
                return false;
            }

            // middle objects are not allowed to be used on left or right side
            if (side == DisplaySide.MIDDLE)
            {
                if (this.NameUsed(name, DisplaySide.LEFT))
                {
                    return false;
                }

                if (this.NameUsed(name, DisplaySide.RIGHT))
                {
                    return false;
                }
            }
            // name can not be used if middle points or polylines use the name
            else if (this.NameUsed(name, side) || this.points[DisplaySide.MIDDLE].ContainsKey(name))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only valid for LEFT and RIGHT, because the lines and arcs dictionaries have no MIDDLE
        /// entry.
        /// </summary>
        private bool NameUsed(string name, DisplaySide side)
        {
            if (this.points[side].ContainsKey(name))
            {
                return true;
            }

            if (this.lines[side].ContainsKey(name))
            {
                return true;
            }

            if (this.arcs[side].ContainsKey(name))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True if at least one polyline has the given level.
        /// </summary>
        internal bool DoesPolylineExists(int levelline)
        {
            foreach (KeyValuePair<string,Polyline> point in this.Polylines)
            {
                if(point.Value.Level == levelline)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #endregion
    }
}
