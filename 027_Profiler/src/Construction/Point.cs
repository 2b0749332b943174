/*
 * Models a construction point placed relative to a parent point of the same entry, plus the
 * condition and input records it is built from. Refresh works out Position by adding a relative
 * offset to the parent's position. The offset comes from the stored parameter, from one rebuilt
 * toward an intersection, or from condition values when the named condition holds. The names A, L
 * and R mark base points: their position is set directly, and their parameter is worked out from
 * their position relative to A. Every other point registers itself in its parent's dependents by
 * name and side, and DeleteRecursive follows those registrations to delete dependents first, then
 * removes the point's lines, polyline entries, condition links and its own registration.
 */
using System;
using System.Collections.Generic;
using Format066Holder;
using Profiler.Enums;
using Profiler.Drawing;
using Profiler.IntersectionPoint;
using Profiler.Settings;

namespace Profiler.Construction {

    public class Point : ConstructionObjectSimple, IPointData, IActionData {
        private Point2D _position;
        /// <summary> Level of the point </summary>
        public int Level;

        /// <summary> Parameters of the line of the user-set angle </summary>
        protected PointParameter PointParameter;

        /// <summary>
        /// Value of the parameter used at the last Refresh, exposed as ActualValue alongside
        /// ObjectLenght.
        /// </summary>
        private double ObjectValue;

        /// <summary>
        /// Constructs line
        /// </summary>
        /// <param name="data">Data for linr</param>
        /// <param name="entry">Parent entry</param>
        /// <param name="id">ID of the line</param>
        public Point(PointData data, Entry entry, ID id) {
            //Setup
            this.myEntry = entry;
            this.name = data.Name;
            this.prefix = data.Prefix;
            this.side = data.Side;
            startPoint = data.FromPoint;
            NamesOfDependingPoints = new Dictionary<string, DisplaySide>();
            this.PointParameter = data.Parameter;
            this.PointCondition = data.MyCondition;
            this.draw = this.label = true;
            // Base points A, L and R have no parent; every other point adds itself to the parent
            // found by FromPoint and side, so that parent must already exist in the entry.
            if (name != "A" && name != "L" && name != "R") {
                entry.GetPoint(data.FromPoint, data.Side).AddDependingPoint(name, side);
            }
            this.myId = id;

            // Registers this point's ID with the named condition for its side; EditPoint,
            // DetachCondition and DeleteRecursive undo this registration.
            if (UseCondition) {
                Condition.Conditions.Instance.GetCondition(this.PointCondition.ConditionName, this.side).AddPointWhichUsesCondition(this.MyId);
            }

            //Other
            if (name != "L" && name != "R" && name != "A") {
                Refresh();
            }
        }

        /// <summary>
        /// Constructor for point kinds built from ArcData. It sets no parameter or condition, and
        /// it calls Refresh whatever the name is.
        /// </summary>
        protected Point(ArcData data, Entry entry, ID id) {
            this.myEntry = entry;
            this.myId = id;
            this.prefix = data.Prefix;
            this.name = data.Name;
            this.side = data.Side;
            startPoint = data.FromPoint;
            NamesOfDependingPoints = new Dictionary<string, DisplaySide>();
            this.draw = this.label = true;
            if (name != "A" && name != "L" && name != "R") {
                entry.GetPoint(data.FromPoint, data.Side).AddDependingPoint(name, side);
            }
            Refresh();
        }

        /// <summary>
        /// Order matters: the old registration is removed while PointCondition still holds the old
        /// name, then the new data is applied and refreshed, and only then is the new condition
        /// registered. Name, side and parent stay unchanged.
        /// </summary>
        internal void EditPoint(PointData data) {
            if (UseCondition) {
                Condition.Conditions.Instance.GetCondition(this.PointCondition.ConditionName, this.side).RemovePointWhichUsesCondition(this.myId);
            }

            this.prefix = data.Prefix;
            this.PointParameter = data.Parameter;
            this.PointCondition = data.MyCondition;
            Refresh();

            if (data.MyCondition != null && data.MyCondition.UseCondition) {
                Condition.Conditions.Instance.GetCondition(data.MyCondition.ConditionName, this.side).AddPointWhichUsesCondition(this.MyId);
            }
        }

        /// <summary> Coordinates of the point </summary>
        public Point2D Position { get; protected set; }

        /// <summary>
        /// Set the position directly. Solo used for point on axis, which is not possible to compute.
        /// </summary>
        /// <param name="point"></param>
        public void SetPosition(Point2D point) {
            this.Position = point;
        }

        /// <summary> Is this point intersections </summary>
        protected virtual bool isIntersection {
            // Asks the shared IntersectionPoints registry whether this name is an intersection in
            // the entry's station; the answer is worked out again on every read.
            get {
                return IntersectionPoints.Instance.DoesIntersectionPointExistsInStation(this.name, myEntry.Station);
            }
        }

        internal virtual bool isArc {
            get {
                return false;
            }
        }

        public Dictionary<string, DisplaySide> NamesOfDependingPoints { get; private set; }

        /// <summary>
        /// A second registration of the same name, from either side, marks it MIDDLE; for example,
        /// X added for LEFT and then for RIGHT ends up as MIDDLE.
        /// </summary>
        public void AddDependingPoint(string name, DisplaySide side) {
            if (NamesOfDependingPoints.ContainsKey(name)) {
                NamesOfDependingPoints[name] = DisplaySide.MIDDLE;
            } else {
                NamesOfDependingPoints.Add(name, side);
            }
        }

        /// <summary>
        /// Reverses AddDependingPoint: an exact side match removes the entry, otherwise the other
        /// side is kept. X at MIDDLE removed for LEFT becomes RIGHT, and a MIDDLE argument against
        /// a LEFT or RIGHT entry leaves it as LEFT.
        /// </summary>
        public void RemoveDependingPoint(string name, DisplaySide side) {
            if (NamesOfDependingPoints.ContainsKey(name)) {
                if (NamesOfDependingPoints[name] == side) {
                    NamesOfDependingPoints.Remove(name);
                } else {
                    if (side == DisplaySide.LEFT) {
                        NamesOfDependingPoints[name] = DisplaySide.RIGHT;
                    } else {
                        NamesOfDependingPoints[name] = DisplaySide.LEFT;
                    }
                }
            }
        }

        private PointCondition PointCondition { get; set; }

        /// <summary>
        /// Decides if this point uses some condition and if this condition is true
        /// </summary>
        /// <returns>True if point uses condition and this condition is true</returns>
        private bool IsConditionTrue() {
            // A missing or switched-off condition counts as false, so Refresh falls back to the
            // stored parameter.
            if (this.PointCondition == null || !this.PointCondition.UseCondition) {
                return false;
            } else {
                return Condition.Conditions.Instance.ConditionValue(this.PointCondition.ConditionName, this.side, myEntry.Station);
            }
        }

        /// <summary>
        /// Recounts values of inner variables of point and position after change of something
        /// </summary>
        public override void Refresh() {
            // Base points keep the position set from outside; only their parameter is recomputed
            // from it.
            if (name == "A" || name == "L" || name == "R") {
                SetParametersForBasicPoint(name);
                return;
            }
            // The parent is looked up by name and side on each call, so it must be refreshed
            // before this point for the new position to follow it.
            Point startPoint = myEntry.GetPoint(this.startPoint, side);
            PointParameter param = this.PointParameter;
            // Precedence: an intersection wins over a condition, and a condition wins over the
            // stored parameter.
            if (isIntersection) {
                Point2D intersection = IntersectionPoints.Instance.GetIntersectionPoint(this.name, side).CalculatePosition(myEntry.Station);
                // Rebuilds the parameter only when it no longer leads from the parent to the
                // intersection, so it stays fixed between refreshes that leave both in place.
                if (ReferenceEquals(Position, null) || !intersection.Equals((object)(startPoint.Position + param.GetRelativeCoordinates(myEntry, side)))) {
                    // The rebuilt parameter is stored on the point, unlike the condition case
                    // below, which only builds a temporary one.
                    param = this.PointParameter = new PointParameter(startPoint.Position, intersection);
                }
            } else if (IsConditionTrue()) {
                // A true condition replaces the stored parameter for this refresh only. SLOPE_LINE
                // and SLOPE_POINTS become DEGREE, other types are kept, and the condition's value
                // and length are used.
                param = new PointParameter(this.PointParameter.PointParameterType == PointParameterType.SLOPE_LINE || this.PointParameter.PointParameterType == PointParameterType.SLOPE_POINTS ? PointParameterType.DEGREE : this.PointParameter.PointParameterType,
                                            this.PointCondition.Value, this.PointCondition.Lenght, 0, false);
            }
            Point2D relCoords = param.GetRelativeCoordinates(myEntry, side);
            Position = startPoint.Position + relCoords;

            // ActualLenght and ActualValue report whichever parameter was used, including a
            // condition's temporary one.
            this.ObjectLenght = param.Lenght;
            this.ObjectValue = param.Value;
        }

        /// <summary>
        /// A gets zero length and value. L and R store the slope and distance from their own
        /// position to A, as computed by SlopeToPoint. This needs Position and PointParameter to be
        /// set already.
        /// </summary>
        private void SetParametersForBasicPoint(string name) {
            switch (name) {
                case "A":
                    this.PointParameter.Lenght = 0;
                    this.PointParameter.Value = 0;
                    break;
                case "R":
                    Point axisPoint = myEntry.GetPoint("A", side);
                    double slope = 0, dist = 0;
                    this.Position.SlopeToPoint(axisPoint.Position, ref slope, ref dist);
                    this.PointParameter.Lenght = dist;

                    this.PointParameter.Value = slope;
                    break;
                case "L":
                    axisPoint = myEntry.GetPoint("A", side);
                    slope = 0;
                    dist = 0;
                    this.Position.SlopeToPoint(axisPoint.Position, ref slope, ref dist);
                    this.PointParameter.Lenght = dist;

                    this.PointParameter.Value = slope;
                    break;
                default:
                    // Reached only for a name other than A, L or R; Refresh calls this method only
                    // for those three.
                    throw new NotSupportedException("Laterals can be construted either on Axis, Left border or Right border");
            }
        }

        public string Name {
            get {
                return this.name;
            }
        }

        public string Prefix {
            get {
                return this.prefix;
            }
        }

        public DisplaySide Side {
            get {
                return this.side;
            }
        }

        public string FromPoint {
            get {
                return startPoint;
            }
        }

        /// <summary>
        /// Both condition accessors return 0.0 when no condition is attached; a condition with
        /// UseCondition false still reports its stored numbers.
        /// </summary>
        public double LenghtOfCondition {
            get {
                if (this.PointCondition == null) {
                    return 0.0;
                }
                return this.PointCondition.Lenght;
            }
        }

        public double ValueOfCondition {
            get {
                if (this.PointCondition == null) {
                    return 0.0;
                }
                return this.PointCondition.Value;
            }
        }

        public double ActualValue {
            get { return ObjectValue; }
        }

        public double ActualLenght {
            get { return ObjectLenght; }
        }

        public bool Drawed {
            get { return draw; }
        }

        public bool Label {
            get { return label; }
        }

        public bool UseSlopeLenght {
            get { return PointParameter.UseSlopeLenght; }
        }

        public bool UseCondition {
            get { return PointCondition != null && PointCondition.UseCondition; }
        }

        public double Delta {
            get { return PointParameter.Delta; }
        }

        public bool UseDeltaHorizontaly {
            get { return PointParameter.UseDeltaHorizontally; }
        }

        public override double GetLenght() {
            return ActualLenght;
        }

        public string ConditionName {
            get { if (PointCondition != null) { return PointCondition.ConditionName; } else { return null; } }
        }

        public PointParameterType ParameterType {
            get { return PointParameter.PointParameterType; }
        }

        public double ParameterValue {
            get { return PointParameter.Value; }
        }

        public double ParameterLenght {
            get { return PointParameter.Lenght; }
        }

        /// <summary>
        /// Names the sources of a slope-type parameter: the two points for SLOPE_POINTS, the one
        /// line for SLOPE_LINE, otherwise null.
        /// </summary>
        public string[] SlopeFrom {
            get {
                if (ParameterType == PointParameterType.SLOPE_POINTS) {
                    return new string[] { PointParameter.FromPoint, PointParameter.ToPoint };
                } else if (ParameterType == PointParameterType.SLOPE_LINE) {
                    return new string[] { PointParameter.Line };
                }
                return null;
            }
        }

        public bool IsArc {
            get { return isArc; }
        }

        public bool IsIntersectionPoint {
            get { return isIntersection; }
        }

        #region Draw

        public override void Draw(IDrawer drawer) {
            if (this.draw) {
                this.Draw(drawer, AppSettings.Point);
            }
        }

        public override void DrawLabel(IDrawer drawer) {
            if (this.label) {
                drawer.DrawString(Position.X, Position.Y, this.Name, AppSettings.Point, side);
            }
        }

        /// <summary>
        /// Draws in the given style whatever the draw flag says; the one-argument Draw is the
        /// overload that checks the flag.
        /// </summary>
        public void Draw(IDrawer drawer, IStyle style) {
            drawer.DrawPoint(this.Position.X, this.Position.Y, style, side);
        }

        /// <summary>
        /// Builds a new list on each call, but it holds the same Position object.
        /// </summary>
        public override List<Point2D> GetPoints() {
            return new List<Point2D>() { Position };
        }

        #endregion

        public ID MyId {
            get { return myId; }
        }

        internal void SetDrawAndLabel(bool draw, bool label) {
            this.draw = draw;
            this.label = label;
        }

        internal void Delete() {
            DeleteRecursive();
        }

        /// <summary>
        /// Deletes dependents first, depth first, so each one is gone before its parent removes its
        /// own records. The dictionary is copied because each child removes itself from this
        /// point's map during the loop.
        /// </summary>
        private void DeleteRecursive() {
            foreach (KeyValuePair<string, DisplaySide> kvp in new Dictionary<string, DisplaySide>(NamesOfDependingPoints)) {
                // Under a MIDDLE point, a dependent marked MIDDLE is either a single middle-side
                // point or a pair registered from both sides. When no MIDDLE point is found, the
                // LEFT and RIGHT points are deleted one after the other.
                if (side == DisplaySide.MIDDLE) {
                    if (kvp.Value == DisplaySide.MIDDLE) {
                        Point p;
                        if ((p = myEntry.GetPoint(kvp.Key, kvp.Value)) != null) {
                            p.DeleteRecursive();
                        } else {
                            myEntry.GetPoint(kvp.Key, DisplaySide.LEFT).DeleteRecursive();
                            myEntry.GetPoint(kvp.Key, DisplaySide.RIGHT).DeleteRecursive();
                        }
                    } else {
                        myEntry.GetPoint(kvp.Key, kvp.Value).DeleteRecursive();
                    }
                } else {
                    myEntry.GetPoint(kvp.Key, kvp.Value).DeleteRecursive();
                }
            }
            // Base points delete their dependents but are never removed themselves.
            if (name == "A" || name == "L" || name == "R") {
                return;
            }
            // A middle point's lines may lie on either side, so lines on both sides are deleted.
            if (side == DisplaySide.MIDDLE) {
                myEntry.DeleteLinesWhichUsePoint(name, DisplaySide.LEFT);
                myEntry.DeleteLinesWhichUsePoint(name, DisplaySide.RIGHT);
            } else {
                myEntry.DeleteLinesWhichUsePoint(name, side);
            }
            // Arc points also delete their arc object.
            if (isArc) {
                myEntry.GetArc(name, side).Delete();
            }
            myEntry.RemoveObjectFromPolylines(MyId);
            // First removes conditions defined on this point in the station, then unregisters from
            // the condition this point uses.
            Condition.Conditions.Instance.RemoveConditionWithPoint(this.name, this.side, myEntry.Station);
            if (UseCondition) {
                Condition.Conditions.Instance.GetCondition(this.PointCondition.ConditionName, side).RemovePointWhichUsesCondition(this.myId);
            }
            if (name != "L" && name != "R" && name != "A") {
                myEntry.RemovePoint(MyId);
                // The last step unregisters from the parent's dependent map under this point's
                // side.
                myEntry.GetPoint(FromPoint, side).RemoveDependingPoint(name, side);
            }
        }

        /// <summary>
        /// Detaches only when the named condition is the one in use; the point then refreshes with
        /// its stored parameter.
        /// </summary>
        internal void DetachCondition(string cond) {
            if (UseCondition && PointCondition.ConditionName == cond) {
                this.PointCondition = null;
                Condition.Conditions.Instance.GetCondition(cond, side).RemovePointWhichUsesCondition(this.myId);
                this.Refresh();
            }
        }
    }


    /// <summary>
    /// Condition settings for a point. While UseCondition is true and the named condition holds,
    /// Refresh positions the point with Value and Lenght instead of its parameter.
    /// </summary>
    public class PointCondition {
        public string ConditionName { get; private set; }
        public double Value { get; private set; }
        public double Lenght { get; private set; }
        public bool UseCondition { get; private set; }

        /// <summary>
        /// Argument order is length, then value.
        /// </summary>
        public PointCondition(string name, double lenght, double value, bool useCondition) {
            ConditionName = name;
            Lenght = lenght;
            Value = value;
            UseCondition = useCondition;
        }

        public void ChangeConditionParameters(double lenght, double value, bool useCondition) {
            Lenght = lenght;
            Value = value;
            UseCondition = useCondition;
        }
    }

    /// <summary>
    /// Input for the Point constructor and EditPoint; defaults to empty strings and no parameter or
    /// condition.
    /// </summary>
    public class PointData : IActionData {
        public virtual string Prefix { get; set; }
        public virtual string Name { get; set; }
        public virtual DisplaySide Side { get; set; }
        public virtual string FromPoint { get; set; }
        public virtual PointParameter Parameter { get; set; }
        public virtual PointCondition MyCondition { get; set; }

        public PointData() {
            Prefix = FromPoint = Name = "";
            Parameter = null;
            MyCondition = null;
        }
    }
}
