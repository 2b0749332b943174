/*
 * Keeps the shared point-classification logic for path types: each main point gets a nullable
 * SupportedPoint entry in a mask, and every write goes through setMask, which raises PointChanged.
 * IPointsRuleCheck.InitializePoints must run first. It stores the main points, creates an all-null
 * mask and lets the subclass seed defaults through Initialize. SetState switches between the three
 * registered selection states, and moving back to an earlier state clears the point types assigned
 * in later ones. Terrain points are matched to main points by XY position within 1e-4, either to
 * pick SMP points or to reuse existing selections, and the matches are kept in terrainPoints.
 */
using MyExceptions;
using NotSupportedException = MyExceptions.NotSupportedException;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs
{
    public abstract class PathTypeBase : IPathType, ILoadedPointsManager, IPointsRuleCheck
    {
        #region Abstract
        public abstract SupportedPoint MainPointType { get; }
        public abstract int MinimumPointsCount { get; }
        protected abstract IEnumerable<DefaultPoint> Initialize();

        public abstract bool CanUserSelectPoint(int index, SupportedPoint pt);
        public abstract bool CanUserUnselectPoint(int index);
        public abstract IEnumerable<ILoadedPoints> ProcessPoints();
        public abstract List<RuleCheckItem> CheckCurrentState();
        public abstract void AutoAssign();
        public abstract bool IsPointCountValid(int pointCount);

        protected abstract List<Tuple<int, int>> ExtractShafts(double parameter);
        #endregion

        #region Events
        public event Action<PointTypeChangedEventArgs> PointChanged;
        #endregion

        #region Loaded vars
        public int NumberOfPoints { get; private set; }
        public virtual string PointToSelect { get; } = "SMP";
        /// <summary>
        /// Read-only view of the mask for subclasses. It returns null until InitializePoints has
        /// run.
        /// </summary>
        protected IEnumerable<SupportedPoint?> maskCollection { get => mask; }
        protected SupportedPoint? getMask(int index) => mask[index];
        /// <summary>
        /// Null until the first SetState call. After that it is always one of the instances held in
        /// allStates.
        /// </summary>
        protected PointSelectionStateBase currentState { get; set; }
        protected List<Point3d> mainPoints { get; set; }
        /// <summary>
        /// Has one slot per main point, holding the terrain point matched to it or null. It is set
        /// by the terrain methods and reset to null when TrySetSmpFromDMP fails.
        /// </summary>
        protected List<Point3d?> terrainPoints { get; set; }
        public bool TerrainPointsUsed { get; set; } = false;
        /// <summary>
        /// Set once InitializePoints has created the mask. Nothing in this class clears it again.
        /// </summary>
        protected bool maskInitialized = false;

        //Cannot be reassigned
        protected Dictionary<PointSelectionState, PointSelectionStateBase> allStates { get; } = new Dictionary<PointSelectionState, PointSelectionStateBase>();
        //Mask 0-based
        private SupportedPoint?[] mask = null;
        #endregion

        /// <summary>
        /// Registers one state object per selection state. SetState only switches between these
        /// instances, so a state not added here makes the dictionary lookup throw.
        /// </summary>
        private protected PathTypeBase()
        {
            allStates.Add(PointSelectionState.MainPoint, new PointStateMain());
            allStates.Add(PointSelectionState.LhpPoint, new PointStateLHP());
            allStates.Add(PointSelectionState.KmpPoint, new PointStateKMP());
        }

        public void SetState(PointSelectionState state)
        {
            // Before any state is set, the old state is taken as the enum's zero value, and the
            // first call is compared against that.
            PointSelectionState oldState = currentState != null ? currentState.State : 0;
            currentState = allStates[state];
            StateChanged(oldState, state);
        }

        protected virtual void StateChanged(PointSelectionState old, PointSelectionState newState)
        {
            // Moving to a state with an equal or higher enum value keeps all assignments. Only
            // moving back clears the types of later states; for example, returning to MainPoint
            // removes both KMP and LHP entries.
            if (old <= newState) return;
            if (newState == PointSelectionState.LhpPoint) removePoints(SupportedPoint.KMP);
            if (newState == PointSelectionState.MainPoint)
            {
                removePoints(SupportedPoint.KMP);
                removePoints(SupportedPoint.LHP);
            }
        }
        /// <summary>
        /// This is the only place the mask is written, so every change, including clears, reaches
        /// PointChanged subscribers with the index, old type and new type. It needs the mask from
        /// InitializePoints and does not check the index.
        /// </summary>
        protected void setMask(int index, SupportedPoint? newType)
        {
            SupportedPoint? old = mask[index];
            mask[index] = newType;
            PointChanged?.Invoke(new PointTypeChangedEventArgs(index, old, newType));
        }

        #region IPointsRuleCheck
        /// <summary>
        /// Replaces any earlier mask with one null entry per point, then takes the default points
        /// from the subclass's Initialize.
        /// </summary>
        IEnumerable<DefaultPoint> IPointsRuleCheck.InitializePoints(IEnumerable<Point3d> points)
        {
            this.mainPoints = points.ToList();
            NumberOfPoints = mainPoints.Count;
            mask = Enumerable.Repeat<SupportedPoint?>(null, mainPoints.Count).ToArray();
            maskInitialized = true;
            return Initialize();
        }
        /// <summary>
        /// Selects SMP at the main points that terrain points sit on in plan view, as one
        /// all-or-nothing step. On failure, every SMP selected here is unselected again,
        /// terrainPoints becomes null and false is returned. Terrain points that match no main
        /// point are ignored.
        /// </summary>
        bool IPointsRuleCheck.TrySetSmpFromDMP(IEnumerable<Point3d> terrain)
        {
            if (mainPoints == null) throw new InvalidOperationException("Main points not set!");

            List<int> newSmpPoints = new List<int>();
            bool success = true;
            Point3d?[] preSelectedSmp = new Point3d?[mainPoints.Count];
            foreach (Point3d terrainPoint in terrain)
            {
                for (int midx = 0; midx < mainPoints.Count; midx++)
                {
                    Point3d mainPoint = mainPoints[midx];
                    if (mainPoint.GetAs2d().GetVectorTo(terrainPoint.GetAs2d()).Length < 1e-4)
                    {
                        SupportedPoint? maskedPoint = getMask(midx);
                        //0 is PointSelectionI, all allowed can be SMP point
                        if (maskedPoint != null)
                        {
                            // A matched point that already has a type is accepted only if that
                            // type is PointSelectionI or SMP2. Any other type fails the whole
                            // call.
                            if (maskedPoint != SupportedPoint.PointSelectionI && maskedPoint != SupportedPoint.SMP2)
                            {
                                success = false;
                                break;
                            }
                        }
                        else
                        {
                            //Check next one if main for start SMP
                            int selection = midx;
                            // When the next main point has the same XY position, such as two
                            // heights at one plan location, the SMP goes on that second point
                            // instead.
                            if (selection + 1 < mainPoints.Count)
                            {

                                if (mainPoints[midx + 1].GetAs2d().GetVectorTo(terrainPoint.GetAs2d()).Length < 1e-4) selection++;
                            }

                            if (CanUserSelectPoint(selection, SupportedPoint.SMP))
                            {
                                ((IPointsRuleCheck)this).SelectIndex(selection, SupportedPoint.SMP);
                                newSmpPoints.Add(selection);
                            }
                            else success = false;
                        }
                        // The terrain point is stored at the first matching index, midx, even when
                        // the SMP was placed on the following index.
                        if (success) preSelectedSmp[midx] = terrainPoint;
                        // Only the first matching main point is considered for each terrain point.
                        break;
                    }
                }
                if (!success)
                {
                    break;
                }
            }

            if (!success)
            {
                foreach (int location in newSmpPoints) ((IPointsRuleCheck)this).UnselectIndex(location);
            }
            terrainPoints = success ? preSelectedSmp.ToList() : null;
            TerrainPointsUsed = success;
            return success;
        }
        /// <summary>
        /// Unlike TrySetSmpFromDMP, this method changes no mask entries. Every terrain point must
        /// land on an unclaimed main point already typed PointSelectionI, SMP2 or RAP. On failure,
        /// terrainPoints keeps its previous value while TerrainPointsUsed becomes false.
        /// </summary>
        bool IPointsRuleCheck.TryUseTerrain(IEnumerable<Point3d> points)
        {
            bool success = true;
            Point3d?[] preSelectedSmp = new Point3d?[mainPoints.Count];
            foreach (Point3d terrainPoint in points)
            {
                bool matched = false;
                for (int midx = 0; midx < mainPoints.Count; midx++)
                {
                    // Skipping indices that are already claimed lets several terrain points at the
                    // same XY fill successive main points at that position.
                    if (preSelectedSmp[midx] != null) continue;
                    Point3d mainPoint = mainPoints[midx];
                    if (mainPoint.GetAs2d().GetVectorTo(terrainPoint.GetAs2d()).Length < 1e-4)
                    {
                        SupportedPoint? maskedPoint = getMask(midx);
                        //selection I, SMP2 and RAP can map to become smp
                        if (maskedPoint != null && (maskedPoint == SupportedPoint.PointSelectionI || maskedPoint == SupportedPoint.SMP2 || maskedPoint == SupportedPoint.RAP))
                        {
                            matched = true;
                            preSelectedSmp[midx] = terrainPoint;
                            break;
                        }
                        else
                        {
                            // The first unclaimed main point at this position decides the result.
                            // If its type is not one of the three, the call fails without trying
                            // later points.
                            success = false;
                            break;
                        }
                    }
                }
                //check if DMT point was actually used
                if (!matched)
                {
                    success = false;
                    break;
                }
            }

            TerrainPointsUsed = success;
            if (success) terrainPoints = preSelectedSmp.ToList();
            return success;
        }

        void IPointsRuleCheck.SelectIndex(int index, SupportedPoint pt)
        {
            // Callers are expected to ask CanUserSelectPoint first. A disallowed selection throws
            // instead of returning false.
            if (!CanUserSelectPoint(index, pt)) throw new MyExceptions.ArgumentException("Check first if point index can be selected!", null);
            setMask(index, pt);
        }
        void IPointsRuleCheck.UnselectIndex(int index)
        {
            // Out-of-range indices are silently ignored, so rolling back selections cannot throw
            // here.
            if (0 <= index && index < mask.Length) setMask(index, null);
        }
        #endregion

        /// <summary>
        /// Fills every still-unassigned point with defaultPoint, raising PointChanged for each one,
        /// and leaves typed points unchanged. It proceeds only when CheckCurrentState returns null.
        /// </summary>
        public virtual void AssignRemaining(SupportedPoint defaultPoint)
        {
            if (CheckCurrentState() != null) throw new InvalidOperationException("");
            for (int i = 0; i < NumberOfPoints; i++)
            {
                if (!getMask(i).HasValue) setMask(i, defaultPoint);
            }
        }
        #region inner
        /// <summary>
        /// Pairs a position with its final point type, as input for ExtractSegments.
        /// </summary>
        protected class PipePoint
        {
            public Point3d Point { get; set; }
            public SupportedPoint PointType { get; set; }
        }
        /// <summary>
        /// Splits the points into segments, each ending at a RAP or LHP point
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        /// <exception cref="IndexOutOfRangeException"></exception>
        protected static List<PipeLoadedSegment> ExtractSegments(PipePoint[] points)
        {
            // Validates every point first, so an unsupported type fails before any segment is
            // built.
            foreach (PipePoint pt in points)
            {
                switch (pt.PointType)
                {
                    case SupportedPoint.RAP:
                    case SupportedPoint.LHP:
                    case SupportedPoint.KMP:
                    case SupportedPoint.AP:
                        continue;
                }
                throw new NotSupportedException("Point must be RAP, LHP, KMP or AP!");
            }
            // Because the last point is RAP, the segment loop below always finds an end point and
            // stays inside the array.
            if (points[0].PointType != SupportedPoint.RAP || points[points.Length - 1].PointType != SupportedPoint.RAP) throw new NotSupportedException("Start and and point must be RAP!");

            List<PipeLoadedSegment> segments = new List<PipeLoadedSegment>();
            // Needs at least two points; with only one, reading points[1] throws.
            int i = 1;
            while (points[i].PointType != SupportedPoint.RAP)
            {
                if (i == points.Length - 1) throw new IndexOutOfRangeException("Next input RAP not found!");
                i++;
            }
            int t = 0;
            // Each segment starts where the previous one ended. For example, RAP, KMP, AP, LHP,
            // RAP gives RAP→LHP with its middle at the KMP, then LHP→RAP with no middle.
            while (t < points.Length)
            {
                if (t + 1 == points.Length)
                {
                    break;
                }
                PipeLoadedSegment current = new PipeLoadedSegment();
                current.Start = points[t].Point;

                bool completed = false;
                do
                {
                    t++;
                    switch (points[t].PointType)
                    {
                        case SupportedPoint.RAP:
                        case SupportedPoint.LHP:
                            current.End = points[t].Point;
                            completed = true;
                            break;
                        case SupportedPoint.KMP:
                            // Only the first KMP of a segment becomes its middle point. Later KMPs
                            // are ignored, as are AP points.
                            if (!current.Middle.HasValue) current.Middle = points[t].Point;
                            break;
                        case SupportedPoint.AP:
                            break;
                    }

                } while (!completed);

                segments.Add(current);
            }
            return segments;
        }
        #endregion
        /// <summary>
        /// Maps a curve parameter to an element index: shaft k gets index 2k and the gap after it
        /// gets 2k+1. It uses the (start, end) parameter ranges from ExtractShafts and a tolerance
        /// of 0.01.
        /// </summary>
        public int GetElementIndex(double parameter)
        {
            double offset = 0.01;
            // Parameters at or just after the start always map to the first element.
            if (parameter <= offset) return 0;
            List<Tuple<int, int>> shafts = ExtractShafts(parameter);

            bool isLower = false;
            int sIndex = -1;
            for (int i = 0; i < shafts.Count; i++)
            {
                var shaft = shafts[i];
                if (shaft.Item1 - offset < parameter && parameter < shaft.Item2 + offset)
                {
                    sIndex = i;
                    break;
                }
                // The parameter lies before this shaft, so it belongs to the gap after the
                // previous shaft. If this happens at the first shaft, or no shaft is reached,
                // sIndex stays -1 and shafts[sIndex] below throws.
                if (parameter <= shaft.Item1 - offset)
                {
                    isLower = true;
                    sIndex = i - 1;
                    break;
                }
            }
            int index = sIndex * 2;
            double internalParamter = parameter - (shafts[sIndex].Item2);
            int result = index;
            if (isLower)
            {
                // Example with shafts (0,10) and (12,20): parameter 11 falls before shaft 1, so
                // sIndex is 0. internalParamter is then 11 - 10 = 1, above the tolerance, and the
                // result is 1, the gap. Parameter 10.005 lies within shaft 0's widened range and
                // gives 0.
                if (offset < internalParamter) result += 1;
                if (internalParamter < -offset) result -= 1;
            }
            return result;
        }
        private void removePoints(SupportedPoint pt)
        {
            // removePoints clears each point that has the given type and raises PointChanged for each one.
            for (int i = 0; i < maskCollection.Count(); i++)
            {
                SupportedPoint? maskPoint = getMask(i);
                if (maskPoint == pt) setMask(i, null);
            }
        }
    }
}
