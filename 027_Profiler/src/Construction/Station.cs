/*
 * A cross-section station at a distance along an axis. It holds an Entry of construction objects,
 * a Level of numbered levellines and a Construction used for loading and saving. Most public
 * methods forward to the entry, and those that add, edit or delete objects refresh the entry right
 * after. The display mode from Provider decides whether drawing and bounds cover only the
 * levellines, or the construction plus whichever crown, ground and humus lines
 * ConstructionDrawingOptions enables. Selecting a crown, ground or humus level updates the Level
 * first, then updates the entry and refreshes. Station ids encode the distance in thousandths.
 */
using Profiler.Drawing;
using Profiler.Enums;
using Profiler.Select;
using Profiler.Settings;
using Format066Holder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Profiler.Construction
{
    public class Station : IDrawable
    {
        
        bool refreshingFlag;

        /// <summary>
        /// Derived from the ID's StationId at construction, so 12346 gives 12.346.
        /// </summary>
        public double DistanceOfStation { get; private set; }
        public string Name { get; private set; }



        Entry entry;
        Construction construction;

       
        


        int childIdAssigner { get; set; }
     
        public ID MyID { get; private set; }

        /// <summary>
        /// Holds the levellines; the crown, ground and humus lines are chosen from them by number.
        /// </summary>
        public Level StationLevel { get; protected set; }

        /// <summary>
        /// Lower-left bound of what is drawn. In levelline mode it is the smallest XMin and YMin
        /// over all levellines; otherwise it is the entry's minima, lowered by any enabled crown,
        /// ground or humus line.
        /// </summary>
        internal virtual Point2D MinValues()
        {
            // The defaults survive only when levelline mode finds no levelline. The first
            // levelline replaces them instead of being compared with them, so levellines with XMin
            // -3 and -5 give -5, not -12.
            double xMin = -12, yMin = -5;
            bool firstCompare = false;
            if (Provider.Instance.Displayed == DisplayedOptions.LEVELLINES)
            {
                if (this.StationLevel != null)
                {
                    foreach (Levelline line in this.StationLevel.GetAllLevellines())
                    {
                        if (!firstCompare)
                        {
                            xMin = line.XMin;
                            yMin = line.YMin;
                            firstCompare = true;
                        }
                        else
                        {
                            if (line.XMin < xMin)
                                xMin = line.XMin;
                            if (line.YMin < yMin)
                                yMin = line.YMin;
                        }

                    }
                }
                return new Point2D(xMin, yMin);
            }
            // Outside levelline mode the entry bounds are the starting values, so the defaults
            // above are not used, and a special line that is not set is skipped.
            xMin = entry.XMin;
            yMin = entry.YMin;
            Levelline crt, gl, hl;
            crt = this.StationLevel.GetCrownOfTheRoad();
            gl = this.StationLevel.GetGroundlevel();
            hl = this.StationLevel.GetHumusline();
            // Each special line widens the bounds only when its drawing option is enabled, so
            // hidden lines do not enlarge the view.
            if (ConstructionDrawingOptions.DrawCrownOfTheRoad)
            {
                if (crt != null)
                {
                    
                    double xMin2 = crt.XMin, yMin2 = crt.YMin;
                    if (xMin2 < xMin)
                        xMin = xMin2;
                    if (yMin2 < yMin)
                        yMin = yMin2;
                }

            }
            if (ConstructionDrawingOptions.DrawGroundLevel)
            {
                if (gl != null)
                {
                    double xMin2 = gl.XMin, yMin2 = gl.YMin;
                    if (xMin2 < xMin)
                        xMin = xMin2;
                    if (yMin2 < yMin)
                        yMin = yMin2;
                }
            }
            if (ConstructionDrawingOptions.DrawHumusLine)
            {
                if (hl != null)
                {
                    double xMin2 = hl.XMin, yMin2 = hl.YMin;
                    if (xMin2 < xMin)
                        xMin = xMin2;
                    if (yMin2 < yMin)
                        yMin = yMin2;
                }
            }



            return new Point2D(xMin, yMin);
        }

        /// <summary>
        /// Mirror of MinValues for the upper-right bound, with defaults 12 and 5 and the same rules
        /// for the first levelline and for the enabled special lines.
        /// </summary>
        internal virtual Point2D MaxValues()
        {
            double xMax = 12, yMax = 5;
            bool firstCompare = false;
            if (Provider.Instance.Displayed == DisplayedOptions.LEVELLINES)
            {
                if (this.StationLevel != null)
                {
                    foreach (Levelline line in this.StationLevel.GetAllLevellines())
                    {
                        if (!firstCompare)
                        {
                            xMax = line.XMax;
                            yMax = line.YMax;
                            firstCompare = true;
                        }
                        else
                        {
                            if (line.XMax > xMax)
                                xMax = line.XMax;
                            if (line.YMax > yMax)
                                yMax = line.YMax;
                        }

                    }
                }
                return new Point2D(xMax, yMax);
            }
            xMax = entry.XMax;
            yMax = entry.YMax;
            Levelline crt, gl, hl;
            crt = this.StationLevel.GetCrownOfTheRoad();
            gl = this.StationLevel.GetGroundlevel();
            hl = this.StationLevel.GetHumusline();
            if (ConstructionDrawingOptions.DrawCrownOfTheRoad)
            {
                if (crt != null)
                {
                    
                    double xMax2 = crt.XMax, yMax2 = crt.YMax;
                    if (xMax2 > xMax)
                        xMax = xMax2;
                    if (yMax2 > yMax)
                        yMax = yMax2;
                }

            }
            if (ConstructionDrawingOptions.DrawGroundLevel)
            {
                if (gl != null)
                {
                    double xMax2 = gl.XMax, yMax2 = gl.YMax;
                    if (xMax2 > xMax)
                        xMax = xMax2;
                    if (yMax2 > yMax)
                        yMax = yMax2;
                }
            }
            if (ConstructionDrawingOptions.DrawHumusLine)
            {
                if (hl != null)
                {
                    double xMax2 = hl.XMax, yMax2 = hl.YMax;
                    if (xMax2 > xMax)
                        xMax = xMax2;
                    if (yMax2 > yMax)
                        yMax = yMax2;
                }
            }



            return new Point2D(xMax, yMax);
        }

        /// <summary>
        /// Expose the levelline numbers reserved on Level for the crown, ground and humus lines.
        /// </summary>
        public static int CrownOfTheRoadLevel { get { return Level.CrownOfTheRoad; } }
        public static int GroundLevel { get { return Level.Groundlevel; }  }
        public static int HumusLine { get { return Level.HumusLevel; } }


        /// <summary>
        /// In levelline mode only the levellines are drawn and the construction is skipped;
        /// otherwise the ground and humus lines are drawn first when enabled, and then the entry.
        /// </summary>
        public virtual void Draw(IDrawer drawer)
        {
            if(Provider.Instance.Displayed == DisplayedOptions.LEVELLINES)
            {
                this.StationLevel.Draw(drawer);
                return;
            }

            if (ConstructionDrawingOptions.DrawGroundLevel)
            {
                this.StationLevel.DrawGroundLevel(drawer);
            }
            if (ConstructionDrawingOptions.DrawHumusLine)
                this.StationLevel.DrawHumusLine(drawer);

            this.entry.Draw(drawer);
        }
        /// <summary>
        /// Draws only the listed objects, regardless of display mode.
        /// </summary>
        public virtual void Draw(IDrawer drawer, List<ID> objects)
        {
            this.entry.Draw(drawer,objects);
        }
        /// <summary>
        /// The name is checked by the entry against the given side.
        /// </summary>
        public virtual bool IsNameAllowed(string name, DisplaySide side)
        {
            return this.entry.IsNameAllowed(name,side);
        }

        public virtual void Refresh()
        {
            this.entry.Refresh();
        }

        internal virtual void DetachCondition(string condition)
        {
            this.entry.DetachConditions(condition);
        }

        /// <summary>
        /// Each change is followed by entry.Refresh, so callers do not need to refresh afterwards.
        /// </summary>
        public virtual void AddConstructionObject(IActionData data)
        {
            this.entry.AddNewObject(data);
            this.entry.Refresh();
        }

        public virtual void EditConstructionObject(IActionData data)
        {
            this.entry.EditObject(data);
            this.entry.Refresh();
        }

        
        public virtual void DeleteConstructionObject(string name, DisplaySide side)
        {
            this.entry.DeleteObject(name, side);
            this.entry.Refresh();
        }

        /// <summary>
        /// Only the entry is cleared here; StationLevel is not touched.
        /// </summary>
        public virtual void Clear()
        {
            this.entry.Clear();
        }

        /// <summary>
        /// Turns a polyline into a levelline with the polyline's Level number and name, replacing
        /// any existing levelline with that number, then registers the number with Selection. It
        /// uses GetAbsolutePoints, so left-side parts land at negative x. The cast requires the
        /// entry's polyline to be a Polyline; any other IPolylineData throws InvalidCastException.
        /// </summary>
        internal virtual void ApplyPolyline(ID data)
        {
            Polyline polyline = (Polyline)this.GetPolylineForEdit(data.ObjectName);
            List<Point2D> values = polyline.GetAbsolutePoints();

            if (this.StationLevel.DoesLevellineExist(polyline.Level))
            {
                this.StationLevel.RemoveLevelline(polyline.Level);
            }
            this.StationLevel.AddLevelline(polyline.Level, values, polyline.Name);
            Selection.AddLevellineNumber(polyline.Level);

        }

        public Construction GetConstruction()
        {
            return construction;
        }

        /// <summary>
        /// Unlike ApplyPolyline, adding a number that already exists throws instead of replacing
        /// it.
        /// </summary>
        public virtual void AddNewLevelline(int level, List<Point2D> points, string name)
        {

            if (this.StationLevel.DoesLevellineExist(level))
            {
                throw new Exception();
            }
            this.StationLevel.AddLevelline(level, points, name);
            Selection.AddLevellineNumber(level);
        }

        public virtual void AddNewLevelline(int level, List<Point2D> points)
        {
            
            if (this.StationLevel.DoesLevellineExist(level))
            {
                throw new Exception();
            }
           
            // The default name is the shared prefix followed by the number, so level 7 gets the
            // prefix plus "7".
            string name = BasicObjectsNames.DefaultLevellineName + level;

            this.AddNewLevelline(level, points, name);
        }

        /// <summary>
        /// Each of these returns null when that special levelline has not been set, rather than an
        /// empty list.
        /// </summary>
        public virtual List<Point2D> GetGroundlevelPoints()
        {
            Levelline groundLevel = this.StationLevel.GetGroundlevel();
            return (groundLevel != null) ? groundLevel.GetPoints() : null;
        }
        public virtual List<Point2D> GetCrownOfTheRoadPoints()
        {
            Levelline crownOfTheRoad = this.StationLevel.GetCrownOfTheRoad();
            return (crownOfTheRoad != null) ? crownOfTheRoad.GetPoints() : null;
        }
        public virtual List<Point2D> GetHumuslinePoints()
        {
            Levelline humusLine = this.StationLevel.GetHumusline();
            return (humusLine != null) ? humusLine.GetPoints() : null;
        }

        /// <summary>
        /// The Level is updated first so that GetCrownOfTheRoadPoints returns the newly chosen
        /// line; the entry receives those points before the refresh.
        /// </summary>
        public virtual void SetCrownOfTheRoad(int level)
        {
            this.StationLevel.SetCrownOfTheRoad(level);
            List<Point2D> points = this.StationLevel.GetCrownOfTheRoadPoints();
            this.entry.SetCrownOfTheRoad(points);
            this.Refresh();

        }
        /// <summary>
        /// Ground and humus changes only make the entry recompute its intersection points; updating
        /// the Level first lets that step see the new line, and the refresh then sees the new
        /// intersections.
        /// </summary>
        public virtual void SetGroundLevel(int level)
        {
            this.StationLevel.SetGroundLevel(level);
            
            this.entry.RefreshIntersectionPoints();
            this.Refresh();

        }
        public virtual void SetHumusLine(int level)
        {
            this.StationLevel.SetHumusLine(level);
            
            this.entry.RefreshIntersectionPoints();
            this.Refresh();
        }

        public bool DoesLevellineExists(int level)
        {
            return this.StationLevel.DoesLevellineExist(level);
        }

        /// <summary>
        /// Asks the entry whether any polyline targets this levelline number.
        /// </summary>
        internal bool DoesPolylineWithLevellineExist(int level)
        {
            return this.entry.DoesPolylineExists(level);
        }

        /// <summary>
        /// The station passes itself to Construction and Entry, and StationLevel is assigned before
        /// the entry is created; Name stays null with this overload.
        /// </summary>
        public Station(ID assignedID,Axis parentAxis)
        {
            this.DistanceOfStation = CreateDistanceFromId(assignedID.StationId);
            this.MyID = assignedID;
            this.construction = new Construction(this);
            this.StationLevel = new Level();
            refreshingFlag = false;
            this.entry = new Entry(this);
            
        }

        public Station(ID assignedId, Axis parentAxis, string name):this(assignedId,parentAxis)
        {
            this.Name = name;
        }

        /// <summary>
        /// These look up the object without a null check, so the ID must name an existing object on
        /// its side.
        /// </summary>
        internal virtual void PointDrawLabelChanged(ID id,bool draw, bool label)
        {
            this.entry.GetPoint(id.ObjectName, id.ObjectSide).SetDrawAndLabel(draw, label);
        }

        internal virtual void LineDrawLabelChanged(ID id, bool draw, bool label)
        {
            this.entry.GetLine(id.ObjectName, id.ObjectSide).SetDrawAndLabel(draw, label);
        }

        internal virtual void ArcDrawLabelChanged(ID id, bool draw, bool label)
        {
            this.entry.GetArc(id.ObjectName, id.ObjectSide).SetDrawAndLabel(draw, label);
        }

        internal virtual void PolylineDrawLabelChanged(ID id, bool draw, bool label)
        {
            this.entry.GetPolyline(id.ObjectName).SetDrawAndLabel(draw, label);
        }
        public virtual List<IPointData> GetAllPoints()
        {
            return this.entry.GetAllPoints();
        }
        public virtual List<ILineData> GetAllLines()
        {
            return this.entry.GetAllLines();
        }
        public virtual List<IArcData> GetAllArcs()
        {
            return this.entry.GetAllArcs();
        }
        
        public virtual List<IPolylineData> GetAllPolylines()
        {
            return this.entry.GetAllPolylines();
        }

        public virtual IPointData GetPointForEdit(string name, DisplaySide side)
        {
            return this.entry.GetPoint(side,name);
        }
        public virtual List<Point2D> GetPositionsOfPLAPObject(ID id)
        {
            return this.entry.GetPositionsOfObject(id);
        }

        public virtual ILineData GetLineForEdit(string name, DisplaySide side)
        {
            return this.entry.GetLine(side,name);
        }

        public virtual IArcData GetArcForEdit(string name, DisplaySide side)
        {
            return this.entry.GetArc(side,name);
        }
        public virtual IPolylineData GetPolylineForEdit(string name)
        {
            return this.entry.GetPolyline(name);
        }




        /// <summary>
        /// gets points of level and returns them
        /// </summary>
        /// <param name="level"></param>
        public List<Point2D> GetPositionsOfLevel(int level)
        {
            return StationLevel.GetLevellinePoints(level);
        }

        internal Enums.ObjectType GetConstructionObjectType(ID id)
        {
            return this.entry.GetObjectType(id);
        }

        /// <summary>
        /// Station ids are distances in thousandths; for example 12.3456 becomes 12346, rounded
        /// to the nearest, and 12346 maps back to 12.346.
        /// </summary>
        public static int CreateIdFromDistance(double distance)
        {
            // Math.Round rounds midpoints to even by default, so a product of exactly 2.5 gives 2
            // and one of 3.5 gives 4.
            return (int)Math.Round(distance * 1000);
        }
        public static double CreateDistanceFromId(int id)
        {
            // Dividing by 1000.0 keeps the fraction; integer division by 1000 would turn 12346
            // into 12.
            return (id / 1000.0);
        }
        /// <summary>
        /// returns true if any construction element using given parameter exist
        /// </summary>
        public virtual bool IsConditionUsed(string name)
        {
            return this.entry.IsConditionUsed(name);
        }

        

        public virtual Point2D GetPointPosition(string p, DisplaySide side)
        {
            return this.entry.GetPointPosition(p,side);
        }

        public List<Levelline> GetAllLevellines()
        {
            return this.StationLevel.GetAllLevellines();
        }

        /// <summary>
        /// Loading and saving are handled by the Construction created in the constructor.
        /// </summary>
        internal virtual void LoadConstruction(string fileName)
        {
            this.construction.LoadConstruction(fileName);
        }
        internal virtual void SaveConstruction(string file)
        {
            this.construction.SaveConstruction(file);
        }

        internal virtual void LoadConstruction(XmlNode root, string fileName)
        {
            this.construction.LoadConstruction(root, fileName);
        }

        internal virtual string[] GetLoadedCnsFiles()
        {
            // ToArray builds a new array, so changing the result does not change the collection
            // the construction returned.
            return this.construction.GetLoadedCnsFiles().ToArray();
        }
    }
}
