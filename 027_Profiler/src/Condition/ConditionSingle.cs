/*
 * Evaluates one height comparison on one side of a station, between two named points or between a
 * point and the ground level, humus line or crown-of-the-road profile. The map dependingPoints
 * records which points in which stations use the condition: the add and remove methods keep it
 * current, UsedInStation reads it, and EditCondition and Delete walk it to refresh or detach the
 * affected stations. GetValue first moves any reference-line name into the second slot, then
 * either interpolates that profile at the point's X or reads both points, and passes the two
 * heights to CompareHeight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format066Holder;
using Profiler.Enums;

namespace Profiler.Condition
{
    /// <summary>
    /// Height comparison for single condition
    /// </summary>
    public class ConditionSingle : IConditionData
    {
        private string name; //name of the condition
        private string firstPointName; //first point name which is used for condition
        private string secondPointName; //second point name which is used for condition
        private DisplaySide side; //side of condition
        private ComparingProperties comparing;
        private Operations operation;
        /// <summary>
        /// Axis ID to station ID to point name to side. MIDDLE in the innermost value means the
        /// point of that name uses the condition on both sides.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<string, DisplaySide>>> dependingPoints;

        /// <summary>
        /// Constructor for raw condition: data not loaded
        /// </summary>
        /// <param name="name">Name of condition</param>
        /// <param name="side">Side of condition</param>
        /// <param name="comparing">Type of comparing</param>
        /// <param name="operation">Type of operation</param>
        /// <param name="firstPoint">First point of comparing</param>
        /// <param name="secondPoint">Second point of comparing</param>
        public ConditionSingle(string name, DisplaySide side, ComparingProperties comparing, Operations operation, string firstPoint, string secondPoint)
        {
            // A condition belongs to one side only, because GetValue reads points on that side and
            // FindYForX mirrors X for LEFT.
            if (side == DisplaySide.MIDDLE)
                throw new NotSupportedException();
            this.name = name;
            this.side = side;
            this.comparing = comparing;
            this.operation = operation;
            this.firstPointName = firstPoint;
            this.secondPointName = secondPoint;
            dependingPoints = new Dictionary<int, Dictionary<int, Dictionary<string, DisplaySide>>>();
        }

        /// <summary>
        /// Replaces the comparison and point names but keeps the name and side, then calls Refresh
        /// on every station recorded in dependingPoints.
        /// </summary>
        public void EditCondition(ComparingProperties properties, Operations operation, string p1, string p2)
        {
            comparing = properties;
            this.operation = operation;
            this.firstPointName = p1;
            this.secondPointName = p2;
            foreach (KeyValuePair<int, Dictionary<int, Dictionary<string, DisplaySide>>> axes in dependingPoints)
            {
                Axis axis = Provider.Instance.GetAxis(axes.Key);
                foreach (KeyValuePair<int, Dictionary<string, DisplaySide>> stations in axes.Value)
                {
                    axis.GetStation(new ID(axes.Key, stations.Key, "", DisplaySide.MIDDLE)).Refresh();
                }
            }
        }

        /// <summary>
        /// Compares two points
        /// </summary>
        /// <returns></returns>
        public bool GetValue(Construction.Station station)
        {
            string gl = "GroundLevel";
            string hl = "HumusLine";
            string cr = "CrownOfTheRoad";
            // The swap writes back to the fields, so FirstPoint and SecondPoint stay swapped after
            // the first evaluation, with the operation turned round (GroundLevel > P1 becomes
            // P1 < GroundLevel). This keeps a reference line always in the second slot.
            if (firstPointName == gl || firstPointName == hl || firstPointName == cr) //if first point is ground line swap values
            {
                string temp = this.firstPointName;
                this.firstPointName = this.secondPointName;
                this.secondPointName = temp;
                operation = operation == Operations.GREATER ? Operations.LESS : operation == Operations.LESS ? Operations.GREATER :
                    operation == Operations.GREATER_EQUAL ? Operations.LESS_EQUAL : operation == Operations.LESS_EQUAL ? Operations.GREATER_EQUAL : operation;
            }
            // A reference line in the second slot gives a point-to-profile comparison; otherwise
            // both names are read as points on this condition's side.
            if (secondPointName == gl || secondPointName == hl || secondPointName == cr) //Second point of comparing can be ground level or humus line
            {
                Format066Holder.Point2D point = station.GetPointForEdit(firstPointName, side).Position;
                List<Format066Holder.Point2D> glPoints = null;
                if (secondPointName == gl)
                    glPoints = station.GetGroundlevelPoints();
                else if (secondPointName == hl)
                    glPoints = station.GetHumuslinePoints();
                else
                {
                    glPoints = station.GetCrownOfTheRoadPoints();
                }

                // Only HEIGHT is handled; any other comparison falls through to the final return
                // false.
                switch (comparing)
                {
                    case ComparingProperties.HEIGHT:
                        return CompareHeight(point.Y, FindYForX(glPoints, point.X));
                }
            }
            else
            {
                Point2D point1 = station.GetPointPosition(firstPointName, side);
                Point2D point2 = station.GetPointPosition(secondPointName, side);

                switch (comparing)
                {
                    case ComparingProperties.HEIGHT:
                        //make integers, so it can be compared by equal easier
                        return CompareHeight(point1.Y, point2.Y);
                }
            }

            return false;
        }


        /// <summary>
        /// Interpolates linearly on a polyline whose points are taken in ascending X. Fewer than
        /// two points fail on the index access, and a null list throws ArgumentNullException.
        /// </summary>
        private double FindYForX(List<Point2D> points, double x)
        {
            if (points == null)
                throw new ArgumentNullException();


            int index = 0;
            // For LEFT the X is negated before the lookup, so a left point at X 2 is looked up at
            // -2 on the profile.
            if (side == DisplaySide.LEFT)
                x *= -1;
            // Outside the profile the first or last segment is extended: X below the first point
            // uses segment 0, and X at or past the last point uses the final segment.
            if (x < points[0].X)
                index = 0;
            else if (x >= points[points.Count - 1].X)
                index = points.Count - 2;
            else
            {
                // Picks the first segment whose right end lies beyond X; for example, X 3 on
                // points at X 0, 2 and 5 picks the segment from 2 to 5.
                for (int i = 0; i < points.Count - 1; i++)
                {
                    if (x < points[i + 1].X)
                    {
                        index = i;
                        break;
                    }
                }

            }
            double x1 = points[index].X;
            double x2 = points[index + 1].X;
            double y1 = points[index].Y;
            double y2 = points[index + 1].Y;

            double a = x2 - x1;
            // A zero-width segment is given width 0.0001 so the slope division never divides by
            // zero.
            a = a.IsZero() ? 0.0001 : a;
            double k = (y2 - y1) / a;
            // Example: points (0, 10) and (4, 12) give k 0.5 and q 10, so X 1 yields 10.5.
            double q = -k * x1 + y1;
            return k * x + q;
        }

        private bool CompareHeight(double y1, double y2)
        {
            // Heights are scaled by 1000 and truncated, so 1.2345 and 1.2341 both become 1234 and
            // count as EQUAL. Truncation goes toward zero, so -0.0005 and 0.0004 both become 0.
            int iY1 = (int)(y1 * 1000);
            int iY2 = (int)(y2 * 1000);
            switch (operation)
            {
                case Operations.EQUAL:
                    return iY1 == iY2;
                case Operations.GREATER:
                    return iY1 > iY2;
                case Operations.GREATER_EQUAL:
                    return iY1 >= iY2;
                case Operations.LESS:
                    return iY1 < iY2;
                case Operations.LESS_EQUAL:
                    return iY1 <= iY2;
                case Operations.NOT_EQUAL:
                    return iY1 != iY2;
                default:
                    // Any operation outside the six listed throws.
                    throw new Exception();
            }
        }

        /// <summary>
        /// Check if this condition is valid in this station
        /// Used when copying conditions from another station
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public bool ValidInStation(Construction.Station station)
        {
            string gl = "GroundLevel";
            string hl = "HumusLine";
            string cr = "CrownOfTheRoad";
            // Reference-line names always pass; any other name must resolve to a point on this
            // condition's side in the given station.
            if (firstPointName != gl &&
                firstPointName != hl &&
                firstPointName != cr &&
                station.GetPointForEdit(firstPointName, side) == null)
                return false;

            if (secondPointName != gl &&
                secondPointName != hl &&
                secondPointName != cr &&
                station.GetPointForEdit(secondPointName, side) == null)
                return false;

            return true;
        }

        /// <summary>
        /// This condition is used in this station, and it wont be deleted
        /// </summary>
        /// <param name="station"></param>
        /// <returns></returns>
        public bool UsedInStation(Construction.Station station)
        {
            // A missing axis or station entry means unused, and so does a station map that exists
            // but has become empty.
            if (!dependingPoints.ContainsKey(station.MyID.AxisID))
                return false;
            if (!dependingPoints[station.MyID.AxisID].ContainsKey(station.MyID.StationId))
                return false;
            return dependingPoints[station.MyID.AxisID][station.MyID.StationId].Count > 0;
        }

        /// <summary>
        /// Creates the nested maps as needed. A name already present is set to MIDDLE, so adding P1
        /// on LEFT and then P1 on RIGHT at the same station leaves one MIDDLE entry.
        /// </summary>
        public void AddPointWhichUsesCondition(ID id)
        {
            int axis = id.AxisID;
            int stat = id.StationId;
            string name = id.ObjectName;
            if (!dependingPoints.ContainsKey(axis))
            {
                dependingPoints.Add(axis, new Dictionary<int, Dictionary<string, DisplaySide>>());
                dependingPoints[axis].Add(stat, new Dictionary<string, DisplaySide>());
                dependingPoints[axis][stat].Add(name, id.ObjectSide);
                return;
            }

            if (!dependingPoints[axis].ContainsKey(stat))
            {
                dependingPoints[axis].Add(stat, new Dictionary<string, DisplaySide>());
                dependingPoints[axis][stat].Add(name, id.ObjectSide);
                return;
            }
            if (!dependingPoints[axis][stat].ContainsKey(name))
            {
                dependingPoints[axis][stat].Add(name, id.ObjectSide);
                return;
            }

            dependingPoints[axis][stat][name] = DisplaySide.MIDDLE;
        }

        public void RemovePointWhichUsesCondition(ID id)
        {
            try
            {
                // Any missing axis, station or name raises KeyNotFoundException, which the empty
                // catch below swallows, so removing an unrecorded point changes nothing.
                DisplaySide side = dependingPoints[id.AxisID][id.StationId][id.ObjectName];
                // Undoes the MIDDLE merge: removing LEFT from a MIDDLE entry leaves RIGHT, and
                // removing anything else leaves LEFT.
                if (side == DisplaySide.MIDDLE)
                {
                    if (id.ObjectSide == DisplaySide.LEFT)
                        dependingPoints[id.AxisID][id.StationId][id.ObjectName] = DisplaySide.RIGHT;
                    else
                        dependingPoints[id.AxisID][id.StationId][id.ObjectName] = DisplaySide.LEFT;
                    return;
                }
                // A one-sided entry is removed only when the sides match; the station map stays
                // even when empty, and UsedInStation then reports it as unused.
                if (side == id.ObjectSide)
                    dependingPoints[id.AxisID][id.StationId].Remove(id.ObjectName);
            }
            catch (Exception)
            {

            }



        }

        #region IConditionData

        public string Name { get { return name; } }
        public string FirstPoint { get { return firstPointName; } }
        public string SecondPoint { get { return secondPointName; } }
        public DisplaySide Side { get { return side; } }
        public ComparingProperties Comparing { get { return comparing; } }
        public Operations Operation { get { return operation; } }
        /// <summary>
        /// Returns the same field as Comparing.
        /// </summary>
        public ComparingProperties Properties { get { return comparing; } }

        #endregion IConditionData

        internal void DeleteConditionInStation(Construction.Station station)
        {
            // Indexes the map directly, so a station that is not recorded throws
            // KeyNotFoundException; DetachCondition is called by name once for each recorded
            // point.
            foreach (KeyValuePair<string, DisplaySide> points in dependingPoints[station.MyID.AxisID][station.MyID.StationId])
            {
                station.DetachCondition(this.name);
            }
        }

        /// <summary>
        /// True only when the name matches either point and the side equals this condition's side,
        /// which is LEFT or RIGHT because the constructor rejects MIDDLE.
        /// </summary>
        internal bool IsPointUsed(string name, DisplaySide side)
        {
            if (name == firstPointName || name == secondPointName)
            {
                if (side == this.side)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Visits every station recorded in dependingPoints, detaches the condition from each
        /// recorded point, then refreshes that station once.
        /// </summary>
        internal void Delete()
        {
            foreach (KeyValuePair<int, Dictionary<int, Dictionary<string, DisplaySide>>> axes in dependingPoints)
            {
                Axis axis = Provider.Instance.GetAxis(axes.Key);
                foreach (KeyValuePair<int, Dictionary<string, DisplaySide>> stations in axes.Value)
                {
                    Construction.Station station = axis.GetStation(new ID(axes.Key, stations.Key, "", DisplaySide.MIDDLE));

                    // The loop walks a copy of the inner map, so changes to the original made
                    // while points are detached do not disturb the enumeration.
                    foreach (KeyValuePair<string, DisplaySide> points in new Dictionary<string,DisplaySide>(stations.Value))
                    {
                       // The stored side, which may be MIDDLE, is passed to the point lookup
                       // unchanged.
                       Construction.Point point = (Construction.Point)station.GetPointForEdit(points.Key, points.Value);
                        point.DetachCondition(name);
                    }
                    station.Refresh();
                }
            }
        }
    }
}
