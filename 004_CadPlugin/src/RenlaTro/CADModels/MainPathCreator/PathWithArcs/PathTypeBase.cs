/*
 * Tracks which role each main path point plays, using a nullable per-point type array (the mask)
 * that derived path types fill through their abstract selection rules. InitializePoints must run
 * first: it stores the main points, sizes the mask with every entry unassigned and lets the
 * subclass return its default points. Selection, unselection, state rollback and auto-filling all
 * go through setMask, so every change raises PointChanged. Terrain points are matched to main
 * points by XY position. ExtractSegments and GetElementIndex turn assigned points and a path
 * parameter into segments and element indices for subclasses.
 */
namespace CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs
{
    using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
    using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PathTypes;
    using CadPlugin.RenlaTro.CADModels.MainPathCreator.PathWithArcs.PointSelections;
    using MyUtilities.MathUtils;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    public abstract class PathTypeBase : IPathType, ILoadedPointsManager, IPointsRuleCheck
    {
        /// <summary>
        /// Pairs a position with its assigned type; ExtractSegments consumes arrays of these in
        /// path order.
        /// </summary>
        protected class PipePoint
        {
            public Point3d Point { get; set; }

            public SupportedPoint PointType { get; set; }
        }

        public abstract SupportedPoint MainPointType { get; }

        public abstract int MinimumPointsCount { get; }

        public int NumberOfPoints { get; private set; }

        public event Action<PointTypeChangedEventArgs> PointChanged;

        protected abstract IEnumerable<DefaultPoint> Initialize();

        public abstract bool CanUserSelectPoint(int index, SupportedPoint pt);

        public abstract bool CanUserUnselectPoint(int index);

        public abstract IEnumerable<ILoadedPoints> ProcessPoints();

        public abstract List<RuleCheckItem> CheckCurrentState();

        public abstract void AutoAssign();

        public abstract bool IsPointCountValid(int pointCount);

        /// <summary>
        /// Read-only view of the mask for subclasses; changes go through setMask so that listeners
        /// are notified.
        /// </summary>
        protected IEnumerable<SupportedPoint?> maskCollection => mask;

        protected SupportedPoint? getMask(int index) => mask[index];

        protected PointSelectionStateBase currentState { get; set; }

        /// <summary>
        /// One entry per main point, with null meaning not yet assigned; it stays null until
        /// InitializePoints creates it, so members that read it need that call first.
        /// </summary>
        private SupportedPoint?[] mask = null;
        protected bool maskInitialized = false;
        protected List<Point3d> mainPoints { get; set; }
        /// <summary>
        /// Parallel to mainPoints: holds the matched terrain point per index, or null where none
        /// matched.
        /// </summary>
        protected List<Point3d?> terrainPoints { get; set; }
        public virtual string PointToSelect { get; } = "SMP";
        public bool TerrainPointsUsed { get; set; } = false;

        /// <summary>
        /// Filled once by the constructor with the three selection states; SetState looks states up
        /// here, so any other state value throws KeyNotFoundException.
        /// </summary>
        protected Dictionary<PointSelectionState, PointSelectionStateBase> allStates { get; } =
            new Dictionary<PointSelectionState, PointSelectionStateBase>();

        private protected PathTypeBase()
        {
            allStates.Add(PointSelectionState.MainPoint, new PointStateMain());
            allStates.Add(PointSelectionState.LhpPoint, new PointStateLHP());
            allStates.Add(PointSelectionState.KmpPoint, new PointStateKMP());
        }

        public void SetState(PointSelectionState state)
        {
            // On the first call there is no current state, so the previous state is taken as
            // MainPoint.
            PointSelectionState oldState = currentState?.State ?? PointSelectionState.MainPoint;
            currentState = allStates[state];
            StateChanged(oldState, state);
        }

        protected virtual void StateChanged(PointSelectionState old, PointSelectionState newState)
        {
            // Relies on the enum's numeric order: staying in a state or moving to a later one
            // keeps every assignment, and only moving back clears the types belonging to the
            // abandoned states.
            if (old <= newState)
                return;

            if (newState == PointSelectionState.LhpPoint)
                removePoints(SupportedPoint.KMP);

            // Going back to MainPoint drops both KMP and LHP choices, so the later states start
            // from an empty selection.
            if (newState == PointSelectionState.MainPoint)
            {
                removePoints(SupportedPoint.KMP);
                removePoints(SupportedPoint.LHP);
            }
        }

        protected void setMask(int index, SupportedPoint? newType)
        {
            var old = mask[index];
            mask[index] = newType;
            // Every mask change, including a reset to null, passes through here so listeners
            // receive the index, the old type and the new type.
            PointChanged?.Invoke(new PointTypeChangedEventArgs(index, old, newType));
        }

        IEnumerable<DefaultPoint> IPointsRuleCheck.InitializePoints(IEnumerable<Point3d> points)
        {
            mainPoints = points.ToList();
            NumberOfPoints = mainPoints.Count;
            // A fresh mask discards all previous assignments; Initialize runs after it so the
            // subclass can already read and set the mask.
            mask = Enumerable.Repeat(default(SupportedPoint?), mainPoints.Count).ToArray();
            maskInitialized = true;
            return Initialize();
        }

        bool IPointsRuleCheck.TrySetSmpFromDMP(IEnumerable<Point3d> terrain)
        {
            if (mainPoints == null)
                throw new InvalidOperationException("Main points not set!");

            // Indices selected as SMP during this call, kept so they can be unselected if a later
            // terrain point fails.
            var indexesForResetIfNeed = new List<int>();
            bool success = true;
            Point3d?[] terrainPts = new Point3d?[mainPoints.Count];
            foreach (Point3d terrainPt in terrain)
            {
                for (int i = 0; i < mainPoints.Count; i++)
                {
                    Point3d pt = mainPoints[i];
                    // Positions match when their XY distance is below 0.0001; height is ignored,
                    // so a terrain point matches the main point directly above or below it.
                    if (pt.GetAs2d().GetVectorTo(terrainPt.GetAs2d()).Length < 0.0001)
                    {
                        var item = getMask(i);
                        if (item != null) // mask already set
                        {
                            // An already assigned point may take a terrain point only if it is
                            // NONE or SMP2; any other type aborts the whole call.
                            if (item == SupportedPoint.NONE || item == SupportedPoint.SMP2) { } else
                            {
                                success = false;
                                break;
                            }
                        }
                        else // selectable
                        {
                            int idx = i;
                            // If the next main point sits at the same XY position, the SMP goes to
                            // that later index instead; for example, coincident points 4 and 5
                            // give SMP at 5.
                            if (idx + 1 < mainPoints.Count)
                            {
                                if (mainPoints[idx + 1].GetAs2d().GetVectorTo(terrainPt.GetAs2d()).Length < 0.0001)
                                    idx++;
                            }

                            if (CanUserSelectPoint(idx, SupportedPoint.SMP))
                            {
                                ((IPointsRuleCheck)this).SelectIndex(idx, SupportedPoint.SMP);
                                indexesForResetIfNeed.Add(idx);
                            }
                            else
                                success = false;
                        }

                        // The terrain point is recorded at the first matching index i, even when
                        // the selection went to i + 1.
                        if (success)
                            terrainPts[i] = terrainPt;

                        // Only the first matching main point is used for each terrain point; a
                        // terrain point that matches no main point is skipped without failing.
                        break;
                    }
                }
                if (!success)
                    break;
            }

            // Only SMP selections made in this call are undone; earlier assignments stay, and
            // terrainPoints becomes null.
            if (!success)
            {
                foreach (var idx in indexesForResetIfNeed)
                    ((IPointsRuleCheck)this).UnselectIndex(idx);
            }

            terrainPoints = success ? terrainPts.ToList() : null;
            TerrainPointsUsed = success;

            return success;
        }

        bool IPointsRuleCheck.TryUseTerrain(IEnumerable<Point3d> points)
        {
            bool success = true;
            // Unlike TrySetSmpFromDMP, this only checks and records terrain points and never
            // changes the mask.
            Point3d?[] terrainPts = new Point3d?[mainPoints.Count];
            foreach (Point3d terrainPt in points)
            {
                bool isChanged = false;
                for (int i = 0; i < mainPoints.Count; i++)
                {
                    // Skipping indices already claimed lets several terrain points at one position
                    // fill successive coincident main points.
                    if (terrainPts[i] != null)
                        continue;

                    Point3d pt = mainPoints[i];
                    if (pt.GetAs2d().GetVectorTo(terrainPt.GetAs2d()).Length < 0.0001)
                    {
                        var item = getMask(i);
                        // Only NONE, SMP2 or RAP points accept terrain; an unassigned point or any
                        // other type fails.
                        if (item == SupportedPoint.NONE || item == SupportedPoint.SMP2 ||
                            item == SupportedPoint.RAP)
                        {
                            isChanged = true;
                            terrainPts[i] = terrainPt;
                            break;
                        }
                        else
                        {
                            success = false;
                            break;
                        }
                    }
                }

                // Every terrain point must match some main point, so one unmatched point fails the
                // call; an empty input succeeds with every slot null.
                if (!isChanged)
                {
                    success = false;
                    break;
                }
            }

            TerrainPointsUsed = success;
            // On failure the previous terrainPoints are kept.
            if(success)
                terrainPoints = terrainPts.ToList();
            return success;
        }

        void IPointsRuleCheck.SelectIndex(int index, SupportedPoint pt)
        {
            // Callers are expected to ask CanUserSelectPoint first; selecting without passing that
            // check throws.
            if (!CanUserSelectPoint(index, pt))
                throw new MyExceptions.ArgumentException("Check first if point index can be selected!");

            setMask(index, pt);
        }

        void IPointsRuleCheck.UnselectIndex(int index)
        {
            // Out-of-range indices are ignored rather than throwing.
            if (0 <= index && index < mask.Length)
                setMask(index, null);
        }

        public virtual void AssignRemaining(SupportedPoint defaultPoint)
        {
            // Any non-null rule-check result, even an empty list, blocks the filling.
            if (CheckCurrentState() != null)
                throw new InvalidOperationException("");

            for (int i = 0; i < NumberOfPoints; i++)
            {
                var item = getMask(i);
                // Only unassigned slots change; existing choices, including NONE, are kept.
                if (!item.HasValue)
                    setMask(i, defaultPoint);
            }
        }

        /// <summary>
        /// Splits a RAP-to-RAP point run into segments that each start and end at a RAP or AP,
        /// taking the first KMP between them as the middle; LHP points are passed over. Example:
        /// RAP, KMP, AP, LHP, RAP gives (p0, middle p1, p2) and (p2, no middle, p4).
        /// </summary>
        protected static List<PipeLoadedSegment> ExtractSegments(PipePoint[] points)
        {
            //check for valid input
            foreach (var point in points)
                if (point.PointType != SupportedPoint.RAP && point.PointType != SupportedPoint.LHP &&
                    point.PointType != SupportedPoint.KMP && point.PointType != SupportedPoint.AP)
                    throw new NotSupportedException("Point must be RAP, LHP, KMP or AP!");

            if (points[0].PointType != SupportedPoint.RAP || points[points.Length - 1].PointType != SupportedPoint.RAP)
                throw new NotSupportedException("Start and and point must be RAP!");

            var list = new List<PipeLoadedSegment>();

            int index = 1; // skip first because it has to be RAP
            while (points[index].PointType != SupportedPoint.RAP)
            {
                if (index == points.Length - 1)
                    throw new IndexOutOfRangeException("Next input RAP not found!");

                index++;
            }

            // i is not advanced here; the inner loop leaves it on the closing point, which becomes
            // the next segment's start, and the loop ends once that point is the last one.
            for (int i = 0; i < points.Length;)
            {
                if (i + 1 == points.Length)
                    break;

                var ldps = new PipeLoadedSegment();
                ldps.Start = points[i].Point;

                bool isClosed = false;
                do
                {
                    i++;

                    switch (points[i].PointType)
                    {
                        case SupportedPoint.RAP:
                        case SupportedPoint.AP:
                            ldps.End = points[i].Point;
                            isClosed = true;
                            // continue jumps to the loop condition, so setting isClosed ends the
                            // inner loop right after an end point.
                            continue;
                        case SupportedPoint.KMP:
                            // Only the first KMP in a segment is kept as its middle.
                            if (!ldps.Middle.HasValue)
                                ldps.Middle = points[i].Point;

                            continue;
                    }

                } while (!isClosed);

                list.Add(ldps);
            }

            return list;
        }

        /// <summary>
        /// Maps a path parameter onto element indices where shaft k is element 2k and the stretch
        /// after it is 2k + 1, using the shaft intervals from ExtractShafts with a 0.01 tolerance.
        /// </summary>
        public int GetElementIndex(double parameter)
        {
            const double TOLERANCE = 0.01;
            // Parameters at or near the start map to element 0.
            if (parameter <= TOLERANCE)
                return 0;
            else
            {
                List<Tuple<int, int>> shafts = ExtractShafts(parameter);

                bool minimalDistanceFound = false;
                int idx = -1;
                for (int i = 0; i < shafts.Count; i++)
                {
                    var p = shafts[i];
                    // A parameter inside a shaft, widened by the tolerance at both ends, selects
                    // that shaft directly.
                    if (p.Item1 - TOLERANCE < parameter && parameter < p.Item2 + TOLERANCE)
                    {
                        idx = i;
                        break;
                    }

                    // Reaching a shaft that starts beyond the parameter means the parameter lies
                    // before shaft i, so the preceding shaft is used and adjusted below.
                    if (parameter <= p.Item1 - TOLERANCE)
                    {
                        minimalDistanceFound = true;
                        idx = i - 1;
                        break;
                    }
                }

                int elementIndex = idx * 2;
                double distanceToElement = parameter - shafts[idx].Item2;

                int runlevel = elementIndex;
                // Example with shafts (0,10) and (20,30): parameter 25 gives element 2, while
                // parameter 15 falls after shaft 0 at distance 5, which exceeds the tolerance, so
                // it gives element 1.
                if (minimalDistanceFound)
                {
                    if (TOLERANCE < distanceToElement) runlevel++;
                    if (distanceToElement < -TOLERANCE) runlevel--;
                }

                return runlevel;
            }
        }

        protected abstract List<Tuple<int, int>> ExtractShafts(double parameter);

        /// <summary>
        /// Clears every mask slot holding the given type, firing PointChanged for each one.
        /// </summary>
        private void removePoints(SupportedPoint pt)
        {
            for (int i = 0; i < maskCollection.Count(); i++)
            {
                var item = getMask(i);
                if (item == pt)
                    setMask(i, null);
            }
        }
    }
}
