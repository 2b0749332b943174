/*
 * Defines a PathTypeBase path in which picked points form SMP shafts, each with a RAP on both
 * sides, joined by runs of pipe points. The constructor fills a rule table for each selection
 * state, and CheckCurrentState and CanUserSelectPoint read these tables through currentState.
 * Initialize pins SMP and RAP at both ends and attaches a PointChanged handler that keeps RAPs
 * next to every SMP; AutoAssign places an SMP at every third point when the count is 4 + 3n.
 * ProcessPoints validates the mask, pads both ends with mirrored points, fills unassigned points
 * with KMP and walks from SMP to SMP, emitting alternating shaft and pipe loaded points.
 * ExtractShafts reports the same shafts as index pairs of their RAPs.
 */
using KSopt.Exceptions;
using MyExceptions;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.LoadedPoints;
using BrameFen.CADModels.MainPathCreator.PathWithArcs.PointSelections;
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using static BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypeBase;

namespace BrameFen.CADModels.MainPathCreator.PathWithArcs.PathTypes
{
    public class RAP_SMP_RAP : PathTypeBase
    {
        public override SupportedPoint MainPointType => SupportedPoint.SMP;
        /// <summary>
        /// Four points form the smallest path, SMP, RAP, RAP, SMP, which ProcessPoints turns into
        /// two shafts joined by one pipe of two points.
        /// </summary>
        public override int MinimumPointsCount => 4;

        /// <summary>
        /// Each of the three selection states gets its own UserRules and PathRules here, before any
        /// point is picked.
        /// </summary>
        public RAP_SMP_RAP()
        {
            InitializeMainState();
            InitializeLhpState();
            InitializeKmpState();
        }
        /// <summary>
        /// In MainPoint state, UserRules holds one set for SMP with a single (null, null) pair. In
        /// PathRules, the set registered under SMP holds only (RAP, RAP), and the set under RAP
        /// holds (null, SMP) and (RAP, SMP). The AddRule key decides which point type a set applies
        /// to, whatever the variable is called.
        /// </summary>
        private void InitializeMainState()
        {
            RuleManager rulesForSmp = new RuleManager();
            PathRules smpRules = new PathRules();
            smpRules.AddRule(null, null, true);
            rulesForSmp.AddRule(SupportedPoint.SMP, smpRules);
            allStates[PointSelectionState.MainPoint].UserRules = rulesForSmp;

            RuleManager rulesForOther = new RuleManager();
            PathRules rapStateRules = new PathRules();
            rapStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            PathRules SMPStateRules = new PathRules();
            SMPStateRules.AddRule(null, SupportedPoint.SMP, true);
            SMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, true);
            rulesForOther.AddRule(SupportedPoint.SMP, rapStateRules);
            rulesForOther.AddRule(SupportedPoint.RAP, SMPStateRules);
            allStates[PointSelectionState.MainPoint].PathRules = rulesForOther;
        }
        /// <summary>
        /// In LhpPoint state the user may place LHP. PathRules checks RAP against (RAP, RAP) only,
        /// and checks SMP with pairs ending in SMP whose first element may also be LHP. LHP is
        /// checked against the same six pairs as the user rule.
        /// </summary>
        private void InitializeLhpState()
        {
            RuleManager rulesForSmp = new RuleManager();
            PathRules smpRules = new PathRules();
            smpRules.AddRule(null, null, true);
            //Points could be possibly replaced with other type
            smpRules.AddRule(null, SupportedPoint.LHP, true);
            smpRules.AddRule(null, SupportedPoint.RAP, true);
            //Points already in state
            smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            smpRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            smpRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            rulesForSmp.AddRule(SupportedPoint.LHP, smpRules);
            allStates[PointSelectionState.LhpPoint].UserRules = rulesForSmp;

            RuleManager rulesForOther = new RuleManager();
            PathRules rapStateRules = new PathRules();
            rapStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            PathRules SMPStateRules = new PathRules();
            SMPStateRules.AddRule(null, SupportedPoint.SMP, true);
            SMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, true);
            //Can be overwritten by LHP
            SMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);

            PathRules LPHStateRules = new PathRules();
            //Possible insert
            LPHStateRules.AddRule(null, null, true);
            LPHStateRules.AddRule(null, SupportedPoint.LHP, true);
            LPHStateRules.AddRule(null, SupportedPoint.RAP, true);

            //Insert already made
            LPHStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            LPHStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);

            LPHStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);

            rulesForOther.AddRule(SupportedPoint.SMP, SMPStateRules);
            rulesForOther.AddRule(SupportedPoint.RAP, rapStateRules);
            rulesForOther.AddRule(SupportedPoint.LHP, LPHStateRules);
            allStates[PointSelectionState.LhpPoint].PathRules = rulesForOther;
        }

        /// <summary>
        /// KmpPoint state registers an empty UserRules manager with no set for any point type. In
        /// PathRules, SMP and RAP share one set whose pairs all end in SMP except (RAP, RAP). LHP
        /// and KMP share a set built from null, LHP, RAP and KMP, in which KMP may be followed only
        /// by KMP.
        /// </summary>
        private void InitializeKmpState()
        {

            allStates[PointSelectionState.KmpPoint].UserRules = new RuleManager();
            RuleManager rulesForOther = new RuleManager();
            PathRules rapStateRules = new PathRules();

            //Points could be possibly replaced with other type
            rapStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            rapStateRules.AddRule(null, SupportedPoint.SMP, true);
            rapStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.SMP, true);
            rapStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.SMP, true);
            rapStateRules.AddRule(SupportedPoint.KMP, SupportedPoint.SMP, true);

            PathRules SMPStateRules = new PathRules();
            SMPStateRules.AddRule(null, null, true);
            SMPStateRules.AddRule(null, SupportedPoint.LHP, true);
            SMPStateRules.AddRule(null, SupportedPoint.RAP, true);
            SMPStateRules.AddRule(null, SupportedPoint.KMP, true);
            SMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            SMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            SMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);
            SMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            SMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);
            SMPStateRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);

            PathRules KMPStateRules = new PathRules();
            KMPStateRules.AddRule(null, null, true);
            KMPStateRules.AddRule(null, SupportedPoint.LHP, true);
            KMPStateRules.AddRule(null, SupportedPoint.RAP, true);
            KMPStateRules.AddRule(null, SupportedPoint.KMP, true);

            KMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.LHP, true);
            KMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.RAP, true);
            KMPStateRules.AddRule(SupportedPoint.LHP, SupportedPoint.KMP, true);

            KMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.RAP, true);
            KMPStateRules.AddRule(SupportedPoint.RAP, SupportedPoint.KMP, true);

            KMPStateRules.AddRule(SupportedPoint.KMP, SupportedPoint.KMP, true);
            rulesForOther.AddRule(SupportedPoint.SMP, rapStateRules);
            rulesForOther.AddRule(SupportedPoint.RAP, rapStateRules);
            rulesForOther.AddRule(SupportedPoint.LHP, KMPStateRules);
            rulesForOther.AddRule(SupportedPoint.KMP, KMPStateRules);
            allStates[PointSelectionState.KmpPoint].PathRules = rulesForOther;
        }
        /// <summary>
        /// Throws below four points, then pins SMP at 0 and N - 1 and RAP at 1 and N - 2; for N = 4
        /// this assigns every index. The mask is written before the handler is attached, so the
        /// handler does not react to these defaults.
        /// </summary>
        protected override IEnumerable<DefaultPoint> Initialize()
        {
            if (NumberOfPoints < MinimumPointsCount)
                throw new MyExceptions.NotSupportedException("RAP-SMP-RAP must have at least 4 points.", null);

            List<DefaultPoint> toReturn = new List<DefaultPoint>();

            IPointsRuleCheck thisCast = (IPointsRuleCheck)this;

            toReturn.Add(new DefaultPoint(0, SupportedPoint.SMP));
            toReturn.Add(new DefaultPoint(1, SupportedPoint.RAP));
            toReturn.Add(new DefaultPoint(NumberOfPoints - 2, SupportedPoint.RAP));
            toReturn.Add(new DefaultPoint(NumberOfPoints - 1, SupportedPoint.SMP));

            foreach (DefaultPoint dPoint in toReturn)
                setMask(dPoint.Index, dPoint.Point);
            this.PointChanged += RAP_SMP_RAP_PointChangedWrapper;
            return toReturn;
        }

        /// <summary>
        /// Detaches itself while the real handler runs. If setMask raises PointChanged, the
        /// neighbour changes made inside the handler therefore do not re-enter it. The finally
        /// reattaches the handler even when it throws.
        /// </summary>
        private void RAP_SMP_RAP_PointChangedWrapper(PointTypeChangedEventArgs e)
        {
            try
            {
                PointChanged -= RAP_SMP_RAP_PointChangedWrapper;
                RAP_SMP_RAP_PointChanged(e);
            }
            finally
            {
                PointChanged += RAP_SMP_RAP_PointChangedWrapper;
            }
        }

        /// <summary>
        /// Keeps the RAP, SMP, RAP triples consistent: changing a point of a triple clears the rest
        /// of the triple, and a new SMP gets a RAP on each side. The old value is handled before
        /// the new one, so an SMP replaced by an SMP is cleared and then flanked again.
        /// </summary>
        private void RAP_SMP_RAP_PointChanged(PointTypeChangedEventArgs obj)
        {
            if (obj.OldValue != null)
            {
                if (obj.OldValue == SupportedPoint.SMP)
                {
                    setMask(obj.Index - 1, null);
                    setMask(obj.Index + 1, null);
                }
                if (obj.OldValue == SupportedPoint.RAP)
                {
                    // A RAP belongs to the SMP beside it. Example: with RAP at 4, SMP at 5 and RAP
                    // at 6, changing index 6 finds the SMP at 5 and clears 4 and 5. The left side
                    // is tried first, so a RAP lying between two SMPs dissolves only the left
                    // triple.
                    SupportedPoint? leftNeighbour = getMask(obj.Index - 1);
                    SupportedPoint? rightNeigbour = getMask(obj.Index + 1);
                    if (leftNeighbour == SupportedPoint.SMP)
                    {
                        setMask(obj.Index - 2, null);
                        setMask(obj.Index - 1, null);
                    }
                    else if (rightNeigbour == SupportedPoint.SMP)
                    {
                        setMask(obj.Index + 1, null);
                        setMask(obj.Index + 2, null);
                    }
                }
            }
            if (obj.NewValue == null)
                return;
            switch (obj.NewValue.Value)
            {
                // A new manhole takes RAPs on both sides: RAP, SMP, RAP centred on the index.
                case SupportedPoint.SMP:
                    setMask(obj.Index - 1, SupportedPoint.RAP);
                    setMask(obj.Index + 1, SupportedPoint.RAP);
                    break;
                case SupportedPoint.RAP:
                case SupportedPoint.KMP:
                case SupportedPoint.LHP:
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns null when the mask is valid and a list of mistakes otherwise; ProcessPoints
        /// treats any non-null result as failure. The four end positions are compared directly with
        /// the layout from Initialize. Interior points go through currentState.PathRules, so the
        /// result depends on the active selection state.
        /// </summary>
        public override List<RuleCheckItem> CheckCurrentState()
        {
            if (!maskInitialized)
                throw new InvalidOperationException("Not initialized!");
            int length = NumberOfPoints;
            List<RuleCheckItem> mistakes = new List<RuleCheckItem>();
            if (getMask(0) is null || getMask(0) != SupportedPoint.SMP)
                mistakes.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "Start point is not SMP."
                });
            if (getMask(1) is null || getMask(1) != SupportedPoint.RAP)
                mistakes.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "Start output point is not RAP."
                });
            if (getMask(length - 2) is null || getMask(length - 2) != SupportedPoint.RAP)
                mistakes.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "End input point is not RAP."
                });
            if (getMask(length - 1) is null || getMask(length - 1) != SupportedPoint.SMP)
                mistakes.Add(new RuleCheckItem()
                {
                    Index = 0,
                    Message = "End point is not SMP."
                });
            // Only interior points 2 .. length-3 are rule-checked. Unassigned points are skipped,
            // because ProcessPoints later turns them into KMP.
            for (int i = 2; i < length - 2; i++)
            {
                SupportedPoint? supportedPoint = this.getMask(i);
                if (supportedPoint is null)
                    continue;
                // CheckRule receives the point type, its index and the full mask collection; on
                // failure the message names the previous and next mask values.
                if (!currentState.PathRules.CheckRule(supportedPoint.Value, i, maskCollection))
                {
                    string n = "{0} can't be selected between {1} and {2}";
                    string usedPoint = supportedPoint.Value.ToString();
                    object prev = getMask(i - 1);
                    string next = i + 1 >= NumberOfPoints ? "-" : getMask(i + 1).ToString();
                    string mssage = string.Format(n, usedPoint, prev, next);
                    mistakes.Add(new RuleCheckItem(i, mssage));
                }
            }
            return mistakes.Any() ? mistakes : null;
        }

        /// <summary>
        /// Example: with 7 points, only indices 2, 3 and 4 can be chosen, and an uninitialized mask
        /// refuses every index. Inside that range the active state's UserRules decide, so in
        /// KmpPoint state the answer rests on an empty RuleManager.
        /// </summary>
        public override bool CanUserSelectPoint(int index, SupportedPoint pt)
        {
            bool toReturn = true;
            // The first two and the last two points are fixed and cannot be chosen.
            if (index < 2 || index >= NumberOfPoints - 2 || !maskInitialized)
            {
                toReturn = false;
            }
            else
            {
                toReturn = currentState.UserRules.CheckRule(pt, index, maskCollection);
            }
            return toReturn;
        }

        /// <summary>
        /// Uses the same interior range as CanUserSelectPoint but ignores the rules and
        /// maskInitialized.
        /// </summary>
        public override bool CanUserUnselectPoint(int index)
        {
            return 1 < index && index < NumberOfPoints - 2;
        }
        /// <summary>
        /// Adds a point before the start and after the end by reflecting the neighbour through the
        /// end point. For example, a first point (0,0,0) and a second point (1,0,0) give a new
        /// first point (-1,0,0). All four source points are read before the insert at 0, which
        /// shifts indices. The mask gains a RAP at each end, so the end SMPs become full RAP, SMP,
        /// RAP triples, and terrainPoints gets null placeholders to stay aligned.
        /// </summary>
        private void FixPoints(List<Point3d> points, List<SupportedPoint?> mask)
        {
            Point3d firstPoint = points[0];
            Point3d secondPoint = points[1];

            Point3d predlastPoint = points[NumberOfPoints - 2];
            Point3d lastPoint = points[NumberOfPoints - 1];
            points.Insert(0, firstPoint.Add(secondPoint.GetVectorTo(firstPoint)));
            points.Add(lastPoint.Add(predlastPoint.GetVectorTo(lastPoint)));
            this.terrainPoints?.Insert(0, null);
            this.terrainPoints?.Add(null);
            mask.Insert(0, SupportedPoint.RAP);
            mask.Add(SupportedPoint.RAP);
        }

        /// <summary>
        /// Places one point a shaft radius from currentSmp toward lastSmp and another toward
        /// nextSmp. A missing neighbour defaults to the -X or +X direction. Example: centre
        /// (0,0,0), next (10,0,0) and ShaftDiameter 1 give an out point (0.5,0,0).
        /// </summary>
        private Tuple<Point3d, Point3d> createInOutRAP(Point3d? lastSmp, Point3d currentSmp, Point3d? nextSmp)
        {
            double radius = KsoptDefaults.Current.ShaftDiameter / 2;
            Point3d lastRapPoint = lastSmp ?? currentSmp.Add(new Vector3d(-1, 0, 0));
            Point3d nextRapPoint = nextSmp ?? currentSmp.Add(new Vector3d(1, 0, 0));
            Vector3d shift = currentSmp.GetVectorTo(lastRapPoint);
            shift = shift.GetNormal();
            Point3d inRapPoint = currentSmp.Add(shift.MultiplyBy(radius));
            shift = currentSmp.GetVectorTo(nextRapPoint);
            shift = shift.GetNormal();
            Point3d outRapPoint = currentSmp.Add(shift.MultiplyBy(radius));
            return new Tuple<Point3d, Point3d>(inRapPoint, outRapPoint);
        }
        /// <summary>
        /// Does nothing unless TerrainPointsUsed is set. DMP comes from the terrain point at
        /// smpIndex, or else the left one, or else the right one, and the method throws if none of
        /// them has a value. ProcessPoints passes padded indices, which match the placeholders
        /// FixPoints adds to terrainPoints.
        /// </summary>
        protected void checkTerrain(ShaftLoadedPoints s, int smpIndex)
        {
            if (!TerrainPointsUsed)
                return;
            if (this.terrainPoints[smpIndex].HasValue)
                s.DMP = this.terrainPoints[smpIndex];
            else
            {
                if (smpIndex > 0)
                    s.DMP = this.terrainPoints[smpIndex - 1];
                if (!s.DMP.HasValue && smpIndex + 1 < this.mainPoints.Count)
                    s.DMP = this.terrainPoints[smpIndex + 1];
            }
            if (!s.DMP.HasValue)
            {
                throw new InvalidOperationException($"DMP point for SMP {smpIndex} not set!");
            }
        }
        /// <summary>
        /// Requires an initialized mask that passes CheckCurrentState under the current state.
        /// Works on copies of mainPoints and the mask and returns results in path order: shaft,
        /// pipe, shaft, ..., shaft, so k shafts come with k - 1 pipes.
        /// </summary>
        public override IEnumerable<ILoadedPoints> ProcessPoints()
        {
            if (!this.maskInitialized)
                throw new PathException("Point mask hasn't been set!", null);
            List<Point3d> refPoints = this.mainPoints.ToList();
            if (CheckCurrentState() != null)
                throw new InvalidOperationException("Points are not in valid state!");
            List<ILoadedPoints> toReturn = new List<ILoadedPoints>();
            List<SupportedPoint?> mask = this.maskCollection.ToList();
            // Padding shifts every index by one, so the real first SMP sits at 1 and each shaft
            // can read refPoints[i - 1] without a bounds check. refPoints is a copy, so mainPoints
            // keeps the picked points; the padding of terrainPoints is removed again below.
            FixPoints(refPoints, mask);
            // The try covers the walk, so the terrain placeholders are removed even when
            // extraction throws.
            try
            {
            //point to KMP if not selected
            for (int i = 0; i < mask.Count; i++)
                if (!mask[i].HasValue)
                    mask[i] = SupportedPoint.KMP;
            // Each pass emits one shaft centred at refPoints[i], with InRAP at i-1 and OutRAP at
            // i+1. It then jumps to the next shaft's SMP.
            for (int i = 1; i + 1 < refPoints.Count;)
            {
                // Trace for 7 points: the padded mask is RAP, SMP, RAP, RAP, SMP, RAP, RAP, SMP,
                // RAP. Shafts sit at 1, 4 and 7, with pipes over 2..3 and 5..6. At i = 7,
                // startIndex is 8, the pipe branch is skipped and i becomes 8, which ends the
                // loop.
                ShaftLoadedPoints loaded = new ShaftLoadedPoints();
                toReturn.Add(loaded);
                // The SMP is passed through GetOnZ with the Z of refPoints[i + 1], the output RAP;
                // InRAP and OutRAP keep their picked coordinates.
                loaded.SMP = refPoints[i].GetOnZ(refPoints[i + 1].Z);
                loaded.InRAP = refPoints[i - 1];
                loaded.OutRAP = refPoints[i + 1];
                // i is a padded index, matching the padded terrainPoints.
                this.checkTerrain(loaded, i);
                int startIndex = i + 1;
                // False only for the last shaft, whose OutRAP is the final padded point.
                if (startIndex < refPoints.Count - 1)
                {
                    // Stops at the next shaft's SMP; the validated end SMP guarantees one.
                    while (mask[startIndex].Value != SupportedPoint.SMP)
                        ++startIndex;
                    // Pipe points run from the output RAP up to the next input RAP. For example,
                    // with i=1 and the next SMP at 5, the range is indices 2..4.
                    var pipePoints = refPoints.GetRange(i + 1, startIndex - (i + 1))
                        .Select(x => new PipePoint { Point = x }).ToList(); ;
                    for (int j = 0; j < pipePoints.Count; j++)
                    {
                        // The mask and refPoints share padded indexing, so entry i + 1 + j gives
                        // the type of pipe point j. Value cannot fail here because every gap was
                        // filled with KMP.
                        pipePoints[j].PointType = mask[i + 1 + j].Value;
                    }

                    var firstRAPs = this.createInOutRAP(i <= 0 ? null : refPoints[i - 1], refPoints[i], refPoints[i + 1]);
                    var secondRAPs = this.createInOutRAP(refPoints[startIndex - 1], refPoints[startIndex], startIndex + 2 < refPoints.Count ? refPoints[startIndex + 2] : null);
                    var ss = PathTypeBase.ExtractSegments(pipePoints.ToArray());
                    PipeLoadedPoints pipe = new PipeLoadedPoints();
                    pipe.Segments.AddRange(ss);
                    toReturn.Add(pipe);
                }
                int steps = startIndex - i;
                i += steps;
            }
            return toReturn;
            }
            finally
            {
                // The placeholders FixPoints added to terrainPoints are removed again.
                this.terrainPoints?.RemoveAt(0);
                // Count is read after the first removal, so this removes the trailing placeholder.
                this.terrainPoints?.RemoveAt(this.terrainPoints.Count - 1);
            }
        }

        /// <summary>
        /// Accepts 4, 7, 10 and so on. Each extra three points form one more RAP, SMP, RAP triple,
        /// so 10 points give four shafts.
        /// </summary>
        public override bool IsPointCountValid(int pointCount)
        {
            return pointCount >= MinimumPointsCount && (pointCount - 4) % 3 == 0;
        }

        /// <summary>
        /// Only SMPs are set here, at 3, 6, and so on up to N - 4; their RAPs come from
        /// RAP_SMP_RAP_PointChanged if setMask raises PointChanged. Example with N = 10: i = 2 and
        /// i = 5 put SMPs at 3 and 6, and i = 8 fails 8 &lt; 8. The state then switches to
        /// KmpPoint.
        /// </summary>
        public override void AutoAssign()
        {
            if (!IsPointCountValid(NumberOfPoints))
                throw new MyExceptions.NotSupportedException("Invalid number of points for RAP-SMP-RAP .\n" +
                    $"{NumberOfPoints} does not match (4 + 3 * n) ", null);
            for (int i = 2; i < NumberOfPoints - 2; i += 3)
            {
                setMask(i + 1, SupportedPoint.SMP);
            }
            SetState(PointSelectionState.KmpPoint);
        }

        /// <summary>
        /// Lists each shaft as the pair (in RAP index, out RAP index) around its SMP, using
        /// unpadded indices. The first shaft is therefore (-1, 1) and the last ends at
        /// NumberOfPoints; with 7 points the result is (-1, 1), (2, 4), (5, 7). The method returns
        /// early once it has added a shaft starting at or after parameter.
        /// </summary>
        protected override List<Tuple<int, int>> ExtractShafts(double parameter)
        {
            List<Tuple<int, int>> toReturn = new List<Tuple<int, int>>();
            toReturn.Add(new Tuple<int, int>(-1, 1));
            for (int i = 2; i < NumberOfPoints; ++i)
            {
                // Every point from index 2 on must be assigned.
                if (getMask(i) is null)
                    throw new System.NotSupportedException("All points must be assigned");
                // Only RAP starts a shaft; points of other types match no case and are passed
                // over.
                switch (getMask(i).Value)
                {
                    case SupportedPoint.RAP:
                        toReturn.Add(new Tuple<int, int>(i, i + 2));
                        // An interior RAP must open a RAP, SMP, RAP triple. The final RAP at N - 2
                        // has no index N to compare, so it is not checked.
                        if (i + 2 < NumberOfPoints &&
                            (getMask(i + 1) != SupportedPoint.SMP || getMask(i + 2) != SupportedPoint.RAP))
                            throw new System.NotSupportedException();
                        if (parameter <= i)
                        {
                            return toReturn;
                        }
                        // Together with the loop's ++i, this skips the SMP and the closing RAP and
                        // moves on to i + 3.
                        i += 2;
                        break;
                }
            }
            return toReturn;
        }
    }
}
