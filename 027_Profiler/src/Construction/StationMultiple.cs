/*
 * Presents the stations currently selected as one station that can be drawn and edited as a whole.
 * ApplyNewSelection fills name lists per kind and per side from the first selected station, then
 * narrows them to the names every other selected station also has. These lists are the shared
 * state that every later read, draw and delete consults. Edits, deletions, level lines and flag
 * changes are forwarded to each selected station, while reads, drawing, bounds and saving go to
 * the first one, filtered through the lists. The lists are created only by ApplyNewSelection, so
 * it has to run before any member that touches them.
 */
using Profiler.Enums;
using Profiler.Select;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Profiler.Construction {
    /// <summary>
    /// Stands in for all selected stations at once; with nothing selected, nearly every member
    /// returns early with null, false or a fixed default.
    /// </summary>
    public class StationMultiple : Station {
        /// <summary>
        /// Reference station for reads and drawing; null when the selection list is null or empty,
        /// which is the guard most members check first.
        /// </summary>
        private Station first {
            get {
                if (selectedStations == null || selectedStations.Count == 0)
                    return null;
                return selectedStations[0];
            }
        }
        /// <summary>
        /// Read from Selection on every access, so a changed selection is seen here at once, while
        /// the name lists keep the old contents until ApplyNewSelection runs again.
        /// </summary>
        private List<Station> selectedStations {
            get {
                return Selection.SelectedStations;
            }
        }

        /// <summary>
        /// Registers on the multiple axis as station 1, with an empty name on the middle side.
        /// </summary>
        public StationMultiple() : base(new ID(Provider.MultipleAxis.MyId, 1, "", DisplaySide.MIDDLE), Provider.MultipleAxis) {
            usedNames = new Dictionary<string, DisplaySide>();
        }

        /// <summary>
        /// Names of points, lines and arcs shared by the whole selection, per side. Points have
        /// left, right and middle lists; lines and arcs have only left and right, so indexing them
        /// with MIDDLE throws KeyNotFoundException.
        /// </summary>
        private Dictionary<DisplaySide, List<string>> points;
        private Dictionary<DisplaySide, List<string>> lines;
        private Dictionary<DisplaySide, List<string>> arcs;
        private List<string> polylines;
        /// <summary>
        /// The *ByAdded dictionaries hold the same names as IDs with axis and station set to 0, and
        /// every value is null; they exist for their insertion order, which GetAll* walks to return
        /// objects in the order they were added.
        /// </summary>
        private OrderedDictionary pointsByAdded {
            get;
            set;
        }
        private OrderedDictionary linesByAdded;
        private OrderedDictionary arcsByAdded;
        private OrderedDictionary polylinesByAdded;
        protected Dictionary<string, DisplaySide> usedNames {
            get;
            set;
        }
        /// <summary>
        /// Rebuilds every list from scratch for the current selection. Example: the first station
        /// has left points A, B and C, the second A and C, the third only C; the left list goes
        /// A,B,C, then A,C, then C, and B and then A are removed from pointsByAdded along the way.
        /// With no selection, all collections end up empty.
        /// </summary>
        public void ApplyNewSelection() {
            points = new Dictionary<DisplaySide, List<string>>();
            points.Add(DisplaySide.LEFT, new List<string>());
            points.Add(DisplaySide.RIGHT, new List<string>());
            points.Add(DisplaySide.MIDDLE, new List<string>());
            lines = new Dictionary<DisplaySide, List<string>>();
            lines.Add(DisplaySide.LEFT, new List<string>());
            lines.Add(DisplaySide.RIGHT, new List<string>());
            arcs = new Dictionary<DisplaySide, List<string>>();
            arcs.Add(DisplaySide.LEFT, new List<string>());
            arcs.Add(DisplaySide.RIGHT, new List<string>());
            polylines = new List<string>();
            pointsByAdded = new OrderedDictionary();
            linesByAdded = new OrderedDictionary();
            arcsByAdded = new OrderedDictionary();
            polylinesByAdded = new OrderedDictionary();
            // Set after the first station has seeded the lists; every later station only narrows
            // them.
            bool firstStation = false;
            foreach(Station station in selectedStations) {
                if(!firstStation) {
                    firstStation = true;
                    // Each point goes to the list of its own side, so one station can fill all
                    // three point lists.
                    foreach(Point p in station.GetAllPoints()) {
                        points[p.Side].Add(p.Name);
                        pointsByAdded.Add(new ID(0, 0,p.Name, p.Side), null);
                    }
                    foreach(Line l in station.GetAllLines()) {
                        lines[l.Side].Add(l.Name);
                        linesByAdded.Add(new ID(0, 0, l.Name, l.Side), null);
                    }
                    foreach(Arc a in station.GetAllArcs()) {
                        arcs[a.Side].Add(a.Name);
                        arcsByAdded.Add(new ID(0, 0, a.Name, a.Side), null);
                    }
                    foreach(Polyline p in station.GetAllPolylines()) {
                        polylines.Add(p.Name);
                        // Polylines have no side; they are keyed under MIDDLE so removals
                        // elsewhere can build the same ID.
                        polylinesByAdded.Add(new ID(0, 0, p.Name, DisplaySide.MIDDLE), null);
                    }
                } else {
                    // The plain lists and the *ByAdded dictionaries are narrowed together, so
                    // GetAll* only returns objects present in every selected station.
                    List<string> elements = new List<string>();
                    // Each kind and side is filtered into a new list instead of edited in place,
                    // because removing from a List while a foreach enumerates it throws.
                    foreach(string name in points[DisplaySide.LEFT]) {
                        if(station.GetPointForEdit(name, DisplaySide.LEFT) != null)
                            elements.Add(name);
                        else
                            pointsByAdded.Remove(new ID(0, 0, name, DisplaySide.LEFT));
                    }
                    points[DisplaySide.LEFT] = elements;
                    elements = new List<string>();
                    foreach(string name in points[DisplaySide.RIGHT]) {
                        if(station.GetPointForEdit(name, DisplaySide.RIGHT) != null)
                            elements.Add(name);
                        else
                            pointsByAdded.Remove(new ID(0, 0, name, DisplaySide.RIGHT));
                    }
                    points[DisplaySide.RIGHT] = elements;
                    elements = new List<string>();
                    foreach(string name in points[DisplaySide.MIDDLE]) {
                        if(station.GetPointForEdit(name, DisplaySide.MIDDLE) != null)
                            elements.Add(name);
                        else
                            pointsByAdded.Remove(new ID(0, 0, name, DisplaySide.MIDDLE));
                    }
                    points[DisplaySide.MIDDLE] = elements;
                    elements = new List<string>();
                    foreach(string name in lines[DisplaySide.LEFT]) {
                        if(station.GetLineForEdit(name, DisplaySide.LEFT) != null)
                            elements.Add(name);
                        else
                            linesByAdded.Remove(new ID(0, 0, name, DisplaySide.LEFT));
                    }
                    lines[DisplaySide.LEFT] = elements;
                    elements = new List<string>();
                    foreach(string name in lines[DisplaySide.RIGHT]) {
                        if(station.GetLineForEdit(name, DisplaySide.RIGHT) != null)
                            elements.Add(name);
                        else
                            linesByAdded.Remove(new ID(0, 0, name, DisplaySide.RIGHT));
                    }
                    lines[DisplaySide.RIGHT] = elements;
                    elements = new List<string>();
                    foreach(string name in arcs[DisplaySide.LEFT]) {
                        if(station.GetArcForEdit(name, DisplaySide.LEFT) != null)
                            elements.Add(name);
                        else
                            arcsByAdded.Remove(new ID(0, 0, name, DisplaySide.LEFT));
                    }
                    arcs[DisplaySide.LEFT] = elements;
                    elements = new List<string>();
                    foreach(string name in arcs[DisplaySide.RIGHT]) {
                        if(station.GetArcForEdit(name, DisplaySide.RIGHT) != null)
                            elements.Add(name);
                        else
                            arcsByAdded.Remove(new ID(0, 0, name, DisplaySide.RIGHT));
                    }
                    arcs[DisplaySide.RIGHT] = elements;
                    elements = new List<string>();
                    // Polylines are looked up by name alone, matching their single list without
                    // sides.
                    foreach(string name in polylines) {
                        if(station.GetPolylineForEdit(name) != null)
                            elements.Add(name);
                        else
                            polylinesByAdded.Remove(new ID(0, 0, name, DisplaySide.MIDDLE));
                    }
                    polylines = elements;
                }
            }
        }

        /// <summary>
        /// Bounds of the first selected station, or the fixed corner (-2,-2) when nothing is
        /// selected; MaxValues pairs it with (2,2).
        /// </summary>
        internal override Format066Holder.Point2D MinValues() {
            if(first == null)
                return new Format066Holder.Point2D(-2,-2);
            return first.MinValues();
        }

        internal override Format066Holder.Point2D MaxValues() {
            if(first == null)
                return new Format066Holder.Point2D(2,2);
            return first.MaxValues();
        }

        /// <summary>
        /// Draws only names present in the lists, taking each object from the first station, so an
        /// object that some selected station lacks is not shown.
        /// </summary>
        public override void Draw(Drawing.IDrawer drawer) {
            if(first == null)
                return;
            // In level-line display mode only the first station's level lines are drawn and all
            // construction objects are skipped.
            if(Provider.Instance.Displayed == DisplayedOptions.LEVELLINES) {
                first.StationLevel.Draw(drawer);
                return;
            }
            // DrawBoth turns on both outer sides as well as the middle block further down;
            // DrawLeft or DrawRight alone shows just that side.
            if(Drawing.ConstructionDrawingOptions.DrawLeft || Drawing.ConstructionDrawingOptions.DrawBoth) {
                DisplaySide side = DisplaySide.LEFT;
                if(Drawing.ConstructionDrawingOptions.DrawPoints)
                    foreach(string name in points[side])
                        ((Point)first.GetPointForEdit(name, DisplaySide.LEFT)).Draw(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLines)
                    foreach(string name in lines[side])
                        ((Line)first.GetLineForEdit(name, DisplaySide.LEFT)).Draw(drawer);
                // Each arc is drawn together with the first station's point of the same name and
                // side.
                if(Drawing.ConstructionDrawingOptions.DrawArcs)
                    foreach(string name in arcs[side]) {
                        ((Arc)first.GetArcForEdit(name, DisplaySide.LEFT)).Draw(drawer);
                        ((Point)first.GetPointForEdit(name, DisplaySide.LEFT)).Draw(drawer);
                    }
                // Labels are issued only after points, lines and arcs of the side have been drawn.
                if(Drawing.ConstructionDrawingOptions.DrawLabelsPoints)
                    foreach(string name in points[side])
                        ((Point)first.GetPointForEdit(name, DisplaySide.LEFT)).DrawLabel(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsLines)
                    foreach(string name in lines[side])
                        ((Line)first.GetLineForEdit(name, DisplaySide.LEFT)).DrawLabel(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsArcs)
                    foreach(string name in arcs[side]) {
                        ((Arc)first.GetArcForEdit(name, DisplaySide.LEFT)).DrawLabel(drawer);
                        ((Point)first.GetPointForEdit(name, DisplaySide.LEFT)).DrawLabel(drawer);
                    }
            }
            if(Drawing.ConstructionDrawingOptions.DrawRight || Drawing.ConstructionDrawingOptions.DrawBoth) {
                DisplaySide side = DisplaySide.RIGHT;
                if(Drawing.ConstructionDrawingOptions.DrawPoints)
                    foreach(string name in points[side])
                        ((Point)first.GetPointForEdit(name, DisplaySide.RIGHT)).Draw(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLines)
                    foreach(string name in lines[side])
                        ((Line)first.GetLineForEdit(name, DisplaySide.RIGHT)).Draw(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawArcs)
                    foreach(string name in arcs[side]) {
                        ((Arc)first.GetArcForEdit(name, DisplaySide.RIGHT)).Draw(drawer);
                        ((Point)first.GetPointForEdit(name, DisplaySide.RIGHT)).Draw(drawer);
                    }
                if(Drawing.ConstructionDrawingOptions.DrawLabelsPoints)
                    foreach(string name in points[side])
                        ((Point)first.GetPointForEdit(name, DisplaySide.RIGHT)).DrawLabel(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsLines)
                    foreach(string name in lines[side])
                        ((Line)first.GetLineForEdit(name, DisplaySide.RIGHT)).DrawLabel(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsArcs)
                    foreach(string name in arcs[side]) {
                        ((Arc)first.GetArcForEdit(name, DisplaySide.RIGHT)).DrawLabel(drawer);
                        ((Point)first.GetPointForEdit(name, DisplaySide.RIGHT)).DrawLabel(drawer);
                    }
            }
            // The middle side carries only points and polylines and is drawn only under DrawBoth.
            if(Drawing.ConstructionDrawingOptions.DrawBoth) {
                DisplaySide side = DisplaySide.MIDDLE;
                if(Drawing.ConstructionDrawingOptions.DrawPoints) {
                    foreach(string name in points[side]) {
                        ((Point)first.GetPointForEdit(name, DisplaySide.MIDDLE)).Draw(drawer);
                    }
                }
                if(Drawing.ConstructionDrawingOptions.DrawPolylines)
                    foreach(string name in polylines)
                        ((Polyline)first.GetPolylineForEdit(name)).Draw(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsPoints)
                    foreach(string name in points[side])
                        ((Point)first.GetPointForEdit(name, DisplaySide.MIDDLE)).DrawLabel(drawer);
                if(Drawing.ConstructionDrawingOptions.DrawLabelsPolylines)
                    foreach(string name in polylines)
                        ((Polyline)first.GetPolylineForEdit(name)).DrawLabel(drawer);
            }
            // Ground level and humus line come from the first station's level data and are drawn
            // whatever side options are set.
            if(Drawing.ConstructionDrawingOptions.DrawGroundLevel)
                first.StationLevel.DrawGroundLevel(drawer);
            if(Drawing.ConstructionDrawingOptions.DrawHumusLine)
                first.StationLevel.DrawHumusLine(drawer);

        }
        /// <summary>
        /// Passes the ID list on to the first selected station; an empty list draws nothing.
        /// </summary>
        public override void Draw(Drawing.IDrawer drawer, List<ID> objects) {
            if(first == null)
                return;
            foreach(ID o in objects) {
                first.Draw(drawer, objects);
            }
        }

        /// <summary>
        /// A name is allowed only if every selected station allows it on that side; with no
        /// selection nothing is allowed.
        /// </summary>
        public override bool IsNameAllowed(string name, DisplaySide side) {
            if(first == null)
                return false;
            foreach(Station s in selectedStations) {
                if(!s.IsNameAllowed(name, side))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Refresh, condition detaching and the per-object flag changes further down are forwarded
        /// unchanged to every selected station.
        /// </summary>
        public override void Refresh() {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.Refresh();
        }

        internal override void DetachCondition(string condition) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.DetachCondition(condition);
        }

        /// <summary>
        /// Adds the object to each selected station, then records its name so it becomes visible
        /// through this view: in the list of its kind and side, and at the end of the matching
        /// *ByAdded order.
        /// </summary>
        public override void AddConstructionObject(IActionData data) {
            if(first == null)
                return;
            foreach(Station s in selectedStations) {
                s.AddConstructionObject(data);
            }
            // Data of none of these four kinds is still forwarded to the stations but not tracked
            // here.
            PointData pdata = data as PointData;
            LineData ldata = data as LineData;
            ArcData adata = data as ArcData;
            PolylineData plidata = data as PolylineData;
            if(pdata != null) {
                points[pdata.Side].Add(pdata.Name);
                pointsByAdded.Add(new ID(0, 0, pdata.Name, pdata.Side), null);
            }
            if(ldata != null) {
                lines[ldata.Side].Add(ldata.Name);
                linesByAdded.Add(new ID(0, 0, ldata.Name, ldata.Side), null);
            }
            if(adata != null) {
                arcs[adata.Side].Add(adata.Name);
                arcsByAdded.Add(new ID(0, 0, adata.Name, adata.Side), null);
            }
            if(plidata != null) {
                polylines.Add(plidata.Name);
                polylinesByAdded.Add(new ID(0, 0, plidata.Name, DisplaySide.MIDDLE), null);
            }
        }

        /// <summary>
        /// Edits change objects but not their names, so the lists are left as they are.
        /// </summary>
        public override void EditConstructionObject(IActionData data) {
            if(first == null)
                return;
            foreach(Station s in selectedStations) {
                s.EditConstructionObject(data);
            }
        }

        /// <summary>
        /// Removes the name from the lists, deletes the object in every selected station, then
        /// checks the remaining tracked names against the first station and drops those it no
        /// longer holds.
        /// </summary>
        public override void DeleteConstructionObject(string name, DisplaySide side) {
            if(first == null)
                return;
            // The type has to be read before the stations delete the object, since afterwards the
            // first station would no longer find it.
            ObjectType type = first.GetConstructionObjectType(new ID(first.MyID.AxisID, first.MyID.StationId, name, side));
            switch(type) {
                case ObjectType.POINT:
                    points[side].Remove(name);
                    pointsByAdded.Remove(new ID(0, 0, name, side));
                    break;
                case ObjectType.LINE:
                    lines[side].Remove(name);
                    linesByAdded.Remove(new ID(0, 0, name, side));
                    break;
                case ObjectType.ARC:
                    arcs[side].Remove(name);
                    arcsByAdded.Remove(new ID(0, 0, name, side));
                    break;
                case ObjectType.POLYLINE:
                    polylines.Remove(name);
                    polylinesByAdded.Remove(new ID(0, 0, name, DisplaySide.MIDDLE));
                    break;
            }
            foreach(Station s in selectedStations) {
                s.DeleteConstructionObject(name, side);
            }
            // After a point or arc delete, middle points, points on that side, lines and arcs on
            // an outer side, and all polylines are checked again; after a line delete only
            // polylines are. Gone names are collected first and removed afterwards so no list
            // changes while it is enumerated.
            switch(type) {
                case ObjectType.POINT:
                case ObjectType.ARC:
                    List<string> values = new List<string>();
                    // Middle points are filtered again even when the delete was on an outer side.
                    foreach(string n in points[DisplaySide.MIDDLE]) {
                        if(first.GetPointForEdit(n, DisplaySide.MIDDLE) != null)
                            values.Add(n);
                    }
                    points[DisplaySide.MIDDLE] = values;
                    values = new List<string>();
                    foreach(string n in points[side]) {
                        if(first.GetPointForEdit(n, side) == null)
                            values.Add(n);
                    }
                    foreach(string n in values) {
                        pointsByAdded.Remove(new ID(0, 0, n, side));
                        points[side].Remove(n);
                    }
                    // Lines and arcs have no middle lists, so this step is skipped for a
                    // middle-side delete.
                    if(side != DisplaySide.MIDDLE) {
                        values = new List<string>();
                        foreach(string n in lines[side]) {
                            if(first.GetLineForEdit(n, side) == null)
                                values.Add(n);
                        }
                        foreach(string n in values) {
                            linesByAdded.Remove(new ID(0, 0, n, side));
                            lines[side].Remove(n);
                        }
                        values = new List<string>();
                        foreach(string n in arcs[side]) {
                            if(first.GetArcForEdit(n, side) == null)
                                values.Add(n);
                        }
                        foreach(string n in values) {
                            arcsByAdded.Remove(new ID(0, 0, n, side));
                            arcs[side].Remove(n);
                        }
                    }
                    values = new List<string>();
                    foreach(string n in polylines) {
                        if(first.GetPolylineForEdit(n) == null)
                            values.Add(n);
                    }
                    foreach(string n in values) {
                        polylinesByAdded.Remove(new ID(0, 0, n, DisplaySide.MIDDLE));
                        polylines.Remove(n);
                    }
                    break;
                // Reuses the values variable declared in the section above, since all sections of
                // one switch share a single scope.
                case ObjectType.LINE:
                    values = new List<string>();
                    foreach(string n in polylines) {
                        if(first.GetPolylineForEdit(n) == null)
                            values.Add(n);
                    }
                    foreach(string n in values) {
                        polylinesByAdded.Remove(new ID(0, 0, n, DisplaySide.MIDDLE));
                        polylines.Remove(n);
                    }
                    break;
            }
        }


        /// <summary>
        /// Empties every list and order, then each selected station. The lists are cleared, not
        /// replaced, so they must already exist from ApplyNewSelection.
        /// </summary>
        public override void Clear() {
            points[DisplaySide.LEFT].Clear();
            points[DisplaySide.RIGHT].Clear();
            points[DisplaySide.MIDDLE].Clear();
            lines[DisplaySide.LEFT].Clear();
            lines[DisplaySide.RIGHT].Clear();
            arcs[DisplaySide.LEFT].Clear();
            arcs[DisplaySide.RIGHT].Clear();
            polylines.Clear();
            pointsByAdded.Clear();
            linesByAdded.Clear();
            arcsByAdded.Clear();
            polylinesByAdded.Clear();
            // Clear does not use the first guard, so the selection list is checked for null here.
            if(selectedStations != null)
                foreach(Station station in selectedStations) {
                    station.Clear();
                }
        }

        /// <summary>
        /// Polyline application and both level-line overloads go to every selected station; level
        /// lines are not tracked in the name lists.
        /// </summary>
        internal override void ApplyPolyline(ID data) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.ApplyPolyline(data);
        }

        public override void AddNewLevelline(int level, List<Format066Holder.Point2D> points) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.AddNewLevelline(level, points);
        }
        public override void AddNewLevelline(int level, List<Format066Holder.Point2D> points, string name) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.AddNewLevelline(level, points, name);
        }


        internal override void PointDrawLabelChanged(ID id, bool draw, bool label) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.PointDrawLabelChanged(id, draw, label);
        }

        internal override void LineDrawLabelChanged(ID id, bool draw, bool label) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.LineDrawLabelChanged(id, draw, label);
        }

        internal override void ArcDrawLabelChanged(ID id, bool draw, bool label) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.ArcDrawLabelChanged(id, draw, label);
        }

        internal override void PolylineDrawLabelChanged(ID id, bool draw, bool label) {
            if(first == null)
                return;
            foreach(Station s in selectedStations)
                s.PolylineDrawLabelChanged(id, draw, label);
        }
        /// <summary>
        /// Returns the first station's points in pointsByAdded order: the first station's own
        /// order, then later additions, minus removed names. Null with no selection.
        /// </summary>
        public override List<IPointData> GetAllPoints() {
            if(first == null)
                return null;
            List<IPointData> result = new List<IPointData>();
            foreach(DictionaryEntry entry in pointsByAdded) {
                ID key = (ID)entry.Key;
                result.Add(first.GetPointForEdit(key.ObjectName, key.ObjectSide));
            }
            return result;
        }

        /// <summary>
        /// Lines, arcs and polylines below follow the same pattern as points, each walking its own
        /// *ByAdded order.
        /// </summary>
        public override List<ILineData> GetAllLines() {
            if(first == null)
                return null;
            List<ILineData> result = new List<ILineData>();
            foreach(DictionaryEntry entry in linesByAdded) {
                ID key = (ID)entry.Key;
                result.Add(first.GetLineForEdit(key.ObjectName, key.ObjectSide));
            }
            return result;
        }

        public override List<IArcData> GetAllArcs() {
            if(first == null)
                return null;
            List<IArcData> result = new List<IArcData>();
            foreach(DictionaryEntry entry in arcsByAdded) {
                ID key = (ID)entry.Key;
                result.Add(first.GetArcForEdit(key.ObjectName, key.ObjectSide));
            }
            return result;
        }

        public override List<IPolylineData> GetAllPolylines() {
            if(first == null)
                return null;
            List<IPolylineData> result = new List<IPolylineData>();
            foreach(DictionaryEntry entry in polylinesByAdded) {
                ID key = (ID)entry.Key;
                result.Add(first.GetPolylineForEdit(key.ObjectName));
            }
            return result;
        }

        /// <summary>
        /// Returns null for a name not shared by the whole selection, even when the first station
        /// has it.
        /// </summary>
        public override IPointData GetPointForEdit(string name, DisplaySide side) {
            if(first == null)
                return null;
            if(!points[side].Contains(name))
                return null;
            return first.GetPointForEdit(name, side);
        }

        /// <summary>
        /// MIDDLE is rejected before the lookup because lines has no middle list.
        /// </summary>
        public override ILineData GetLineForEdit(string name, DisplaySide side) {
            if(first == null)
                return null;
            if(side == DisplaySide.MIDDLE)
                return null;
            if(!lines[side].Contains(name))
                return null;
            return first.GetLineForEdit(name, side);
        }

        /// <summary>
        /// Arcs have no middle list either, so MIDDLE is rejected the same way.
        /// </summary>
        public override IArcData GetArcForEdit(string name, DisplaySide side) {
            if(first == null)
                return null;
            if(side == DisplaySide.MIDDLE)
                return null;
            if(!arcs[side].Contains(name))
                return null;
            return first.GetArcForEdit(name, side);
        }

        /// <summary>
        /// Polylines are found by name only and must be in the shared list.
        /// </summary>
        public override IPolylineData GetPolylineForEdit(string name) {
            if(first == null)
                return null;
            if(!polylines.Contains(name))
                return null;
            return first.GetPolylineForEdit(name);
        }

        /// <summary>
        /// Positions, condition use, point positions, level-line point sets and saving all come
        /// from the first selected station only.
        /// </summary>
        public override List<Format066Holder.Point2D> GetPositionsOfPLAPObject(ID id) {
            if(first == null)
                return null;
            return first.GetPositionsOfPLAPObject(id);
        }

        public override bool IsConditionUsed(string name) {
            if(first == null)
                return false;
            return first.IsConditionUsed(name);
        }

        public override Format066Holder.Point2D GetPointPosition(String p, DisplaySide side) {
            if(first == null)
                return null;
            return first.GetPointPosition(p, side);
        }

        /// <summary>
        /// Reads the file once and loads it only into the first selected station.
        /// </summary>
        internal override void LoadConstruction(string fileName) {
            if(first == null)
                return;
            var xml = Construction.LoadConstructionFile(fileName);
            selectedStations[0].LoadConstruction(xml, fileName);
        }

        internal override void SaveConstruction(string file) {
            if(first == null)
                return;
            first.SaveConstruction(file);
        }

        public override List<Format066Holder.Point2D> GetCrownOfTheRoadPoints() {
            if(first == null)
                return null;
            return first.GetCrownOfTheRoadPoints();
        }


        public override List<Format066Holder.Point2D> GetGroundlevelPoints() {
            if(first == null)
                return null;
            return first.GetGroundlevelPoints();
        }

        public override List<Format066Holder.Point2D> GetHumuslinePoints() {
            if(first == null)
                return null;
            return first.GetHumuslinePoints();
        }
    }
}
